/*
 * Per-draw shader values for one rendered path are gathered from the call arguments, global app
 * settings and caches, and pushed into the binder fields declared below. The constructor loads the
 * shader sources and initializes the program. ConfigureRenderState is then called for each draw
 * with the view and model matrices, base colour, style, thickness, selection state, an optional
 * highlight and an optional slice header. RefreshView runs the base unbind first and then has the
 * renderer apply its depth test.
 */
#nullable disable

/// <summary>
/// Pushes the per-draw view, colour, selection and printability values into this node's shader
/// bindings, and sets the view's cull-face state again after its unbind.
/// </summary>
internal sealed partial class RenderedPathNode : ViewportBinder
{
    /// <summary>
    /// Each binder is built with a name resolved through ResourceStrings, which must match a
    /// variable in the loaded shader for its value to arrive.
    /// </summary>
    public RenderStateBinder NormalMatrix = new RenderStateBinder(ResourceStrings.GetString(1582460977));
    public PointLogger DragDistance = new PointLogger(ResourceStrings.GetString(1582461143));
    public PointLogger Pointer = new PointLogger(ResourceStrings.GetString(1582461127));
    public ValueUpdater ScaleX = new ValueUpdater(ResourceStrings.GetString(1582461176));
    public ValueUpdater ScaleY = new ValueUpdater(ResourceStrings.GetString(1582461155));
    public BoolBinder CommandState = new BoolBinder(ResourceStrings.GetString(1582461065));
    public BoolBinder IsSelected = new BoolBinder(ResourceStrings.GetString(1582461109));
    public PointLogger FillColor = new PointLogger(ResourceStrings.GetString(1582461098));
    public ActionBinding TransformMatrix = new ActionBinding(ResourceStrings.GetString(1582458622));
    public ActionBinding OffsetVector = new ActionBinding(ResourceStrings.GetString(1582461267));
    public ValueUpdater Thickness = new ValueUpdater(ResourceStrings.GetString(1582461250));
    public ValueUpdater SliceHeight = new ValueUpdater(ResourceStrings.GetString(1582461296));
    public ValueUpdater Width = new ValueUpdater(ResourceStrings.GetString(1582461211));
    public BoolBinder ClipMode = new BoolBinder(ResourceStrings.GetString(1582461247));
    public ActionBinding HighlightVector = new ActionBinding(ResourceStrings.GetString(1582461225));
    public PointLogger PrintabilityColor = new PointLogger(ResourceStrings.GetString(1582461401));
    public BoolBinder DrawPrintability = new BoolBinder(ResourceStrings.GetString(1582461376));
    public PointLogger PrintabilityPrimary = new PointLogger(ResourceStrings.GetString(1582461416));
    public PointLogger PrintabilitySecondary = new PointLogger(ResourceStrings.GetString(1582461342));
    public ValueUpdater PrintabilityThickness = new ValueUpdater(ResourceStrings.GetString(1582461324));
    public ValueUpdater PrintabilityOpacity = new ValueUpdater(ResourceStrings.GetString(1582461374));
    public ValueUpdater PrintabilityOffset = new ValueUpdater(ResourceStrings.GetString(1582461352));
    public ValueUpdater PrintabilityScale = new ValueUpdater(ResourceStrings.GetString(1582461534));
    public ValueUpdater PrintabilityRotation = new ValueUpdater(ResourceStrings.GetString(1582461516));
    public ValueUpdater PrintabilityLength = new ValueUpdater(ResourceStrings.GetString(1582461566));
    public ValueUpdater PrintabilityReserved = new ValueUpdater(ResourceStrings.GetString(1582461544));
    public PointLogger PrintabilityFill = new PointLogger(ResourceStrings.GetString(1582461466));

    /// <summary>
    /// The program name is read first, the shader is loaded from one resource name plus a two-entry
    /// name array, and only then does Initialize run with that program name.
    /// </summary>
    public RenderedPathNode() : base(ResourceStrings.GetString(1582461449))
    {
        string programName = ResourceStrings.GetString(1582461492);
        LoadShader(ResourceStrings.GetString(1582466355), new[] { ResourceStrings.GetString(1582458588), ResourceStrings.GetString(1582458574) });
        Initialize(programName);
    }

