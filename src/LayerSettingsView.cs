/*
 * Three UI pieces share this file. LayerSettingsView wraps a shader program whose named parameters
 * ApplyLayerParameters fills on each draw, using its arguments, SceneState and the user settings.
 * MachineProfilePage lets the user pick a machine and one of that machine's print profiles.
 * Choosing a machine reloads the sorted profile list and the size label, and OnSaveSelection
 * writes both choices back to SceneState. CheckerboardPage paints a small icon in unit
 * coordinates: a 4x4 grid split along its diagonal, with a triangle and two line strokes on top.
 */
using System;




/// <summary>
/// Each field is a handle to one named shader parameter, and its type fixes the kind of value it
/// takes: CounterControl a float, IntInput an int or bool, OffsetApplier a Vector33 by ref,
/// PointWriter a Vector4 by ref, LayerUpdate a Matrix32.
/// </summary>
internal sealed class LayerSettingsView : ToolBase
{
    public LayerUpdate Viewer = new LayerUpdate(EncodedStringTable.LookupString(-2032404198));
    public OffsetApplier MoveDelta = new OffsetApplier(EncodedStringTable.LookupString(-2032456564));
    public OffsetApplier SceneOffset = new OffsetApplier(EncodedStringTable.LookupString(-2032404104));
    public CounterControl MarginLeft = new CounterControl(EncodedStringTable.LookupString(-2032404109));
    public CounterControl MarginTop = new CounterControl(EncodedStringTable.LookupString(-2032404140));
    public IntInput ShadingMode = new IntInput(EncodedStringTable.LookupString(-2032404062));
    public IntInput ShowFirstLayer = new IntInput(EncodedStringTable.LookupString(-2032404082));
    public IntInput SelectedPrintBed = new IntInput(EncodedStringTable.LookupString(-2032404076));
    public OffsetApplier ObjectColor = new OffsetApplier(EncodedStringTable.LookupString(-2032403989));
    public PointWriter BuildTableBounds = new PointWriter(EncodedStringTable.LookupString(-2032415827));
    public PointWriter ClipPlane = new PointWriter(EncodedStringTable.LookupString(-2032403982));
    public CounterControl RenderDelay = new CounterControl(EncodedStringTable.LookupString(-2032404029));
    public CounterControl LowestSliceHeight = new CounterControl(EncodedStringTable.LookupString(-2032404015));
    public CounterControl BedWidth = new CounterControl(EncodedStringTable.LookupString(-2032404422));
    public IntInput ViewMode = new IntInput(EncodedStringTable.LookupString(-2032410758));
    public PointWriter LayerColor = new PointWriter(EncodedStringTable.LookupString(-2032404450));
    public PointWriter CriticalAreaColor = new PointWriter(EncodedStringTable.LookupString(-2032404370));
    public PointWriter NonCriticalAreaColor = new PointWriter(EncodedStringTable.LookupString(-2032404362));
    public PointWriter FirstLayerColor = new PointWriter(EncodedStringTable.LookupString(-2032404391));
    public IntInput SelectSingleObject = new IntInput(EncodedStringTable.LookupString(-2032404313));
    public CounterControl SceneValue1 = new CounterControl(EncodedStringTable.LookupString(-2032456611));
    public CounterControl SceneValue2 = new CounterControl(EncodedStringTable.LookupString(-2032456534));
    public OffsetApplier PrintabilityColor = new OffsetApplier(EncodedStringTable.LookupString(-2032404303));
    public IntInput DrawPrintability = new IntInput(EncodedStringTable.LookupString(-2032404326));
    public OffsetApplier PrintabilityLowColor = new OffsetApplier(EncodedStringTable.LookupString(-2032404254));
    public OffsetApplier PrintabilityHighColor = new OffsetApplier(EncodedStringTable.LookupString(-2032404240));
    public CounterControl ProfileParam1 = new CounterControl(EncodedStringTable.LookupString(-2032404282));
    public CounterControl ProfileParam2 = new CounterControl(EncodedStringTable.LookupString(-2032404272));
    public CounterControl ProfileParam3 = new CounterControl(EncodedStringTable.LookupString(-2032404702));
    public CounterControl ProfileParam4 = new CounterControl(EncodedStringTable.LookupString(-2032404688));
    public CounterControl ProfileParam5 = new CounterControl(EncodedStringTable.LookupString(-2032404730));
    public CounterControl ProfileParam6 = new CounterControl(EncodedStringTable.LookupString(-2032404720));
    public CounterControl ProfileParam7 = new CounterControl(EncodedStringTable.LookupString(-2032404638));
    public OffsetApplier ProfileColor = new OffsetApplier(EncodedStringTable.LookupString(-2032404660));

