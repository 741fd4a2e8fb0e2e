/*
 * Holds several separate pieces of editor code. A command snaps a model sideways so that the
 * picked face's nearest vertex lands on the machine's pixel grid, with shared static helpers that
 * snap points and bounding box corners. Alongside it are an icon drawer, an exposure calculator
 * dialog, an abstract file format base, an anti-aliasing shader panel, a toolbar customizer dialog
 * and a background job that prepares face meshes. The align command temporarily turns the pixel
 * grid on and records that in a static flag, so whichever of apply or cancel runs later can turn
 * it back off.
 */
using FCore.fobject;
using FCore.objects;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

[ImageAttribute(SettingsPage.Move, "This command allows you to align faces to the pixel grid, thereby making sure that when using anti aliasing the edge is sharp on the pixel grid and non anti aliased. \nWhen you pick a face the bottom vertex will be aligned in both x and y direction on the pixel grid.", 0)]
sealed internal class AlignFacesCommand : CommandBase
{
    /// <summary>
    /// Static, so it is shared by every instance. It is true only while this command has switched
    /// the pixel grid on, so the same toggle is clicked once more to restore the user's setting.
    /// </summary>
    static bool WasInvisible = false;
    public AlignFacesCommand() : base(ResourceStrings.GetString(1582376423))
    {
        SetLabel(ResourceStrings.GetString(1582560172));
        SetTooltip(ResourceStrings.GetString(1582562387));
        DefaultSize = 1118;
        SetItemType(typeof(GridSampleDrawing));
        SetCategory(ResourceStrings2.mey());
    }
    public override string Code() => ResourceStrings2.lwb();

