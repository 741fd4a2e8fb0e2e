/*
 * Holds rotation angles, translation offsets and mode flags as a part search filter, with
 * attributes on every property that give its editor label and, for the floats, their limits, step
 * and unit.
 */
using FCore.pelleria;

internal sealed class TransformSettings : PartSearchFilter
{
	/// <summary>
	/// Each rotation passes -360 to 360 with a 0.1 step in deg, one full turn either way.
	/// </summary>
	[BoundedFloatProperty("Rx", null, -360f, 360f, 0.1f, "deg")]
	public float RotationX { get; set; }

	[BoundedFloatProperty("Ry", null, -360f, 360f, 0.1f, "deg")]
	public float RotationY { get; set; }

	[BoundedFloatProperty("Rz", null, -360f, 360f, 0.1f, "deg")]
	public float RotationZ { get; set; }

	/// <summary>
	/// Each translation passes -10000 to 10000 with a 0.1 step in mm.
	/// </summary>
	[BoundedFloatProperty("Tx", null, -10000f, 10000f, 0.1f, "mm")]
	public float TranslationX { get; set; }

	[BoundedFloatProperty("Ty", null, -10000f, 10000f, 0.1f, "mm")]
	public float TranslationY { get; set; }

	[BoundedFloatProperty("Tz", null, -10000f, 10000f, 0.1f, "mm")]
	public float TranslationZ { get; set; }

	[BoolPropertyEditor("IsRotation", null)]
	public bool IsRotation { get; set; }

	[BoolPropertyEditor("IsAbsoluteTranslation", null)]
	public bool IsAbsoluteTranslation { get; set; }

	/// <summary>
	/// The enum setting takes its choices from BoundingBoxSideLocation.
	/// </summary>
	[@EnumSetting("AbsoluteTranslationOrigin", null, typeof(BoundingBoxSideLocation), false)]
	public BoundingBoxSideLocation AbsoluteTranslationOrigin { get; set; }

	[BoolPropertyEditor("RotateAroundCommonCenter", null)]
	public bool RotateAroundCommonCenter { get; set; }

	[BoolPropertyEditor("AutomaticAlignToPixelGrid", null)]
	public bool AutomaticAlignToPixelGrid { get; set; }
}