    /// <summary>
    /// The vertex shader is defined from a source string plus a two-element string array, and the
    /// fragment shader from the string held in cfg; all of these come from the encoded string
    /// table.
    /// </summary>
    public LayerSettingsView() : base(EncodedStringTable.LookupString(-2032404671))
    {
        string cfg = EncodedStringTable.LookupString(-2032404562);
        DefineVertexShader(EncodedStringTable.LookupString(-2032407790), new string[] { EncodedStringTable.LookupString(-2032457959), EncodedStringTable.LookupString(-2032457877) });
        DefineFragmentShader(cfg);
    }

    /// <summary>
    /// Pushes the per-draw values in one pass: gls becomes the model transform and selglid the
    /// matrix sent through Viewer. The printability and profile parameters are set only when gv has
    /// a value, so with gv null this call leaves them untouched.
    /// </summary>
    public void ApplyLayerParameters(Matrix42 gls, Matrix42 selglid, Vector4 c1, CameraModeKind cameraMode, float renderAfterSeconds, bool isSelected, bool isHighlighted, Vector4? threadLayerColor, DrawOptions? gv)
    {
        SetModelTransform(ref gls);
        // Viewer takes a Matrix32, so the Matrix42 is converted first.
        Matrix32 view = new Matrix32(selglid);
        Viewer.SendLayerUpdate(ref view, true);
        // ApplyOffset takes its argument by ref, so the move delta is first copied into a local,
        // while cameraEye is a field and is passed directly.
        Vector33 moveDelta = SceneState.GetMoveDelta();
        MoveDelta.ApplyOffset(ref moveDelta);
        SceneOffset.ApplyOffset(ref SceneState.cameraEye);
        ViewMode.SetInt((int)cameraMode);
        LowestSliceHeight.SetValue(SceneState.lowestSliceHeight);
        BedWidth.SetValue(SceneState.GetMachine().SizeX);
        BuildTableBounds.SubmitVertex(ref SceneState.buildTableBounds);

        // The default plane has normal -X and offset 1. When hideAttachments is set, the normal part is zeroed
        // and only the w term of 1 is left.
        Vector4 clipPlane = new Vector4(-1f, 0f, 0f, 1f);
        if (SceneState.hideAttachments)
        {
            clipPlane = new Vector4(0f, 0f, 0f, 1f);
        }
        ClipPlane.SubmitVertex(ref clipPlane);

        // Only the RGB part of c1 is used and its alpha is dropped. Highlighting scales each
        // channel by 1.2 and caps it at 1, so (0.5, 0.9, 0.2) becomes (0.6, 1.0, 0.24). Selection
        // is checked last and overrides both with the settings' SelectionColor.
        Vector33 objectColor = c1.Xyz();
        if (isHighlighted)
        {
            objectColor = Vector33.ComponentMin(c1.Xyz() * 1.2f, Vector33.One);
        }
        if (isSelected)
        {
            objectColor = DrawingHelpers.ToNormalizedRgb(SceneState.GetSettings().SelectionColor);
        }
        ObjectColor.ApplyOffset(ref objectColor);

        RenderDelay.SetValue(renderAfterSeconds);
        // MarginLeft receives the non-critical overhang value and MarginTop the critical one, both
        // read from RenderQueue.
        MarginLeft.SetValue(RenderQueue.NonCriticalOverhangCos);
        MarginTop.SetValue(RenderQueue.CriticalOverhangCos);

        int shading = AppHost.lpo.qmf();
        // Shading is forced to 0 while isPickPass or ppa is set, whatever AppHost reports.
        if (SceneState.isPickPass || SceneState.ppa)
        {
            shading = 0;
        }
        ShadingMode.SetInt(shading);
        // SelectSingleObject follows isPickPass directly, so it is true whenever isPickPass has
        // forced the shading above to 0.
        SelectSingleObject.SetBool(SceneState.isPickPass);
        SceneValue1.SetValue(SceneState.shaderOffset);
        SceneValue2.SetValue(SceneState.shaderSpacing);

        // Precedence runs from lowest to highest: opaque black, then threadLayerColor if one is
        // given, then the selection color when isSelected. Unlike ObjectColor, this value keeps
        // the alpha of the chosen color.
        Vector4 layerColor = new Vector4(0f, 0f, 0f, 1f);
        if (threadLayerColor.HasValue)
        {
            layerColor = threadLayerColor.Value;
        }
        if (isSelected)
        {
            layerColor = DrawingHelpers.ToNormalizedRgba(SceneState.GetSettings().SelectionColor);
        }
        SelectedPrintBed.SetBool(isSelected);
        LayerColor.SubmitVertex(ref layerColor);

        // One local is reused for the three area colors, and each settings color is converted to
        // normalized RGBA before it is submitted.
        Vector4 at;
        at = DrawingHelpers.ToNormalizedRgba(SceneState.GetSettings().CriticalAreaColor);
        CriticalAreaColor.SubmitVertex(ref at);
        at = DrawingHelpers.ToNormalizedRgba(SceneState.GetSettings().NonCriticalAreaColor);
        NonCriticalAreaColor.SubmitVertex(ref at);
        at = DrawingHelpers.ToNormalizedRgba(SceneState.GetSettings().FirstLayerColor);
        FirstLayerColor.SubmitVertex(ref at);
        ShowFirstLayer.SetBool(SceneState.GetSettings().ShowFirstLayerColor);

        // DrawPrintability is set through SetInt, so the settings flag is sent as 1 or 0. The low,
        // high and profile colors are copied out of gv into locals because ApplyOffset needs a
        // ref.
        if (gv.HasValue)
        {
            DrawPrintability.SetInt(SceneState.GetSettings().DrawPrintibility ? 1 : 0);
            Vector33 printability = DrawingHelpers.ToNormalizedRgb(SceneState.GetSettings().PrintabilityColor);
            PrintabilityColor.ApplyOffset(ref printability);
            Vector33 lowColor = gv.Value.LowColor;
            PrintabilityLowColor.ApplyOffset(ref lowColor);
            Vector33 highColor = gv.Value.HighColor;
            PrintabilityHighColor.ApplyOffset(ref highColor);
            ProfileParam1.SetValue(gv.Value.ProfileParam1);
            ProfileParam2.SetValue(gv.Value.ProfileParam2);
            ProfileParam3.SetValue(gv.Value.ProfileParam3);
            ProfileParam4.SetValue(gv.Value.ProfileParam4);
            ProfileParam5.SetValue(gv.Value.ProfileParam5);
            ProfileParam6.SetValue(gv.Value.ProfileParam6);
            ProfileParam7.SetValue(gv.Value.ProfileParam7);
            Vector33 profileColor = gv.Value.ProfileColor;
            ProfileColor.ApplyOffset(ref profileColor);
        }
    }

