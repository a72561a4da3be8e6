/*
 * Declares three small enums whose default value is their first member.
 */
namespace Spine {
	public enum SpacingMode {
		Length, Fixed, Percent
	}

	public enum RotateMode {
		Tangent, Chain, ChainScale
	}

	public enum PositionMode {
		Fixed, Percent
	}
}
