/// <summary>
/// Models a record with no properties: loading applies a depth of PropertyCount, which is zero, and
/// reading captures the reader's depth without using it.
/// </summary>
[CriticalFeature(FCore.io.FTypes.FSupport)]
internal sealed class EmptySupportRecord : ChildItem, IModelProvider
{
	public short PropertyCount { get { return 0; } }
	public void LoadModel(IValueSetter setter) { SerializationHelper.ApplyDepth(setter, PropertyCount); }
	public void ReadModel(IValueReader reader) { var depth = SerializationHelper.CaptureDepth(reader); }
}
