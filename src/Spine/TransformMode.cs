/*
 * Flag values: OnlyTranslation, 7, sets bits 0 to 2, and NoScaleOrReflection, 6, sets bits 1 and
 * 2.
 */
using System;

namespace Spine {
	[Flags]
	public enum TransformMode {
		Normal = 0,
		OnlyTranslation = (1 << 0) + (1 << 1) + (1 << 2), // 7
		NoRotationOrReflection = (1 << 0),
		NoScale = (1 << 1),
		NoScaleOrReflection = (1 << 1) + (1 << 2) // 6
	}
}
