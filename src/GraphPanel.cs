/*
 * Builds a grid of square pillars joined by triangular braces and lets six labelled sliders for
 * height, diameter, columns, rows, brace thickness and angle set its shape. Any slider change or a
 * model-unload message calls RefreshView, which rebuilds the mesh without the recursive cell
 * braces and shows it in the scene view's preview layers. Saving rebuilds it with those braces,
 * wraps it in a new object on the Generated layer and runs it as one undo step. If the user
 * agrees, that step also holds a StlListCommand for each Generated object already in the scene.
 * The slider values are read on every build, so no geometry is kept between builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class GraphPanel : PersistentControl
{
    /// <summary>
    /// Holds frameSettings as its content and is switched on and off together with the panel's
    /// secondary state.
    /// </summary>
    private LabelControl groupControl;
    private IFrameSettings frameSettings;

    private INamedColorItem
        heightLabel,
        diameterLabel,
        columnsLabel,
        rowsLabel,
        braceLabel,
        angleLabel;

    /// <summary>
    /// BuildMesh reads these through GetWidth on every build; the constructor and the unload
    /// handler also write some of them through SetWidth.
    /// </summary>
    private IFloatSettings
        heightInput,
        diameterInput,
        columnsInput,
        rowsInput,
        braceInput,
        angleInput;

    public GraphPanel(IToolItem host) : base(host, AppHost.lqd)
    {
        // The slider fields stay null until BuildLayout assigns them, so UI setup has to come
        // before any SetWidth call below.
        InitializeUI();

        BoundingBox2 bounds = SceneState.GetMachine().GetBuildBounds();

        // Height starts at half the build height. For example, a build Z size of 120 gives 60.
        heightInput.SetWidth(bounds.GetSize().Z / 2);

        // Gives one column per height-sized span of the build width, plus 2. For example, X 192
        // with height 60 gives (int)3.2 + 2 = 5 columns.
        columnsInput.SetWidth(
            (int)(bounds.GetSize().X / heightInput.GetWidth()) + 2);

        rowsInput.SetWidth(
            (int)(bounds.GetSize().Y / heightInput.GetWidth()) + 2);

        // Starts the angle 5 above the scene's critical angle.
        angleInput.SetWidth(SceneState.GetCriticalAngle() + 5);

        // On unload, height comes from the machine's SizeZ instead of the build bounds, and
        // columns and rows keep their current values.
        MessageBus.GetInstance().Subscribe<ModelUnloadedMessage>(
            message =>
            {
                 heightInput.SetWidth(SceneState.GetMachine().SizeZ / 2);

                angleInput.SetWidth(SceneState.GetCriticalAngle() + 5);

                RefreshView();
            },
            GetInstanceId());

        // Shows a first preview without waiting for a slider change.
        RefreshView();
    }

    protected override void BuildLayout()
    {
        BuildFullLayout();

        // Diameter and brace thickness are the only two sliders that the constructor does not pass
        // to SetWidth.
        groupControl = AppStartup.notifier.CreateGroup(
            LocalizedStrings.qzw(),
                                  null);

        frameSettings = AppStartup.notifier.CreateRuleSet(
          null);

        heightLabel = AppStartup.notifier.CreateLabel(
            LocalizedStrings.ResourceText087());

        heightInput = AppStartup.notifier.CreateSlider(
            EncodedStringTable.LookupString(-2032652151),
            50,
            10,
            200,
            1,
            EncodedStringTable.LookupString(-2032500861),
            string.Empty);

        diameterLabel = AppStartup.notifier.CreateLabel(
            LocalizedStrings.riq());

        diameterInput = AppStartup.notifier.CreateSlider(
            EncodedStringTable.LookupString(-2032611799),
            4,
            1,
            200,
            1,
            EncodedStringTable.LookupString(-2032500861),
            string.Empty);

        columnsLabel = AppStartup.notifier.CreateLabel(
            LocalizedStrings.ResourceText028());

        columnsInput = AppStartup.notifier.CreateSlider(
            EncodedStringTable.LookupString(-2032611782),
            2,
            1,
            100,
            1,
            EncodedStringTable.LookupString(-2032513267),
            string.Empty);

        rowsLabel = AppStartup.notifier.CreateLabel(
            LocalizedStrings.ResourceText029());

        rowsInput = AppStartup.notifier.CreateSlider(
            EncodedStringTable.LookupString(-2032611826),
            2,
            1,
            100,
            1,
            EncodedStringTable.LookupString(-2032513267),
            string.Empty);

        braceLabel = AppStartup.notifier.CreateLabel(
            LocalizedStrings.LocalizedText127());

        braceInput = AppStartup.notifier.CreateSlider(
            EncodedStringTable.LookupString(-2032611838),
            0.5F,
            0.1F,
            1000,
            1,
            EncodedStringTable.LookupString(-2032500861),
            string.Empty);

        angleLabel = AppStartup.notifier.CreateLabel(
            LocalizedStrings.ResourceText006());

        angleInput = AppStartup.notifier.CreateSlider(
            EncodedStringTable.LookupString(-2032485233),
            30,
            0.1F,
            180,
            1,
            EncodedStringTable.LookupString(-2032505715),
            string.Empty);

        frameSettings.SetValues(
            new float[] { 70, 30 });

        // Each call hands one label together with its slider to the rule set, and the six calls
        // follow the order of the fields.
        frameSettings.ApplyValues(
            new object[] { heightLabel, heightInput });

        frameSettings.ApplyValues(
            new object[] { diameterLabel, diameterInput });

        frameSettings.ApplyValues(
            new object[] { columnsLabel, columnsInput });

        frameSettings.ApplyValues(
            new object[] { rowsLabel, rowsInput });

        frameSettings.ApplyValues(
            new object[] { braceLabel, braceInput });

        frameSettings.ApplyValues(
            new object[] { angleLabel, angleInput });

        groupControl.SetGroupContent(frameSettings);

        // Registers the group together with the inherited tableLayout with the owner.
        Owner.AddItems(new IPersistable[] { groupControl, tableLayout });
    }

    protected override void OnInitializeLayout()
    {
        // All six sliders share one handler, so changing any of them rebuilds the whole preview.
        heightInput.AddChanged(OnValueChanged);

        columnsInput.AddChanged(OnValueChanged);

        rowsInput.AddChanged(OnValueChanged);

        braceInput.AddChanged(OnValueChanged);

        angleInput.AddChanged(OnValueChanged);

        diameterInput.AddChanged(OnValueChanged);
    }

    private void OnValueChanged(object sender, EventArgs e) => RefreshView();

    protected override void OnSaveRequested(
        object sender,
        EventArgs e)
    {
        // The wait cursor stays up until SetModeOne at the end of the method, after the undo step
        // has run.
        SelectionHelper.SetModeThree();

        string prefix = EncodedStringTable.LookupString(-2032611730);

        float height = heightInput.GetWidth();

        // The object name is the looked-up prefix, then the height formatted with a looked-up
        // format string, then a looked-up suffix.
        FCore.objects.ObjectGroup stl = new FCore.objects.ObjectGroup(
            prefix +
            height.ToString(EncodedStringTable.LookupString(-2032503058)) +
            EncodedStringTable.LookupString(-2032500861));

        // Passing true adds the recursive AddBraces geometry in every cell, which the preview
        // leaves out.
        MeshModel mesh = BuildMesh(true);

        // Clearing first leaves the new object with exactly one mesh, the one just built.
        stl.GetAllMeshes().Clear();

        stl.GetAllMeshes().Add(mesh);

        // The original size is taken from the combined mesh bounds, so it covers the pillars and
        // all the braces.
        stl.SetOriginalSize(mesh.GetBounds().GetSize());

        stl.ComputeVolume();
        stl.ComputeSurfaceArea();
        // Putting the object on the Generated layer is what the query below, and later saves, use
        // to find it.
        stl.SetAlignment(DisplayLayer.Generated);
        stl.RebuildTriangulationAsync();

        CompositeGroup group = new CompositeGroup();

        // The registrar goes in first, so the new object comes before any StlListCommand in the
        // same group.
        group.AddChild(new ModelRegistrar(stl));

        // Because && stops early, the user is only asked when at least one Generated object
        // already exists.
        if (
            SceneState.stlObjects
                .Where(item => item.GetAlignment() == DisplayLayer.Generated)
                .Count() > 0
            &&
            AppStartup.GetErrorLogger().AskYesNo(
                LocalizedStrings.LocalizedText2032495900(),
                LocalizedStrings.LocalizedText2032478363()))
        {
            foreach (FCore.objects.ObjectGroup existing in
                SceneState.stlObjects.Where(
                    item => item.GetAlignment() == DisplayLayer.Generated))
            {
                group.AddChild(new StlListCommand(existing));
            }
        }

        // Running the group as a single step keeps the new object and any StlListCommand entries
        // together in one undo entry.
        SceneState.undoHistory.RunStep(group, false);

        SelectionHelper.SetModeOne();
    }

    private void OnChanged(ChangedMessage2 message) => RefreshView();

    protected override void RefreshView()
    {
        // isCollapsed stays true while the old preview is cleared and the new mesh is built and
        // added, and it is reset before OptionFlags is published.
        isCollapsed = true;

        ClearPreviewMessages();

        AppStartup.GetMainWindow().SceneView.ClearPreviewLayers(true);

        // Passing false leaves out the AddBraces geometry, so the preview shows only the pillars
        // and their top braces.
        MeshModel mesh = BuildMesh(false);

        AppStartup.GetMainWindow().SceneView.AddBannerMesh(
            mesh,
            null,
            null,
            0.5F);

        isCollapsed = false;

        MessageBus.GetInstance().Publish(new OptionFlags());
    }

    public override void Dispose()
    {
        base.Dispose();

        // Disposing clears the same preview entity and layers that RefreshView fills, then
        // publishes OptionFlags as RefreshView does.
        ClearPreviewMessages();

        AppStartup.GetMainWindow().SceneView.ClearPreviewLayers(true);

        MessageBus.GetInstance().Publish(new OptionFlags());
    }

    private void ClearPreviewMessages() {
        // Passes SceneEntity.Preview, the same entity that BuildMesh posts its out-of-bounds
        // warning under.
        AppStartup.GetApplicationTimer().AddEntity(SceneEntity.Preview);
    }

    protected override void SetSecondaryEnabled(bool active)
    {
        base.SetSecondaryEnabled(active);

        // Keeps the slider group's active state in step with the base control's secondary state.
        groupControl.SetActive(active);
    }

    private MeshModel BuildMesh(bool withBraces)
    {
        var parts = new List<MeshModel>();

        float
            diameter = diameterInput.GetWidth(),
            angle = angleInput.GetWidth(),
            height = heightInput.GetWidth();

        // The margin is 1% of the machine width on each side. For example, SizeX 200 gives a
        // margin of 2.
        float
            margin = SceneState.GetMachine().SizeX / 100F,
            usableX = SceneState.GetMachine().SizeX -
                    SceneState.GetMachine().DeadzoneXmin -
                    SceneState.GetMachine().DeadzoneXmax,
            usableY = SceneState.GetMachine().SizeY -
                     SceneState.GetMachine().DeadzoneYmin -
                     SceneState.GetMachine().DeadzoneYmax;

        // Dead zones only shrink the usable area when SectionDeadZone is set; otherwise the full
        // machine size is used.
        if (!SceneState.GetMachine().SectionDeadZone)
        {
            usableX = SceneState.GetMachine().SizeX;
            usableY = SceneState.GetMachine().SizeY;
        }

        int
            columns = (int)columnsInput.GetWidth(),
            rows = (int)rowsInput.GetWidth();

        // The smallest cell AddBraces will still split is four times the brace thickness slider,
        // so 0.5 gives 2.
        float
            minBraceThickness = braceInput.GetWidth(),
            minCellSize = minBraceThickness * 4f;

        float
            cellX,
            cellY;

        // The two margins and one pillar diameter are taken off before dividing the span into
        // cells. For example, usable width 200, margin 2, diameter 4 and 5 columns give (200 − 8)
        // / 5 = 38.4.
        cellX = (usableX - (2f * margin + diameter)) / columns;
        cellY = (usableY - (2f * margin + diameter)) / rows;

        // The constant turns degrees into radians, and rise is tan(angle) times the larger cell
        // side. For example, 45° and cells of 38.4 by 30 give a rise of 38.4.
        float rise = (float)System.Math.Max(
            (double)System.Math.Tan(angle * 0.017453292519943295) * cellX,
            System.Math.Tan(angle * 0.017453292519943295) * cellY);

        // The start point is measured from the machine centre, -SizeX/2, moved in by DeadzoneXmin,
        // the margin and half a diameter, so the first pillar's edge sits on the margin.
        float
            x = -(SceneState.GetMachine().SizeX / 2f) +
                             SceneState.GetMachine().DeadzoneXmin +
                             margin +
                             diameter / 2f,
            y = -(SceneState.GetMachine().SizeY / 2f) +
                              SceneState.GetMachine().DeadzoneYmin +
                              margin +
                              diameter / 2f;

        // Both loops include the end value, so there are (columns + 1) × (rows + 1) grid points.
        // For example, 2 by 2 cells give 9 points.
        for (
            int column = 0;
            column <= columns;
            column++)
        {
            for (
                int row = 0;
                row <= rows;
                row++)
            {
                bool
                    evenColumn = ((column & 1) == 0),
                    evenRow = ((row & 1) == 0);

                // A pillar is placed only where the column and row parity match, such as at (0,0),
                // (1,1) and (2,0). In the 2 by 2 example that is 5 of the 9 points.
                if ((evenColumn && evenRow) ||
                    (!evenColumn && !evenRow))
                {
                    // Each pillar runs from z 0 up to the height and has a square section one
                    // diameter wide.
                    BoxShape pillar = new BoxShape(
                        SceneState.GetSettings().NodeLineColor,
                        new Vector33(
                            x,
                            y,
                            0),
                        new Vector33(
                            x,
                            y,
                            height),
                        diameter,
                        diameter,
                        false,
                        false);

                    parts.Add(pillar);

                    // Each top brace is a triangle that drops from the pillar top down to height −
                    // rise and reaches one cell plus half a diameter toward the next grid point.
                    // That point never holds a pillar, because its parity differs. Braces that
                    // would point outside the grid are skipped.
                    if (column < columns)
                    {
                        ThickTriangle brace = new ThickTriangle(
                            SceneState.GetSettings().NodeLineColor,
                            new Vector33(
                                x,
                                y,
                                height - rise),
                            new Vector33(
                                x + cellX + diameter / 2f,
                                y,
                                height),
                            new Vector33(
                                x,
                                y,
                                height),
                            diameter / 2f,
                            false,
                            false);

                        parts.Add(brace);
                    }

                    if (column > 0)
                    {
                        ThickTriangle brace = new ThickTriangle(
                            SceneState.GetSettings().NodeLineColor,
                            new Vector33(
                                x,
                                y,
                                height - rise),
                            new Vector33(
                                x - cellX - diameter / 2f,
                                y,
                                height),
                            new Vector33(
                                x,
                                y,
                                height),
                            diameter / 2f,
                            false,
                            false);

                        parts.Add(brace);
                    }

                    if (row < rows)
                    {
                        ThickTriangle brace = new ThickTriangle(
                            SceneState.GetSettings().NodeLineColor,
                            new Vector33(
                                x,
                                y,
                                height - rise),
                            new Vector33(
                                x,
                                y + cellY + diameter / 2f,
                                height),
                            new Vector33(
                                x,
                                y,
                                height),
                            diameter / 2f,
                            false,
                            false);

                        parts.Add(brace);
                    }

                    if (row > 0)
                    {
                        ThickTriangle brace = new ThickTriangle(
                            SceneState.GetSettings().NodeLineColor,
                            new Vector33(
                                x,
                                y,
                                height - rise),
                            new Vector33(
                                x,
                                y - cellY - diameter / 2f,
                                height),
                            new Vector33(
                                x,
                                y,
                                height),
                            diameter / 2f,
                            false,
                            false);

                        parts.Add(brace);
                    }
                }

                // The cell braces are added for every cell, whether or not its corner has a
                // pillar, and only when building for save.
                if ((column < columns && row < rows) &&
                    withBraces)
                {
                    // The cell braces get a thickness of diameter / 6 and a drop of rise / 2.05,
                    // so they hang a little less than half as far as the pillar braces.
                    AddBraces(
                        parts,
                        x,
                        y,
                        cellX,
                        cellY,
                        diameter / 6f,
                        height,
                        rise / 2.05F,
                        minCellSize,
                        minBraceThickness);
                }

                y += cellY;
            }

            // Resets y to the same start value used above before the next column begins.
            y = -(SceneState.GetMachine().SizeY / 2f) +
                              SceneState.GetMachine().DeadzoneYmin +
                              margin +
                              diameter / 2f;

            x += cellX;
        }

        MeshModel mesh = MeshModel.Combine(
            parts,
            SceneState.GetSettings().NodeLineColor);

        BoundingBox2 bounds = SceneState.GetMachine().GetBuildBounds();

        // The 0.001 growth lets vertices that sit exactly on the build edge count as inside.
        bounds.Grow(0.001F);

        foreach (Vector33 vertex in mesh.GetVertices())
        {
            if (!bounds.ContainsPoint(vertex))
            {
                // Only the first vertex outside the bounds posts the warning, and then the loop
                // stops, so a build posts at most one.
                AppStartup.GetApplicationTimer().AddNamedEntity(
                    LocalizedStrings.ResourceText008(),
                    MessageButtons.Warning,
                    SceneEntity.Preview);

                break;
            }
        }

        mesh.HideCreases = true;

        return mesh;
    }

    private void AddBraces(
        List<MeshModel> parts,
        float x,
        float y,
        float width,
        float depth,
        float thickness,
        float top,
        float drop,
        float minSize,
        float minThickness)
    {
        // Each brace reaches width/12 past the cell centre, so opposite braces overlap by width/6
        // in the middle.
        float
            overlap = width / 12f;

        // Thickness halves at each level below, and this clamp keeps it from going under the brace
        // thickness slider value.
        thickness = (float)System.Math.Max(
            minThickness,
            thickness);

        // The first two triangles lie on the line x + width/2 and run from the y and y + depth
        // edges toward the middle.
        ThickTriangle first = new ThickTriangle(
            SceneState.GetSettings().NodeLineColor,
            new Vector33(
                x + width / 2f,
                y,
                top - drop),
            new Vector33(
                x + width / 2f,
                y + depth / 2f + overlap,
                top),
            new Vector33(
                x + width / 2f,
                y,
                top),
            thickness,
            false,
            false);

        parts.Add(first);

        ThickTriangle second = new ThickTriangle(
            SceneState.GetSettings().NodeLineColor,
            new Vector33(
                x + width / 2f,
                y + depth,
                top - drop),
            new Vector33(
                x + width / 2f,
                y + depth / 2f - overlap,
                top),
            new Vector33(
                x + width / 2f,
                y + depth,
                top),
            thickness,
            false,
            false);

        parts.Add(second);

        // The last two lie on the line y + depth/2 and run from the x and x + width edges toward
        // the middle.
        ThickTriangle third = new ThickTriangle(
            SceneState.GetSettings().NodeLineColor,
            new Vector33(
                x,
                y + depth / 2f,
                top - drop),
            new Vector33(
                x + width / 2f + overlap,
                y + depth / 2f,
                top),
            new Vector33(
                x,
                y + depth / 2f,
                top),
            thickness,
            false,
            false);

        parts.Add(third);

        ThickTriangle fourth = new ThickTriangle(
            SceneState.GetSettings().NodeLineColor,
            new Vector33(
                x + width,
                y + depth / 2f,
                top - drop),
            new Vector33(
                x + width / 2f - overlap,
                y + depth / 2f,
                top),
            new Vector33(
                x + width,
                y + depth / 2f,
                top),
            thickness,
            false,
            false);

        parts.Add(fourth);

        float
            halfWidth = width / 2f,
            halfDepth = depth / 2f;

        // Splitting goes on while either half is larger than minSize, into four quadrants with
        // half the drop. For example, a 38.4 cell with minSize 2 splits down through 19.2, 9.6,
        // 4.8 and 2.4. That is 341 calls, or 1364 triangles in one cell.
        if (halfDepth > minSize || halfWidth > minSize)
        {
            AddBraces(
                parts,
                x,
                y,
                halfWidth,
                halfDepth,
                thickness / 2f,
                top,
                drop / 2f,
                minSize,
                minThickness);

            AddBraces(
                parts,
                x + halfWidth,
                y,
                halfWidth,
                halfDepth,
                thickness / 2f,
                top,
                drop / 2f,
                minSize,
                minThickness);

            AddBraces(
                parts,
                x + halfWidth,
                y + halfDepth,
                halfWidth,
                halfDepth,
                thickness / 2f,
                top,
                drop / 2f,
                minSize,
                minThickness);

            AddBraces(
                parts,
                x,
                y + halfDepth,
                halfWidth,
                halfDepth,
                thickness / 2f,
                top,
                drop / 2f,
                minSize,
                minThickness);
        }
    }
}
