/*
 * Lists four blend modes, with normal as 0 and thus the default.
 */
namespace Spine {
	public enum BlendMode {
		normal, additive, multiply, screen
	}
}
