/// <summary>
/// A Bendable that adds no data of its own when saved or loaded. LoadModel writes the base data and
/// ReadModel reads it, unless SerializationHelper.SkipBaseData is set, and each then handles a
/// property count of 0.
/// </summary>
[CriticalFeature(FCore.io.FTypes.FInfill)]
internal sealed class PropertyBlock : Bendable, IModelProvider
{
    public PropertyBlock()
    {
    }

    /// <summary>An infill of support lines for the model; the lines are added afterwards.</summary>
    public PropertyBlock(RenderContext model, FAttachedObjectSettings settings)
        : base(model, settings, "Infill", true)
    {
    }

    public short PropertyCount => 0;

    /// <summary>
    /// Declared with new, so a call through a Bendable reference runs the base method instead.
    /// Reading and writing must keep the same order of steps.
    /// </summary>
    public new void LoadModel(IValueSetter parent)
    {
        if (!SerializationHelper.SkipBaseData)
        {
            base.LoadModel(parent);
        }
        SerializationHelper.WritePropertyCount(parent, PropertyCount);
        return;
    }

    public new void ReadModel(IValueReader data)
    {
        if (!SerializationHelper.SkipBaseData)
        {
            base.ReadModel(data);
        }
        SerializationHelper.ReadPropertyCount(data);
        return;
    }

    public PropertyBlock Copy()
    {
        return (PropertyBlock)CreateCopy();
    }

    protected override EditableObject CloneCore()
    {
        return (PropertyBlock)base.CloneCore();
    }
}