    public override string GetDescriptionText() => ResourceStrings2.lwc();
    /// <summary>
    /// If the pixel grid is hidden, this shows it first. It then installs a callback tool whose
    /// selection handler draws the preview, with ApplyAlignment and OnCancel as its finish and
    /// cancel handlers. The command is enabled and shown only when SetTool accepts the tool.
    /// </summary>
    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        if (AppSettings.GetSettings().ShowPixelGrid == false)
        {
            CommandRegistry.PixelGrid.PerformClick();
            WasInvisible = true;
        }
        CallbackItem _tFillPolygon = new CallbackItem(ResourceStrings2.lwd(), ApplyAlignment, OnCancel, true);
        _tFillPolygon.SetSelectionHandler(Preview);
        if (AppSettings.SetTool(_tFillPolygon, false))
        {
            SetIsEnabled(true);
            IsVisible(true);
        }
    }


    /// <summary>
    /// Draws a line from the hovered face's nearest vertex to its snapped position. Both ends get Z
    /// 0.002, so the segment lies in one horizontal plane whatever the vertex height.
    /// </summary>
    void Preview(StlPlacement e)
    {
        Vector3 por1 = FindClosestFaceVertex(e.Mesh, e.position, e.triangleIndex);
        Vector3 por2 = SnapToGrid(por1, null);
        por1.Z = 0.002f;
        por2.Z = 0.002f;
        AppHost.ajpy().pdd.aafu(por1, por2, AppSettings.GetSettings().NodeLineColor, 2f);
    }
    public void OnCancel()
    {
        IsVisible(false);
        if (WasInvisible)
        {
            WasInvisible = false;
            CommandRegistry.PixelGrid.PerformClick();
        }
    }
    /// <summary>
    /// Does nothing unless the picked item is a model. Otherwise it moves the whole model by the XY
    /// gap between the picked vertex and its snapped point, with a Z offset of 0 so the height
    /// never changes.
    /// </summary>
    public void ApplyAlignment(DocumentLoadedArgs e)
    {
        RenderContext fstl = e.Model;
        Vector3 pp = e.PrimarySettings;

        if (fstl.GetMode() != ItemKind3.Model)
        {
            return;
        }
        DebugDrawing.FlushPoints();
        Vector3 _startPoint = FindClosestFaceVertex(fstl, pp, e.Id);
        // The null-conditional calls make this a no-op when the host or its member is null.
        AppHost.ajpy()?.pdd?.aage();

        Vector3 endPoint = SnapToGrid(_startPoint, null);
        // The flag is set only for the duration of OffsetBy and cleared before the workflow update
        // runs, the same pattern MoveByOffset uses.
        AppSettings.IsSliceEnabled = true;
        fstl.OffsetBy(endPoint.X - _startPoint.X, endPoint.Y - _startPoint.Y, 0);
        AppSettings.IsSliceEnabled = false;
        AppSettings.RunWorkflowUpdate(false);
        if (WasInvisible)
        {
            WasInvisible = false;
            CommandRegistry.PixelGrid.PerformClick();
        }
    }
    /// <summary>
    /// Returns the snap offset of whichever of the four bottom corners needs the smallest move,
    /// compared by Length(). It returns the offset, not the corner itself. Ties keep the earlier
    /// corner in the order lower, right, back, left.
    /// </summary>
    public static Vector3 FindNearestVertex(BoundingBox a)
    {
        // Each value is the snapped corner minus the corner, so adding it to the object puts that
        // corner on the grid. Its Z is always 0 because SnapToGrid keeps Z.
        Vector3 min = SnapToGrid(a.GetLowerCorner(), null) - a.GetLowerCorner();
        Vector3 right = SnapToGrid(a.GetCornerMaxXMinYMinZ(), null) - a.GetCornerMaxXMinYMinZ();
        Vector3 back = SnapToGrid(a.GetCornerMaxXMaxYMinZ(), null) - a.GetCornerMaxXMaxYMinZ();
        Vector3 left = SnapToGrid(a.GetCornerMinXMaxYMinZ(), null) - a.GetCornerMinXMaxYMinZ();
        if (right.Length() < min.Length())
        {
            min = right;
        }
        if (back.Length() < min.Length())
        {
            min = back;
        }
        if (left.Length() < min.Length())
        {
            min = left;
        }
        return min;
    }
    /// <summary>
    /// Aligns using the shape returned by GetBoundingShape(false), while AlignObject uses the
    /// primary box. Both apply the same corner offset through MoveByOffset.
    /// </summary>
    public static void AlignLinkedCopy(FLinkedCopy fLinked, bool o)
    {
        Vector3 tM = FindNearestVertex(fLinked.GetBoundingShape(false));

        MoveByOffset(fLinked, tM, o);
    }
    public static void AlignObject(RenderContext fLinked, bool o)
    {
        Vector3 tM = FindNearestVertex(fLinked.GetPrimaryBox());

        MoveByOffset(fLinked, tM, o);
    }
    /// <summary>
    /// Skips the move entirely when the offset is zero in both X and Y, and always passes 0 for Z.
    /// When o is false, neither the slice flag nor the workflow update is touched.
    /// </summary>
    public static void MoveByOffset(EditableObject fLinked, Vector3 tM, bool o)
    {
        if (tM.X != 0 || tM.Y != 0)
        {
            if (o)
            {
                AppSettings.IsSliceEnabled = true;
            }
            fLinked.Translate(tM.X, tM.Y, 0);
            if (o)
            {
                AppSettings.IsSliceEnabled = false;
                AppSettings.RunWorkflowUpdate(false);
            }
        }
    }
    /// <summary>
    /// Only X and Y are snapped and Z is passed through unchanged. When point is given it replaces
    /// ViewRefresher.PixelGridStep as the number of pixels per grid step.
    /// </summary>
    public static Vector3 SnapToGrid(Vector3 a, int? point)
    {
        // Shifts the point from centre-based coordinates to corner-based ones by adding half the
        // build size. X and Y are rounded to the nearest multiple of the step there, then shifted
        // back. Example: SizeX 100, pitch 0.05, multiplier 1, x = -49.97 gives 0.03, then 0.6
        // steps, rounded to 1, which is 0.05, so the result is -49.95.
        Vector2 center = new Vector2(AppSettings.GetSelectedMachine().SizeX / 2f, AppSettings.GetSelectedMachine().SizeY / 2f);
        Vector2 ret = a.Xy() + center;
        Vector2 pixelsSize = AppSettings.GetSelectedMachine().GetPixelPitch();
        // One grid step covers multiplier pixels, each one pitch wide. Both steps must be nonzero
        // for a finite result.
        int multiplier = ViewRefresher.PixelGridStep;

        if (point.HasValue)
        {
            multiplier = point.Value;
        }
        float stepX = multiplier * pixelsSize.X;
        float stepY = multiplier * pixelsSize.Y;
        // AwayFromZero sends an exact half step upward for positive values: 0.025 / 0.05 = 0.5
        // becomes 1 step.
        var tx = (float)Math.Round(ret.X / stepX, MidpointRounding.AwayFromZero) * stepX
            - center.X;

        var ty = (float)Math.Round(ret.Y / stepY, MidpointRounding.AwayFromZero) * stepY
            - center.Y;

        return new Vector3(tx, ty, a.Z);
    }
    /// <summary>
    /// Returns the move that puts a onto the grid, with a Z of 0. This is the same per-point offset
    /// that FindNearestVertex compares.
    /// </summary>
    public static Vector3 GetSnapDelta(Vector3 a, int? point)
    {
        Vector3 ret = a;
        Vector3 outside = SnapToGrid(ret, point) - ret;
        return outside;
    }
    /// <summary>
    /// Looks only at the first mesh of the model, so a model with no meshes makes First throw. It
    /// uses strict less-than, so on equal distances the lower corner index wins.
    /// </summary>
    public static Vector3 FindClosestFaceVertex(RenderContext m, Vector3 pp, int face)
    {
        Vector3[] corners = m.GetMeshes().First().GetTriangleCorners(face);
        Vector3 closest = corners[0];
        if ((corners[1] - pp).Length() < (closest - pp).Length())
        {
            closest = corners[1];
        }
        if ((corners[2] - pp).Length() < (closest - pp).Length())
        {
            closest = corners[2];
        }
        return closest;
    }
}
/// <summary>
/// Draws a filled accent dot at the centre, a foreground arc outline around it, and a transparent
/// vertical line of width 3 from 0.6 to 1.0 on the vertical axis.
/// </summary>
sealed internal class AlignFacesIcon : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawDot(new SKPoint(0.5f, 0.5f), 0.9f, ThemeConfig.GetAccentFillColor(), false);
        DrawArc(ForegroundColor(), 0.05f, 0.05f, 0.9f, 0.9f, 110, 320, OutlineStrokeWidth);
        DrawLine(0.5f, 0.6f, 0.5f, 1.0f, SkiaSharp.SKColors.Transparent, 3);
    }
}