    /// <summary>
    /// The base refresh runs first, and then culling is applied again on the main window's scene
    /// view.
    /// </summary>
    public override void RefreshDisplay()
    {
        base.RefreshDisplay();
        AppStartup.GetMainWindow().SceneView.ApplyCulling();
    }
}



internal sealed partial class MachineProfilePage : PanelBase
{
    MachineSelectorBase<FCore.pelleria.Machine> machineSelector;

    MachineSelectorBase<FCore.pelleria.PrintProfile> profileSelector;

    ColorBrush machineImage;

    /// <summary>
    /// Both rule sets are created with a null argument as field initializers, before the
    /// constructor body runs.
    /// </summary>
    IFrameSettings firstInputBox = AppStartup.Controls.CreateRuleSet(null);

    IFrameSettings secondInputBox = AppStartup.Controls.CreateRuleSet(null);

    /// <summary>
    /// This is the initial label text; OnMachineChanged replaces it with the selected machine's
    /// size.
    /// </summary>
    INamedColorItem sizeButton = AppStartup.Controls.CreateLabel(EncodedStringTable.LookupString(-2032513267));

    INamedColorItem optionButton = AppStartup.Controls.CreateLabel(LocalizedStrings.LocalizedText035());

    INamedColorItem actionButton = AppStartup.Controls.CreateLabel(LocalizedStrings.LocalizedText083());

    /// <summary>
    /// The selectors are used right after BuildPage, so they must exist by then. The handlers are
    /// attached before the lists and selections are assigned, so any change event those assignments
    /// raise reaches OnMachineChanged. Machines are listed by Name, and the current machine and
    /// profile from SceneState are preselected.
    /// </summary>
    public MachineProfilePage(IPrintMachine frm) : base(frm, LocalizedStrings.rhp(), true, true, false)
    {
        BuildPage();
        machineSelector.AddSelectionHandler(new EventHandler(OnMachineChanged));
        profileSelector.AddSelectionHandler(new EventHandler(OnProfileChanged));
        machineSelector.FObjects = System.Linq.Enumerable.ToList<FCore.pelleria.Machine>(System.Linq.Enumerable.OrderBy(SceneState.GetSettings().Machines2, (FCore.pelleria.Machine a) => a.Name));
        machineSelector.FSelectedObject = SceneState.GetMachine();
        profileSelector.FSelectedObject = SceneState.GetPrintProfile();
    }