    public void ConfigureRenderState(Matrix4 viewMatrix, Matrix4 modelMatrix, Vector4 color, ViewStyle style, float thickness,
        bool isSelected, bool isHighlighted, Vector4? highlight, SliceHeader? printability)
    {
        // The view matrix goes through the inherited binder, and the normal matrix is built from
        // the model matrix alone.
        Bind(ref viewMatrix);

        Matrix3x3 normalMatrix = new Matrix3x3(modelMatrix);
        NormalMatrix.Bind(ref normalMatrix, true);

        Vector3 dragDistance = AppSettings.GetDragDistance();
        DragDistance.LogPoint(ref dragDistance);
        Pointer.LogPoint(ref AppSettings.PointerPosition);
        // The ViewStyle enum is passed on as its integer value, so reordering that enum changes
        // what the shader receives.
        ClipMode.Set((int)style);
        SliceHeight.UpdateValue(AppSettings.DisabledSliceHeight);
        // The width comes from the currently selected machine's SizeX and is read again on every
        // draw.
        Width.UpdateValue(AppSettings.GetSelectedMachine().SizeX);
        TransformMatrix.Bind(ref AppSettings.OutsideBuildTableMargin);

        // The X component is -1 without a raft and 0 with one, while W stays 1 in both cases.
        Vector4 offset = new Vector4(-1f, 0f, 0f, 1f);
        if (AppSettings.IsRaftEnabled)
            offset = new Vector4(0f, 0f, 0f, 1f);
        OffsetVector.Bind(ref offset);

        // Selection takes precedence over highlighting. For a highlighted colour (0.5, 0.9, 0.2),
        // each channel is scaled by 1.2 and clamped to 1, giving (0.6, 1, 0.24), but a selected
        // path uses the settings' SelectionColor instead.
        Vector3 fill = color.Xyz();
        if (isHighlighted)
            fill = Vector3.Min(color.Xyz() * 1.2f, Vector3.One);
        if (isSelected)
            fill = BitmapHelpers.ToNormalizedRgb(AppSettings.GetSettings().SelectionColor);
        FillColor.LogPoint(ref fill);

        Thickness.UpdateValue(thickness);
        ScaleX.UpdateValue(ScaleCache.cachedScaleX);
        ScaleY.UpdateValue(ScaleCache.cachedScaleY);
        CommandState.Set(CommandRegistry.ShaderState.GetState());

        // Priority runs from opaque black as the default, to the given highlight, to the selection
        // colour, so a selected path ignores any highlight passed in.
        Vector4 highlightColor = new Vector4(0f, 0f, 0f, 1f);
        if (highlight.HasValue)
            highlightColor = highlight.Value;
        if (isSelected)
            highlightColor = BitmapHelpers.ToNormalizedColor(AppSettings.GetSettings().SelectionColor);
        IsSelected.Set(isSelected);
        HighlightVector.Bind(ref highlightColor);

        // With no slice header, none of the printability bindings are written during this call.
        if (printability.HasValue)
        {
            // The DrawPrintibility setting is sent as 1 or 0.
            DrawPrintability.Set(AppSettings.GetSettings().DrawPrintibility ? 1 : 0);
            Vector3 printabilityColor = BitmapHelpers.ToNormalizedRgb(AppSettings.GetSettings().PrintabilityColor);
            PrintabilityColor.LogPoint(ref printabilityColor);
            // Header fields are routed by position rather than by binder name, for example Id to
            // PrintabilityThickness, Max to PrintabilityPrimary and Min to PrintabilityFill.
            Vector3 max = printability.Value.Max;
            PrintabilityPrimary.LogPoint(ref max);
            Vector3 origin = printability.Value.Origin;
            PrintabilitySecondary.LogPoint(ref origin);
            PrintabilityThickness.UpdateValue(printability.Value.Id);
            PrintabilityOpacity.UpdateValue(printability.Value.Version);
            PrintabilityOffset.UpdateValue(printability.Value.Flags);
            PrintabilityScale.UpdateValue(printability.Value.Count);
            PrintabilityRotation.UpdateValue(printability.Value.Offset);
            PrintabilityLength.UpdateValue(printability.Value.Length);
            PrintabilityReserved.UpdateValue(printability.Value.Reserved);
            Vector3 min = printability.Value.Min;
            PrintabilityFill.LogPoint(ref min);
        }
    }

    public override void RefreshView()
    {
        // After the base unbind the view's cull-face state is set again (as the scene twin's
        // LayerSettingsView ends with its view's ApplyCulling); no paint is asked from inside one.
        base.RefreshView();
        AppHost.GetInstance().Renderer.ApplyDepthTest();
    }
}
