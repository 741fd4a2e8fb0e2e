/// <summary>
/// Sets up a drawing tool: the constructor registers a vertex shader with two named inputs and a
/// fragment shader, and each public field wraps one named input. PlaceSegment fills these inputs
/// for one segment. It sets an identity model transform, then the direction, then the scene's
/// current move delta as an offset. It then sets the start and end points as four-component vectors
/// whose fourth component carries the given weight. The highlight input gets the segment id while
/// SceneState.isBusyFlag is set, and -1 otherwise.
/// </summary>
internal sealed class ConnectorPlacement : ToolBase
{
    public PointWriter Direction = new PointWriter(EncodedStringTable.LookupString(-2032456704));
    public OffsetApplier Transform = new OffsetApplier(EncodedStringTable.LookupString(-2032456564));
    public PointWriter StartPoint = new PointWriter(EncodedStringTable.LookupString(-2032457861));
    public PointWriter EndPoint = new PointWriter(EncodedStringTable.LookupString(-2032457905));
    public IntInput HighlightId = new IntInput(EncodedStringTable.LookupString(-2032457917));
    public ConnectorPlacement() : base(EncodedStringTable.LookupString(-2032457809))
    {
        string sTyle = EncodedStringTable.LookupString(-2032457799);
        DefineVertexShader(EncodedStringTable.LookupString(-2032458394), new string[] { EncodedStringTable.LookupString(-2032457959), EncodedStringTable.LookupString(-2032457877) });
        DefineFragmentShader(sTyle);
    }
    public void PlaceSegment(Vector33 start, Vector33 end, float startWeight, float endWeight, Vector4 direction, uint id)
    {
        Matrix42 matrix = Matrix42.IdentityTransform;
        SetModelTransform(ref matrix);
        Direction.SubmitVertex(ref direction);
        Vector33 moveDelta = SceneState.GetMoveDelta();
        Transform.ApplyOffset(ref moveDelta);
        Vector4 startPoint = new Vector4(start, startWeight);
        StartPoint.SubmitVertex(ref startPoint);
        Vector4 endPoint = new Vector4(end, endWeight);
        EndPoint.SubmitVertex(ref endPoint);
        if (SceneState.isBusyFlag)
        {
            HighlightId.SetInt((int)id);
            return;
        }
        HighlightId.SetInt(-1);
    }
}