sealed internal partial class ExposureDialog : ChartViewBase
{
    /// <summary>
    /// Both fields are set only when the primary action fires: the dose from the exposure time
    /// input and the offset from the computed radiant exposure.
    /// </summary>
    public float ResultDose;
    public float ResultOffset;
    FCore.pelleria.PrintProfile myObject;
    INamedItem energyHeader = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.lvi(), null);
    IDisplaySettings energyGroup = AppHost.ControlToolkit.CreateSelectableItem(null);
    IFloatItem exposureTimeInput = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582538527), 100f, 1f, 2e+06f, 1f, ResourceStrings.GetString(1582377444));
    IFloatItem layerThicknessInput = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582552507), 100f, 1f, 2e+06f, 1f, ResourceStrings.GetString(1582377444));

    INamedItem doseHeader = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.mmy(), null);
    IDisplaySettings doseGroup = AppHost.ControlToolkit.CreateSelectableItem(null);
    IFloatItem criticalDoseInput = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582552563), 100f, 1f, 2e+06f, 1f, ResourceStrings.GetString(1582377375));
    IFloatItem penetrationDepthInput = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582552671), 100f, 1f, 2e+06f, 1f, ResourceStrings.GetString(1582377444));
    IFloatItem extraCuringInput = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582434997), 0f, -1000f, 1000f, 1f, ResourceStrings.GetString(1582507575));
    IDisplaySettings resultGroup = AppHost.ControlToolkit.CreateSelectableItem(null);
    IFloatItem layerExposureInput = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582552468), 100f, -200000f, 2e+06f, 1f, ResourceStrings.GetString(1582377362));
    IFloatItem radiantExposureInput = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582552769), 0f, -200000f, 200000f, 1f, ResourceStrings.GetString(1582507890));


    /// <summary>
    /// Zero profile values are replaced with 230, 80 and 10 before CopyPropertiesFrom runs. This
    /// edits the caller's profile object itself. Handlers are attached after the copy, and
    /// Calculate then runs once so the outputs match the starting values.
    /// </summary>
    public ExposureDialog(ItemEventArgs a, FCore.pelleria.PrintProfile d, float value) : base(a, ResourceStrings2.kru(), true, true, false)
    {
        myObject = d;
        Create();
        if (d.ExposureCriticalDose == 0)
        {
            d.ExposureCriticalDose = 230;
        }
        if (d.ExposurePenetrationDepth == 0)
        {
            d.ExposurePenetrationDepth = 80;
        }
        if (d.ExposureEnergyMachine == 0)
        {
            d.ExposureEnergyMachine = 10;
        }
        exposureTimeInput.Ratio(value);
        ChoiceItemFactory.CopyPropertiesFrom(d, (ISceneNode)Model);
        exposureTimeInput.AddScaleChangedHandler(new EventHandler((object sender, EventArgs e) => { Calculate(); }));
        layerThicknessInput.AddScaleChangedHandler(new EventHandler((object sender, EventArgs e) => { Calculate(); }));
        criticalDoseInput.AddScaleChangedHandler(new EventHandler(Calculate_EventAddedAsExtra));
        penetrationDepthInput.AddScaleChangedHandler(new EventHandler(Calculate_EventAddedAsExtra1));
        extraCuringInput.AddScaleChangedHandler(new EventHandler(Calculate_EventAddedAsExtra12));
        Calculate();
    }
    /// <summary>
    /// Converts the extra curing percentage into a factor of 1 + p/100, so 20 gives 1.2 and -50
    /// gives 0.5.
    /// </summary>
    private void Calculate()
    {
        double PlaneExposureTime_sec = exposureTimeInput.Ratio();
        double LayerThickness_m = layerThicknessInput.Ratio();
        double CriticalDose = criticalDoseInput.Ratio();
        double PenetrationDepth_m = penetrationDepthInput.Ratio();
        double curing_extra_time_perc = 1 + extraCuringInput.Ratio() / 100d;

        // With the defaults this is 230 * 0.0001 * 80 = 1.84. A zero result returns early and
        // leaves both outputs showing their previous values.
        double LayerExposureTime_sec = CriticalDose * 0.0001 * PenetrationDepth_m;
        if (LayerExposureTime_sec == 0)
        {
            return;
        }

        if (PenetrationDepth_m == 0)
        {
            return;
        }

        layerExposureInput.Ratio((float)LayerExposureTime_sec);

        // Example: a time of 8 and a depth of 80 give exp(0.1) ≈ 1.105. With a layer time of 1.84,
        // a thickness of 50 and a factor of 1, the result is 1000 * 1.105 * 0.0368 ≈ 40.67.
        var radiantExposure_mJ_cm2 = 1000.0 * Math.Exp(PlaneExposureTime_sec / PenetrationDepth_m) * (LayerExposureTime_sec / LayerThickness_m) * curing_extra_time_perc;

        // Anything above this bound, including infinity from a zero layer thickness, is replaced
        // with one tenth of it before the float cast.
        if (radiantExposure_mJ_cm2 > 7.922816251426434e+28)
        {
            radiantExposure_mJ_cm2 = 7.922816251426434e+27;
        }

        radiantExposureInput.Ratio((float)(radiantExposure_mJ_cm2));
    }
    /// <summary>
    /// Writes the dialog's model values back into the profile passed to the constructor.
    /// </summary>
    void SetPrintProfile()
    {
        ChoiceItemFactory.CopyPropertiesTo(myObject, (ISceneNode)Model);
    }

    protected override void OnSecondaryChanged(object sender, EventArgs d)
    {
    }

    /// <summary>
    /// The results are read before the profile is written back, and both come from the values
    /// currently shown in the inputs.
    /// </summary>
    protected override void OnPrimaryChanged(object sender, EventArgs d)
    {
        ResultDose = exposureTimeInput.Ratio();
        ResultOffset = radiantExposureInput.Ratio();
        SetPrintProfile();
    }

    /// <summary>
    /// Each of these three handlers only reruns Calculate, just like the lambdas attached to the
    /// first two inputs.
    /// </summary>
    void Calculate_EventAddedAsExtra(object A, EventArgs B)
    { Calculate(); }

    void Calculate_EventAddedAsExtra1(object A, EventArgs B)
    { Calculate(); }
    void Calculate_EventAddedAsExtra12(object A, EventArgs B)
    { Calculate(); }
}

