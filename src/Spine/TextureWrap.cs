/*
 * Three wrap modes, with MirroredRepeat, the first member, as the default value.
 */
namespace Spine {
	public enum TextureWrap {
		MirroredRepeat, ClampToEdge, Repeat
	}
}