    /// <summary>
    /// Reloads the machine preview at size 150 and replaces the profile list with the selected
    /// machine's printprofiles, sorted by PName.
    /// </summary>
    void OnMachineChanged(object ao, EventArgs e)
    {
        machineImage.SetBitmap(machineSelector.FSelectedObject.RenderImage(150, false, false));
        profileSelector.FObjects =
        System.Linq.Enumerable.ToList(
            System.Linq.Enumerable.OrderBy(machineSelector.FSelectedObject.printprofiles, (FCore.pelleria.PrintProfile a) => a.PName));

        float cursize;

        // The label reuses cursize through assignments inside the expression. C# evaluates the
        // concatenation left to right, so the three numbers appear as usable width, usable height,
        // then SizeZ, each with the same format string and separator.
        cursize = machineSelector.FSelectedObject.GetUsableWidth();
        sizeButton.SetTitle(LocalizedStrings.LocalizedText1122() +
            EncodedStringTable.LookupString(-2032513792) + Environment.NewLine +
            cursize.ToString(EncodedStringTable.LookupString(-2032643871)) + EncodedStringTable.LookupString(-2032621891) +
            (cursize = machineSelector.FSelectedObject.GetUsableHeight()).ToString(EncodedStringTable.LookupString(-2032643871)) + EncodedStringTable.LookupString(-2032621891) +
            (cursize = machineSelector.FSelectedObject.SizeZ).ToString(EncodedStringTable.LookupString(-2032643871)) +
            EncodedStringTable.LookupString(-2032614195));
        return;
    }
    void OnProfileChanged(object ao, EventArgs e)
    {
    }

    protected override void OnPageEntered(object ao, EventArgs e)
    {
    }

    /// <summary>
    /// Commits the machine by Id first, then the profile by PId. The profile was picked from the
    /// list that OnMachineChanged built from that machine.
    /// </summary>
    protected override void OnSaveSelection(object ao, EventArgs e)
    {
        SceneState.SelectMachine(machineSelector.FSelectedObject.Id);
        SceneState.SelectPrintProfile(profileSelector.FSelectedObject.PId);
    }
}



/// <summary>
/// Draws in unit coordinates, 0 to 1 on each axis, on a 4x4 grid of 0.25-wide cells.
/// </summary>
internal sealed class CheckerboardPage : IconDrawer
{
    protected override void OnPaintContent()
    {
        float unitWidth = 0.25f;
        float unitHeight = 0.25f;
        SkiaSharp.SKColor color;
        for (int row = 0; row < 4; row++)
        {
            for (int col = 0; col < 4; col++)
            {
                // Cells below the diagonal use the inverse contrast color, cells above it the
                // contrast color, and diagonal cells gray. For example, row 1, col 3 sits at
                // (0.75, 0.25) and takes the contrast color.
                color = GetInverseContrastColor();
                if (col > row)
                {
                    color = GetContrastColor();
                }

                if (col == row)
                {

                    color = SkiaSharp.SKColors.Gray;
                }

                DrawRectangle(col * unitWidth, row * unitHeight, unitWidth, unitHeight, color, false, 1f);
            }
        }

        // A second pass draws every cell again in gray with the flag set to true; it runs after
        // the colored pass, so it lies over the colors.
        for (int row = 0; row < 4; row++)
        {
            for (int col = 0; col < 4; col++)
            {
                DrawRectangle(col * unitWidth, row * unitHeight, unitWidth, unitHeight, SkiaSharp.SKColors.Gray, true, 1f);
            }
        }

        // These are the triangle's corners, all in the lower-right part of the icon.
        SkiaSharp.SKPoint[] poiminfo = new SkiaSharp.SKPoint[]{
                    new SkiaSharp.SKPoint(0.4f, 0.4f),
                    new SkiaSharp.SKPoint(0.9f, 0.6f),
                    new SkiaSharp.SKPoint(0.6f, 0.9f),};

        // The thick contrast line is drawn first, and the thinner inverse-color line is drawn last
        // along the same diagonal from (0.7, 0.7) to (0.95, 0.95). As a result, the thicker line
        // shows along the thin line's edges and past its end.
        DrawLine(0.7f, 0.7f, 1f, 1f, GetContrastColor(), 3f);

        DrawPolygon(poiminfo, GetInverseContrastColor(), true, EncodedStringTable.LookupString(-2032477356), 1);

        DrawLine(0.7f, 0.7f, 0.95f, 0.95f, GetInverseContrastColor(), 2);
    }
}
