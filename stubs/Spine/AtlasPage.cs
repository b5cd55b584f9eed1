// Stands in for spine-csharp's AtlasPage (named by the game's TextureLoader): a texture page of an atlas.
namespace Spine
{
	public class AtlasPage
	{
		public string name;
	}
}
