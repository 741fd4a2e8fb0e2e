/// <summary>
/// Shader program with three named handles. The constructor defines a vertex shader from a name and
/// three further names, then a fragment shader from a looked-up source. ApplyView sets the model
/// transform, sends the projection as a Matrix32 layer update, submits the plane vector, and
/// applies the scene's current move delta as an offset. Each call writes all four values again.
/// </summary>
internal sealed class ViewPlaneTool : ToolBase
{
    /// <summary>
    /// Each handle is built from a looked-up name and written on every ApplyView call.
    /// </summary>
    public PointWriter planeWriter = new PointWriter(EncodedStringTable.LookupString(-2032456704));
    public OffsetApplier viewport = new OffsetApplier(EncodedStringTable.LookupString(-2032456564));
    public LayerUpdate viewCamera = new LayerUpdate(EncodedStringTable.LookupString(-2032404198));

    public ViewPlaneTool() : base(EncodedStringTable.LookupString(-2032408187))
    {
        // The source is looked up before the vertex shader is defined but passed to
        // DefineFragmentShader only afterwards.
        string shaderSource = EncodedStringTable.LookupString(-2032408091);
        DefineVertexShader(EncodedStringTable.LookupString(-2032408382), new string[]
        {
            EncodedStringTable.LookupString(-2032457959),
            EncodedStringTable.LookupString(-2032457877),
            EncodedStringTable.LookupString(-2032408843)
        });
        DefineFragmentShader(shaderSource);
    }

    public void ApplyView(Matrix42 transform, Matrix42 projection, Vector4 plane)
    {
        SetModelTransform(ref transform);
        // The 4x4 projection is converted into a Matrix32 before it is sent, with the flag set to
        // true.
        Matrix32 layer = new Matrix32(projection);
        viewCamera.SendLayerUpdate(ref layer, true);
        planeWriter.SubmitVertex(ref plane);
        // The offset is read from SceneState at each call rather than passed in, so it tracks any
        // move in progress.
        Vector33 delta = SceneState.GetMoveDelta();
        viewport.ApplyOffset(ref delta);
    }

    public override void ReleaseHandles()
    {
        base.ReleaseHandles();
    }
}
