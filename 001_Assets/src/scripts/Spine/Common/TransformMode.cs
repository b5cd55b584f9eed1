/*
 * Bit-flag transform modes where combined members are unions of single bits.
 */
using System;

namespace Spine {
	[Flags]
	public enum TransformMode {
		Normal = 0,
		/// <summary>
		/// 7 is 1 | 2 | 4 and NoScaleOrReflection (6) is 2 | 4; bit 4 has no member of its own.
		/// </summary>
		OnlyTranslation = 7,
		NoRotationOrReflection = 1,
		NoScale = 2,
		NoScaleOrReflection = 6
	}
}
