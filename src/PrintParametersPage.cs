/// <summary>
/// Tool page built on shaders. Its constructor defines a vertex shader from a source and a list of
/// four strings, and then a fragment shader. Refresh fills the eight input fields on each draw: the
/// model transform and base colour from the caller, the adjacent-selection colour from the scene
/// settings, the current move delta, two flags from the selection's translate mode, a hover id, an
/// instance value and the support lattice display mode. The SceneState values are read at the
/// moment of each call.
/// </summary>
internal sealed class PrintParametersPage : ToolBase
{
    public PointWriter BaseColor = new PointWriter(EncodedStringTable.LookupString(-2032456704));
    public PointWriter AdjacentColor = new PointWriter(EncodedStringTable.LookupString(-2032410839));
    public OffsetApplier MoveOffset = new OffsetApplier(EncodedStringTable.LookupString(-2032456564));
    public IntInput AdorEnabled = new IntInput(EncodedStringTable.LookupString(-2032410826));
    public IntInput AdorOrFlagEnabled = new IntInput(EncodedStringTable.LookupString(-2032410875));
    public IntInput HoverId = new IntInput(EncodedStringTable.LookupString(-2032457917));
    public IntInput InstanceValue = new IntInput(EncodedStringTable.LookupString(-2032410858));
    public IntInput CountValue = new IntInput(EncodedStringTable.LookupString(-2032410758));

    public PrintParametersPage() : base(EncodedStringTable.LookupString(-2032410812))
    {
        string fragmentSource = EncodedStringTable.LookupString(-2032410799);
        this.DefineVertexShader(EncodedStringTable.LookupString(-2032411310), new string[4]{ EncodedStringTable.LookupString(-2032457959), EncodedStringTable.LookupString(-2032457877), EncodedStringTable.LookupString(-2032457861), EncodedStringTable.LookupString(-2032457905)
	});
        this.DefineFragmentShader(fragmentSource);
    }

    public void Refresh(Matrix42 transform, Vector4 color, uint hoverId, int instanceValue)
    {
        this.SetModelTransform(ref transform);
        this.BaseColor.SubmitVertex(ref color);
        // The settings colour is converted to a normalized RGBA vector before it is submitted.
        Vector4 adjacentColor = DrawingHelpers.ToNormalizedRgba(SceneState.GetSettings().SupportAdjacentSelectionColor);
        this.AdjacentColor.SubmitVertex(ref adjacentColor);
        Vector33 moveDelta = SceneState.GetMoveDelta();
        this.MoveOffset.ApplyOffset(ref moveDelta);
        this.AdorEnabled.SetBool(SceneState.objectSelection.TranslateMode);
        // On when either TranslateMode or ConfigFlags.amji is set, so it can differ from AdorEnabled.
        this.AdorOrFlagEnabled.SetBool(SceneState.objectSelection.TranslateMode || ConfigFlags.amji);
        // The hover id passed in is kept only while SceneState.isBusyFlag is set; otherwise 0 is
        // sent.
        if (!SceneState.isBusyFlag)
        {
            hoverId = 0u;
        }
        this.HoverId.SetInt((int)hoverId);
        this.InstanceValue.SetInt(instanceValue);
        // The display mode is sent as its integer value.
        this.CountValue.SetInt((int)SupportLattice.GetDisplayMode());
    }

    public override void Initialize()
    {
        base.Initialize();
    }
}