/// <summary>
/// Stores only the file name, always set through SetFileName, even from the constructor. Subclasses
/// supply the stream reading and writing.
/// </summary>
internal abstract class FileFormat
{
    private string fileName;
    public abstract void ReadFrom(Stream stream);
    public abstract void WriteTo(Stream stream);
    public FileFormat(string fileName)
    {
        SetFileName(fileName);
    }
    public string GetFileName()
    {
        return fileName;
    }
    public void SetFileName(string fileName)
    {
        this.fileName = fileName;
    }
}

sealed internal class AntiAliasingPanel : ViewportBinder
{
    public ValueUpdater LineWidthSlider = new ValueUpdater(ResourceStrings.GetString(1582466959));
    public AntiAliasingPanel() : base(ResourceStrings.GetString(1582468893))
    {
        string title = ResourceStrings.GetString(1582468871);
        SetVertexShader(ResourceStrings.GetString(1582467115), new string[] { ResourceStrings.GetString(1582458588) });
        SetFragmentShader(title);
    }
    /// <summary>
    /// Shuts down ScaleCache before binding the matrix, then pushes the width to the slider value.
    /// Bind receives the local copy of the matrix by reference.
    /// </summary>
    public void SetLineWidth(Matrix4 matrix, float width)
    {
        ScaleCache.Shutdown();
        Bind(ref matrix);
        LineWidthSlider.UpdateValue(width);
    }
    /// <summary>
    /// The base refresh runs first, and ScaleCache is initialized again only when the anti-aliasing
    /// interface setting is nonzero.
    /// </summary>
    public override void RefreshAntiAliasing()
    {
        base.RefreshAntiAliasing();
        if (AppSettings.GetSettings().AntiAliasingInterface != 0)
        {
            ScaleCache.Initialize();
        }
    }
}

