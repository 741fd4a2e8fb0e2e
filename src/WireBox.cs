[CriticalFeature(FCore.io.FTypes.FBox)]
internal sealed partial class WireBox : Mesh, IModelProvider {
    public WireBox(SkiaSharp.SKColor color, Vector3 from, Vector3 to, float width, float height, bool optionA = false, bool optionB = false) : base(AppSettings.CreateBuffer(12), color) {
        // The box is widened by half of width on X and half of height on Y around the two points,
        // while Z is taken unchanged; from (0,0,0), to (10,0,5), width 2, height 4 gives min
        // (-1,-2,0) and max (11,2,5).
        Vector3 max = new Vector3(to.X + width / 2f, to.Y + height / 2f, to.Z);
        Vector3 min = new Vector3(from.X - width / 2f, from.Y - height / 2f, from.Z);
        BuildVertices(min, max);
        SetBoundingBox(new BoundingBox(min, max));
    }

    /// <summary>
    /// Twelve index triples over corners 0 to 7, two triangles for each of six cube faces.
    /// </summary>
    public static IntVector3[] CubeTriangles = new IntVector3[] { new IntVector3(0, 2, 1), new IntVector3(0, 3, 2), new IntVector3(4, 5, 6), new IntVector3(4, 6, 7), new IntVector3(0, 1, 4), new IntVector3(1, 5, 4), new IntVector3(1, 2, 5), new IntVector3(2, 6, 5), new IntVector3(3, 6, 2), new IntVector3(3, 7, 6), new IntVector3(0, 4, 7), new IntVector3(0, 7, 3) };

    /// <summary>
    /// Zero means this type adds no properties of its own to the serialized model.
    /// </summary>
    public short PropertyCount {
        get {
            return (short)(0);
        }
    }

    public void LoadModel(IValueSetter setter) {
        if (!SerializationHelper.SkipBaseMembers) {
            base.LoadModel(setter);
        }
        SerializationHelper.WriteProperties(setter, PropertyCount);
    }

    /// <summary>
    /// Reads in the same order LoadModel writes: base members first, then own properties.
    /// </summary>
    public void ReadModel(IValueReader reader) {
        if (!SerializationHelper.SkipBaseMembers) {
            base.ReadModel(reader);
        }
        SerializationHelper.ReadProperties(reader);
    }

    public WireBox CloneBox() {
        // The cast throws if Clone returns something other than a WireBox.
        return (WireBox)Clone();
    }

    protected override Mesh CloneInternal() {
        return (WireBox)base.CloneInternal();
    }
}
