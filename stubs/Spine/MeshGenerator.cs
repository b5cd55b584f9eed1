// Stands in for spine-unity's MeshGenerator (named by the game's MeshGeneratorBuffers); no mesh is generated here.
namespace Spine.Unity
{
	public class MeshGenerator { }
}