/// <summary>
/// Lists one toggle per command. On confirm, every checked command is added to the matching
/// toolbars in the settings object passed to the constructor.
/// </summary>
sealed internal class ToolbarCustomizer : ChartViewBase
{
    FCore.code.PelleRia settings;
    List<IProfileItem> commands;
    IDisplaySettings layoutGroup = AppHost.ControlToolkit.CreateSelectableItem(null);
    IColorItem header = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.mbr());
    IImageItem toggleAllButton = AppHost.ControlToolkit.CreateImageButton(null, ResourceStrings2.mpu(), null);
    List<IImageToggle> toggles = new List<IImageToggle>();

    public ToolbarCustomizer(ItemEventArgs a, List<IProfileItem> d, FCore.code.PelleRia ViewS) : base(a, ResourceStrings2.mbq(), true, true, false)
    {
        commands = d;
        BuildLayout();
        a.SetHeaderText(a.GetHeaderText() + ResourceStrings.GetString(1582503029) + AppSettings.currentVersion.ToString() + ResourceStrings.GetString(1582499342));
        settings = ViewS;
        // Inverts each toggle separately rather than setting them all to one state, so a mixed
        // selection stays mixed but flipped.
        toggleAllButton.AddClickedHandler(new EventHandler((object sender, EventArgs e) =>
        {
            foreach (IImageToggle toggle in toggles)
            {
                toggle.IsChecked(!toggle.IsChecked());
            }
        }));
    }
    void BuildLayout()
    {
        BuildChart(true);
        layoutGroup.SetPalette(new float[] { 30, 70 });
        layoutGroup.SetOptions(new object[] { header });
        layoutGroup.SetOptions(new object[] { toggleAllButton, ResourceStrings.GetString(1582503020) });
        IImageToggle m;

        SKBitmap u;
        foreach (IProfileItem a in commands)
        {
            // Each toggle stores the command id as its data and the description text as its tag,
            // and every toggle goes into the list that OnPrimaryChanged walks.
            m = AppHost.ControlToolkit.CreateTextItem(a.GetCommandId(), a.Code(), false);
            m.Data(a.GetCommandId());
            u = a.GetPreviewImage(null);
            if (u != null)
            {
                m.SetImage(u);
            }
            m.Tag(a.GetDescriptionText());
            toggles.Add(m);
            layoutGroup.SetOptions(new object[] { m });
        }
        ((ISceneNode)Model).AddChildren(new IPropertyBag[] { layoutGroup, layout });
    }
    protected override void OnSecondaryChanged(object d, EventArgs a)
    {
    }
    protected override void OnPrimaryChanged(object d, EventArgs a)
    {
        // For each checked toggle, finds the command whose id equals the toggle's group key as a
        // string. For every command group holding that command, it adds the id to each settings
        // toolbar whose NameKey equals the group's toolbar name. AddIfAbsent keeps ids from
        // repeating, and unchecked toggles never remove ids.
        List<IImageToggle>.Enumerator i = toggles.GetEnumerator();
        try
        {
            while (i.MoveNext())
            {
                ToolbarCustomizer.CommandMatcher m = new ToolbarCustomizer.CommandMatcher();
                m.panel = i.Current;
                if (m.panel.IsChecked() == false)
                {
                    continue;
                }
                IProfileItem command = commands.FirstOrDefault(m.MatchesName);
                foreach (ToolbarSettings group in CommandRegistry.CommandGroups)
                {
                    if (group.GetItems().Contains(command))
                    {
                        foreach (FCore.pelleria.FToolbar toolbar in settings.ToolBars)
                        {
                            if (toolbar.NameKey == group.GetToolbarName())
                            {
                                GeometryExtensions.AddIfAbsent<string>(toolbar.CommandsIds, command.GetCommandId());
                            }
                        }
                    }
                }
            }
        }
        finally
        {
            i.Dispose();
        }
    }
    public void RefreshCommands()
    {
        Model.Refresh();
    }

    /// <summary>
    /// Carries the current toggle into the FirstOrDefault predicate, and a new instance is created
    /// for each toggle.
    /// </summary>
    private sealed class CommandMatcher
    {
        public IImageToggle panel;
        internal bool MatchesName(IProfileItem a)
        {
            return a.GetCommandId().Equals(panel.GetGroupKey().ToString());
        }
    }
}

