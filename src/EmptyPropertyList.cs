/// <summary>
/// A child item with no properties of its own. LoadModel writes the base data (unless
/// SerializationHelper.SkipBase is set) and then a property count of zero, and ReadModel reads them
/// back in the same order. Clone goes through CloneCore, which adds nothing to the base copy.
/// </summary>
[CriticalFeature(FCore.io.FTypes.FInfillFlattened)]
internal sealed class EmptyPropertyList : ChildItem, IModelProvider {

    public EmptyPropertyList() {
    }

    /// <summary>A flattened infill (its lines merged into one mesh) for the model; the mesh is added afterwards.</summary>
    public EmptyPropertyList(RenderContext model, FAttachedObjectSettings settings)
        : base(model, settings, "Infill") {
    }

    /// <summary>
    /// Always zero, so the written count announces no property entries after the base data.
    /// </summary>
    public short PropertyCount {
        get {
            return 0;
        }
    }
    public void LoadModel(IValueSetter setter) {
        if(!SerializationHelper.SkipBase) base.LoadModel(setter);
        SerializationHelper.WritePropertyCount(setter, PropertyCount);

        
    }
    /// <summary>
    /// This must mirror LoadModel's order, with the base data first and then the count, or the
    /// reader falls out of step with the stream.
    /// </summary>
    public void ReadModel(IValueReader reader) {
        if (!SerializationHelper.SkipBase) base.ReadModel(reader);
        SerializationHelper.ReadPropertyCount(reader);
    }

    public EmptyPropertyList Clone()
    {
        EmptyPropertyList shallow = (EmptyPropertyList)CloneCore();
        return shallow;
    }
    protected override EditableObject CloneCore()
    {
        EmptyPropertyList shallow = (EmptyPropertyList) base.CloneCore();


        return shallow;
    }

}
