/// <summary>
/// Tool panel whose name, description and two-choice option list are all looked up from the encoded
/// string table. It holds a point input and an integer input that a click fills in.
/// </summary>
internal sealed class SceneToolPanel : ToolBase {
    public PointWriter PositionInput = new PointWriter(EncodedStringTable.LookupString(-2032456704));
    public IntInput IndexInput = new IntInput(EncodedStringTable.LookupString(-2032428667));

    public SceneToolPanel() : base(EncodedStringTable.LookupString(-2032428651)) {
        string s0 = EncodedStringTable.LookupString(-2032428558);
        AddOptions(EncodedStringTable.LookupString(-2032429426),
            new[] { EncodedStringTable.LookupString(-2032457959),
        EncodedStringTable.LookupString(-2032430049), }
        );
        SetDescription(s0);
    }

    /// <summary>
    /// Copies the matrix, the vector and the draw mode's numeric value into the panel and its two
    /// inputs.
    /// </summary>
    public void HandleClick(Matrix42 a, Vector4 d, MeshDrawMode o) {
        this.SetMatrix(ref a);
        this.PositionInput.SubmitVertex(ref d);
        this.IndexInput.SetInt((int)o);
    }
}