/// <summary>
/// Background job that prepares the first mesh of each model, but only when that mesh is a
/// FaceMesh. Models with no mesh, or another mesh type, are skipped without a report.
/// </summary>
sealed internal class CheckRequest : BackgroundTask, IComputeJob, IDisposable
{
    List<RenderContext> models;
    public CheckRequest(LogCallback log, NotifyHandler notify, List<RenderContext> models) : base(notify, log)
    {
        this.models = models;
    }
    protected override void DoWork()
    {
        foreach (RenderContext model in models)
        {
            Mesh mesh = model.GetMeshes().FirstOrDefault();
            if (mesh == null)
            {
                continue;
            }
            if (mesh is FaceMesh faceMesh)
            {
                // Progress restarts at 0 for each model and is reported as 0, 10, 20, 30, 40 and
                // 80 out of 100 around the mesh steps. The component count (Item2) from labelling
                // becomes the mesh's active index.
                GetContext().Invoke(ResourceStrings.GetString(1582530033), 0, 100, model.Name);
                GetContext().Invoke(ResourceStrings.GetString(1582529951), 10, 100, model.Name);
                faceMesh.AssignNeighbors(0, 0, false);
                GetContext().Invoke(ResourceStrings.GetString(1582529925), 20, 100, model.Name);
                faceMesh.BuildEdgeLoopsByVertex();
                GetContext().Invoke(ResourceStrings.GetString(1582529971), 30, 100, model.Name);
                faceMesh.FlagSharpEdges();
                GetContext().Invoke(ResourceStrings.GetString(1582530136), 40, 100, model.Name);
                faceMesh.FindNearbyPairs();
                GetContext().Invoke(ResourceStrings.GetString(1582529951), 80, 100, model.Name);
                Tuple<int[], int> components = faceMesh.LabelComponents(null);
                faceMesh.ActiveIndex = components.Item2;
            }
        }
        // After all models, this reports 100, clears the running flag and passes the failed flag
        // to the callback.
        GetContext().Invoke(ResourceStrings.GetString(1582530115), 100, 100, string.Empty);
        runningFlag = false;
        callback.Invoke(failedFlag, null);
    }
}
