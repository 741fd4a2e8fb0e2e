/*
 * Builds editor commands and panels, among them a panel that lists project items as checkboxes and
 * adds the checked ones to matching toolbars. Commands open import, zoom and nesting dialogs, run
 * nesting or delete parts of supports, and small icon painters draw toolbar images. Each command
 * does its work in OnChanged after calling the base handler, reading and writing the shared
 * SceneState and AppHost objects. Nesting can start from the panel through the four-argument Run
 * or from text arguments, and both paths end in StartNesting, which installs a layout as the
 * active workspace. Support deletion gathers selected pieces into one composite undo step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.code;
using FCore.fservices;
using FCore.pelleria;
using FCore.pelleria.public_objects;
using FCore.objects;
using SkiaSharp;

internal sealed class PartListPanel : PanelBase
{
    private PelleRia settings;
    private List<IProjectItem> items;
    private IFrameSettings grid = AppStartup.Controls.CreateGrid(null);
    private INamedColorItem headerLabel = AppStartup.Controls.CreateLabel(LocalizedStrings.LocalizedText208());
    private Button2 toggleButton = AppStartup.Controls.CreateButton(null, LocalizedStrings.LocalizedText2662(), null);
    /// <summary>
    /// One checkbox per item, in item order. Each tag holds the item's name, which ApplyToolbars
    /// uses to find the item again.
    /// </summary>
    private List<CheckBoxInput> checkBoxes = new List<CheckBoxInput>();

    public PartListPanel(IPrintMachine window, List<IProjectItem> items, PelleRia settings)
        : base(window, LocalizedStrings.LocalizedText207(), true, true, false)
    {
        this.items = items;
        BuildLayout();
        // The window title gets the installed version appended between two looked-up strings.
        window.SetName(window.GetName() + EncodedStringTable.LookupString(-2032513250) + SceneState.installedVersion.ToString() + EncodedStringTable.LookupString(-2032509569));
        // BuildLayout does not read settings, so storing it after the layout is built is enough.
        // ApplyToolbars needs it.
        this.settings = settings;
        toggleButton.AddClickHandler(new EventHandler(OnToggleClicked));
    }

    private void BuildLayout()
    {
        BuildButtons(true);
        // Two columns sized 30 and 70. Each ApplyValues call adds one row: first the header, then
        // the toggle button with a looked-up text, then one checkbox per item.
        grid.SetValues(new float[] { 30f, 70f });
        grid.ApplyValues(new object[] { headerLabel });
        grid.ApplyValues(new object[] { toggleButton, EncodedStringTable.LookupString(-2032513257) });
        foreach (IProjectItem item in items)
        {
            CheckBoxInput checkBox = AppStartup.Controls.CreateCheckBox(item.GetName(), item.GetTag(), false, string.Empty);
            checkBox.SetTag(item.GetName());
            SKBitmap icon = item.GetIcon(null);
            if (icon != null)
            {
                checkBox.SetImage(icon);
            }
            checkBox.SetTooltip(item.GetDescription());
            checkBoxes.Add(checkBox);
            grid.ApplyValues(new object[] { checkBox });
        }
        ((IToolItem)ContentView).AddItems(new IPersistable[] { grid, PreviewControl });
    }

    protected override void OnShown(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// For every checked item, each command group containing it adds the item's name to every
    /// toolbar whose NameKey equals the group's key. AddUnique keeps a name from appearing twice
    /// when the item sits in several groups or the panel is applied again.
    /// </summary>
    protected override void ApplyToolbars(object sender, EventArgs e)
    {
        foreach (CheckBoxInput checkBox in checkBoxes)
        {
            if (!checkBox.IsChecked())
            {
                continue;
            }
            // The item is matched back by name, so items sharing a name resolve to the first one
            // in the list.
            IProjectItem item = items.FirstOrDefault(x => x.GetName().Equals(checkBox.GetTag().ToString()));
            foreach (CommandGroup group in AppHost.CommandGroups)
            {
                if (group.GetItems().Contains(item))
                {
                    foreach (FToolbar toolbar in settings.ToolBars)
                    {
                        if (toolbar.NameKey == group.GetNameKey())
                        {
                            ListUtil.AddUnique(toolbar.CommandsIds, item.GetName());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Flips each box on its own rather than setting all to one state, so with three of five
    /// checked, the other two end up checked.
    /// </summary>
    private void OnToggleClicked(object sender, EventArgs e)
    {
        foreach (CheckBoxInput checkBox in checkBoxes)
        {
            checkBox.SetChecked(!checkBox.IsChecked());
        }
    }

    public void Present()
    {
        ContentView.Refresh();
    }
}

internal sealed class MarkerIconDrawing : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawLine(0.2f, 0.4f, 0.2f, 1f, ColorPalette.GetLineColor(), 2f);
        DrawLine(0.4f, 0.4f, 0.4f, 1f, ColorPalette.GetLineColor(), 2f);
        DrawDot(new SKPoint(0.5f, 0.4f), 0.6f, ColorPalette.GetStrokePaint(), false);
        DrawArc(SKColors.Red, 0.2f, 0.2f, 0.6f, 0.6f, 0f, 90f, false, 1f);
    }
}

[ToolbarHint("Import", CommandCategory.File, "Import a file with advanced options such as error detection and direct repair of files.", 0)]
internal sealed class ImportCommand : ElementBase2
{
    public ImportCommand() : base(EncodedStringTable.LookupString(-2032531928))
    {
        SetCategory(EncodedStringTable.LookupString(-2032488517));
        SetDescription(EncodedStringTable.LookupString(-2032488548));
        SetElementType(typeof(PolygonDrawer));
        SetCompressed(true);
        SetHelpText(LocalizedStrings.LocalizedText291());
    }

    public override string GetTag()
    {
        return LocalizedStrings.ResourceText147() + BuildBrandTag();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.ResourceText148() + BuildBrandTagFormatted();
    }

    /// <summary>
    /// Opens the import dialog once the base handler has run, passing the two true flags and null
    /// straight to the importer.
    /// </summary>
    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        AppHost.Importer.ShowImport(true, true, null);
    }
}

[ToolbarHint(CommandCategory.View, "Switch the view to perspective view.", 0)]
internal sealed class PerspectiveViewCommand2 : SupportOptionsBase
{
    public PerspectiveViewCommand2() : base(EncodedStringTable.LookupString(-2032532330))
    {
        SetCategory(EncodedStringTable.LookupString(-2032454002));
        SetDescription(EncodedStringTable.LookupString(-2032454002));
        SetElementType(typeof(AxisGuide));
        SetModified(true);
    }

    public override string GetTag()
    {
        return LocalizedStrings.ResourceText2052();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.ResourceText2052();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        using (ZoomSettingsView view = new ZoomSettingsView(AppStartup.DialogService.CreateDialog(EncodedStringTable.LookupString(-2032648710), true)))
        {
            view.ShowDialog();
        }
    }

    /// <summary>
    /// Places the camera so the whole machine volume fits a 36 degree field of view (0.62831855
    /// rad, pi/5), aimed at the middle of the machine height from the front and above.
    /// </summary>
    public void FitPerspectiveCamera(float zoom)
    {
        if (SceneState.GetMachine() == null)
        {
            return;
        }
        Vector33 target = new Vector33(0f, 0f, SceneState.GetMachine().SizeZ / 2f);
        float margin = 1.025f;
        float width = SceneState.GetMachine().SizeX;
        float depth = SceneState.GetMachine().SizeY;
        float height = SceneState.GetMachine().SizeZ;
        float fieldOfView = 0.62831855f;
        Vector33 direction = new Vector33(0f, SceneState.GetMachine().SizeZ, -SceneState.GetMachine().SizeY).Normalized();
        // When the machine is deeper than wide, SizeY is taken as the width and the camera moves
        // to the -X side, so the longer of X and Y is always the width.
        if (SceneState.GetMachine().SizeY > SceneState.GetMachine().SizeX)
        {
            width = SceneState.GetMachine().SizeY;
            depth = SceneState.GetMachine().SizeX;
            direction = new Vector33(SceneState.GetMachine().SizeZ, 0f, -SceneState.GetMachine().SizeX).Normalized();
        }
        // Distance is the larger of what fits the width and what fits the height-depth diagonal.
        // Example: SizeX 200, SizeY 100 and SizeZ 150 give a diagonal of 180.3 and distances of
        // 277.4 and 307.8 (tan 18 degrees is 0.3249). With zoom 100 the eye sits 315.5 back
        // (margin 1.025) along (0, 0.832, -0.555), at (0, -262.5, 250).
        float diagonal = MathUtil.Sqrt(height * height + depth * depth);
        float diagonalDistance = 0.5f * diagonal / (float)Math.Tan(fieldOfView / 2d);
        float distance = Math.Max(0.5f * width / (float)Math.Tan(fieldOfView / 2d), diagonalDistance);
        // zoom is a percentage: 200 halves the distance and 50 doubles it.
        float zoomFactor = 100f / zoom;
        Vector33 eye = target - direction * distance * margin * zoomFactor;
        // Only above 101 percent with a selection does the target move to the mean of the selected
        // objects' secondary bounds centres. The eye is already placed, so it keeps its
        // machine-based position and only turns toward the selection.
        if (SceneState.CountSelectedObjects() > 0 && zoom > 101f)
        {
            Vector33 sum = Vector33.Zero;
            foreach (ObjectGroup selected in SceneState.GetSelectedObjects())
            {
                sum += selected.GetSecondaryBounds().GetCenter();
            }
            target = new Vector33(sum.X / SceneState.CountSelectedObjects(), sum.Y / SceneState.CountSelectedObjects(), sum.Z / SceneState.CountSelectedObjects());
        }
        AppHost.ViewCamera.LookAt(eye, target);
    }
}

[ToolbarHint(CommandCategory.Move, "There are 2 nesting algoritms included in the program. The first is a regular rectangular algoritm that is fast. It uses the bounding box of each object to place objects. The second is a more advanced irregular shape algoritm. This algoritm determines how irregular shaped parts are best positioned together to minimize the total area. You can give in how many rotations per part should be tried. More rotations means equally more computation time. ", 0)]
internal sealed class NestingCommand : ElementBase2
{
    public NestingCommand() : base(EncodedStringTable.LookupString(-2032532778))
    {
        SetCategory(EncodedStringTable.LookupString(-2032480138));
        SetDescription(EncodedStringTable.LookupString(-2032448328));
        SetModified(true);
        SetElementType(typeof(SixRegionLayout));
        SetPreview(true);
        SetHelpText(LocalizedStrings.ResourceText315());
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText198();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText205();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // The panel opens only when the main window allows another NestingPanel2. Whether nesting
        // is allowed is decided once here and handed to the panel.
        if (AppStartup.GetMainWindow().CanOpenPanel<NestingPanel2>())
        {
            IToolItem window = AppStartup.DialogService.CreateToolWindow(EncodedStringTable.LookupString(-2032648862), false);
            NestingPanel2 panel = new NestingPanel2(window, IsNestingAllowed());
            PlaceElement(panel, window);
        }
    }

    /// <summary>
    /// Nesting is allowed by an industrial or server license, by full access, or by either of two
    /// white-label values. Checks run in that order, and the first match returns.
    /// </summary>
    public static bool IsNestingAllowed()
    {
        if (AppStartup.GetAppController().HasLicense(LicenseType.Industrial))
        {
            return true;
        }
        if (AppStartup.GetAppController().HasLicense(LicenseType.ServerLicense))
        {
            return true;
        }
        if (AppStartup.GetAppController().HasFullAccess())
        {
            return true;
        }
        if (ColorPalette.GetDownloadFolder() == FCore.WhiteLabel.Eldera || ColorPalette.GetDownloadFolder() == FCore.WhiteLabel.ElderaLTE)
        {
            return true;
        }
        return false;
    }

    /// <summary>The name the nesting panel calls (AppHost.NestingRunner).</summary>
    public CommandResult Run(LogCallback log, ExportContext2 context, NestingSettings settings, bool wait) => StartNesting(log, context, settings, wait);

    /// <summary>
    /// With no nest areas given, one area is built from the current machine and written into the
    /// caller's settings object, which keeps it afterwards.
    /// </summary>
    public CommandResult StartNesting(LogCallback log, ExportContext2 context, NestingSettings settings, bool wait)
    {
        if (settings.NestAreas == null || settings.NestAreas.Count == 0)
        {
            NestArea area = NestAreaBuilder.CreateNestArea(SceneState.GetMachine(), 0f);
            settings.NestAreas = new List<List<Vector2>>();
            settings.NestAreas.Add(NestAreaBuilder.ToPoints(area));
        }
        // IrregularShapeNesting picks IrregularNestingLayout, otherwise NestingLayout. The new
        // layout replaces the active workspace before Start2 runs it, and BackgroundWorkStarted is
        // returned whether or not wait was set.
        if (settings.IrregularShapeNesting)
        {
            SceneState.SetActiveWorkspace(new IrregularNestingLayout(log, context, settings));
        }
        else
        {
            SceneState.SetActiveWorkspace(new NestingLayout(log, context, settings));
        }
        SceneState.GetActiveWorkspace().Start2(wait);
        return CommandResult.BackgroundWorkStarted;
    }

    /// <summary>
    /// A failed NestingSettings.Parse returns InvalidArguments without touching the workspace.
    /// Otherwise nesting starts with no log or export context and without waiting.
    /// </summary>
    public override CommandResult Run(params string[] args)
    {
        NestingSettings settings = new NestingSettings();
        if (!settings.Parse(args))
        {
            return CommandResult.InvalidArguments;
        }
        return StartNesting(null, null, settings, false);
    }

    /// <summary>
    /// Logs the command name with one looked-up substring removed, a separator, and the property
    /// description of a newly made NestingSettings, so constructor values are shown rather than
    /// those of an earlier run.
    /// </summary>
    public override void Save()
    {
        NestingSettings settings = new NestingSettings();
        AppStartup.LogConsole(GetName().Replace(EncodedStringTable.LookupString(-2032523339), string.Empty) + EncodedStringTable.LookupString(-2032513257) + settings.DescribeProperties());
    }
}

[ToolbarHint("Delete only direct part of the support", CommandCategory.Edit, "Deletes only the directly selected part of a support. Does not delete any affected selection.", 0)]
internal sealed class DeleteDirectPartCommand : ElementBase2
{
    public DeleteDirectPartCommand() : base(EncodedStringTable.LookupString(-2032634598))
    {
        SetCategory(EncodedStringTable.LookupString(-2032478295));
        SetDescription(EncodedStringTable.LookupString(-2032496288));
        SetShortcut(KeyService.FKey.F3 | KeyService.FKey.F7 | KeyService.FKey.OemBackslash | KeyService.FKey.Shift);
        SetRequiresSelection(true);
        SetElementType(typeof(CrossMarkerScene));
        SetHelpText(LocalizedStrings.LocalizedText2032478363());
        Priority = 1282;
        SetModified(true);
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText2032478295();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText2032496288();
    }

    /// <summary>
    /// Only support lattices among the selected children are handled. A fully selected lattice is
    /// registered whole, and a partly selected one is cut down to the picked pieces plus whatever
    /// would be left hanging.
    /// </summary>
    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        CompositeGroup batch = new CompositeGroup();
        foreach (ObjectGroup stlObject in SceneState.stlObjects)
        {
            // ToList takes a snapshot, so deselecting a child inside the loop does not change what
            // is iterated.
            List<AttachedObjectGroup> selectedChildren = stlObject.GetChildren().Where(x => x.IsSelected()).ToList();
            foreach (AttachedObjectGroup child in selectedChildren)
            {
                SupportLattice lattice = child as SupportLattice;
                if (lattice == null)
                {
                    continue;
                }
                if (!lattice.IsPartlySelected())
                {
                    batch.AddChild(new ItemRegistration(stlObject, child));
                    continue;
                }
                List<StructuralMember> nodes = lattice.GetSelectedNodes().ToList();
                List<NodeLine> beams = lattice.GetSelectedBeams().ToList();
                List<BraceElement> plates = lattice.GetSelectedPlates().ToList();
                // Every beam touching a selected node is added to the deletions along with the
                // node.
                foreach (StructuralMember node in nodes)
                {
                    foreach (NodeLine connection in node.Connections)
                    {
                        ListUtil.AddUnique(beams, connection);
                    }
                }
                // An end node whose only connection is this beam goes too. For example, a selected
                // beam whose end node has Connections.Count 1 takes that node along, while a node
                // shared with another beam stays. Each beam's branch plates are added as well.
                foreach (NodeLine beam in beams)
                {
                    if (beam.StartNode.Connections.Count == 1)
                    {
                        ListUtil.AddUnique(nodes, beam.StartNode);
                    }
                    if (beam.EndNode.Connections.Count == 1)
                    {
                        ListUtil.AddUnique(nodes, beam.EndNode);
                    }
                    foreach (BraceElement plate in beam.Branches)
                    {
                        ListUtil.AddUnique(plates, plate);
                    }
                }
                batch.AddChild(new ExportBatch(lattice, nodes, beams, plates, true));
                // When the collected lists are as long as the lattice's own plates, beams and
                // nodes, nothing would remain, so the whole child is registered as well.
                if (lattice.plates.Count == plates.Count && beams.Count == lattice.GetBeams().Count && lattice.GetNodes().Count == nodes.Count)
                {
                    batch.AddChild(new ItemRegistration(stlObject, child));
                }
                child.Deselect(0u);
            }
        }
        // The whole batch runs as one undo step, with the false argument passed as is.
        SceneState.undoHistory.Execute(batch, false);
        // The window's parts (AppSettings') hold a support as a child item of meshes, with no nodes or beams to pick: a
        // marked one goes as a whole, as the window's delete support (DeleteSupportCommand2) takes it, one step of the window's history.
        CommandRegistry.EditCommand6.RaiseChanged();
        // After the batch, a sticky change message and an option-flags message are published, then
        // two panels are refreshed.
        MessageBus.GetInstance().SetSticky<ChangedMessage2>(new ChangedMessage2());
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, true, false, true, false, true));
        AppStartup.GetMainWindow().RefreshPanel<PanelRefreshArgs>();
        AppStartup.GetMainWindow().RefreshPanel<AttachedObjectEditor>();
    }
}

internal sealed class ArcIconDrawing : IconDrawer
{
    protected override void OnPaintContent()
    {
        SKColor color = SKColors.Gray;
        // A gray arc with angle arguments 90 and 270, a triangle with corners at x 0.6, 1 and 0.8,
        // and a dotted circle drawn last.
        DrawArcStroke(color, 0.2f, 0.2f, 0.6f, 0.6f, 90f, 270f, 2f);
        DrawPolygon(new SKPoint[] { new SKPoint(0.6f, 0.5f), new SKPoint(1f, 0.5f), new SKPoint(0.8f, 0.8f) }, color, false, EncodedStringTable.LookupString(-2032505798), 1f);
        DrawDottedCircle();
    }
}

internal sealed class BarcodeIconDrawing : IconDrawer
{
    protected override void OnPaintContent()
    {
        // The third colour is the stroke paint with its channels offset by 30.
        DrawInvertedHexagonFaces(GetBaseColor(), ColorPalette.GetStrokePaint(), DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), 30));
    }
}

internal sealed class NumberIconDrawing : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawNumberedDot(19, ColorPalette.GetStrokePaint());
    }
}
