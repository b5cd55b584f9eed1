/*
 * Texture loader contract: Load an AtlasPage from a path, Unload an untyped texture.
 */
namespace Spine {
	public interface TextureLoader {
		void Load (AtlasPage page, string path);
		void Unload (object texture);
	}
}
