// Stands in for ObveZa.Basic's Texture helper: isBogus tells a texture that holds no image
// (the 8x8 one that WWW.texture gives when the bytes are not an image, as in Unity).
namespace ObveZa.Basic {

	public static class TextureExtensions {
		public static bool isBogus( this global::UnityEngine.Texture texture ){
			return texture == null || ( texture.width == 8 && texture.height == 8 );
		}
	}
}
