/*
 * Gathers several editor pieces: a pair of persisted placement settings, an image loader that
 * decrypts files under a base directory before decoding them, a helper that maps a rights integer
 * onto a label's visibility and activity, two toolbar commands, and a page for picking holes on a
 * part's mesh and applying a batch to a support lattice. In the page, clicks arrive through the
 * message bus and are mapped to hole ids from a per-part cache. They then start background jobs
 * held as SceneState's active workspace. Finish callbacks switch to the UI thread, update the
 * selection state and call RefreshView, which redraws the overlay and enables or disables
 * controls. Most input handlers return early while a workspace is set, so a new job is not started
 * on top of a running one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Holds a bounding-box side location and a pixel alignment step, each exposed to the settings
/// system through its attribute.
/// </summary>
internal sealed class PlacementSettings : PartSearchFilter
{
    private FCore.pelleria.BoundingBoxSideLocation _boundingBoxSideLocation;
    [@EnumSetting("BoundingBoxPoint", null, typeof(FCore.pelleria.AutoOrientateOptimization), true)]
    public FCore.pelleria.BoundingBoxSideLocation BoundingBoxPoint { get { return _boundingBoxSideLocation; } set { this._boundingBoxSideLocation = value; } }

    /// <summary>
    /// Defaults to 10. The attribute declares the range 1 to 1000 with step 1, but the setter
    /// stores any value unchanged.
    /// </summary>
    private int _AlignToMultipleOfPixels = 10;
    [IntegerRangeParameter("AlignToMultipleOfPixels", null, 1, 1000, 1, "pixels", false)]
    public int AlignToMultipleOfPixels { get { return _AlignToMultipleOfPixels; } set { this._AlignToMultipleOfPixels = value; } }
}


/// <summary>
/// Resolves image and raw files relative to a base path given at construction.
/// </summary>
internal sealed class FileImageLoader : ImageSourceBase
{
    /// <summary>
    /// Joined to names by plain concatenation, so it must already end in a separator if the names
    /// do not start with one.
    /// </summary>
    private string scriptDir;

    public FileImageLoader(string resourceFP)
    {
        scriptDir = resourceFP;
    }

    /// <summary>
    /// Builds two candidate paths that differ only in their directory prefix. When loadHR is true
    /// the high-resolution one is tried first, and a null from FromFile falls through to the
    /// low-resolution path. The result is null when neither file exists.
    /// </summary>
    public SkiaSharp.SKBitmap LoadWithFallback(string name, bool loadHR)
    {
        string fpLR = EncodedStringTable.LookupString(-2032641261) + FileSystemHelper.GetSeparator() + name + EncodedStringTable.LookupString(-2032513189);
        if (loadHR == true)
        {
            string fpHR = EncodedStringTable.LookupString(-2032641177) + FileSystemHelper.GetSeparator() + name + EncodedStringTable.LookupString(-2032513189);
            var hrImg = FromFile(fpHR);
            if (hrImg != null)
                return hrImg;
        }
        return FromFile(fpLR);
    }

    /// <summary>
    /// Adds the expected suffix if it is missing, then replaces that suffix with a second one. The
    /// file read from disk therefore carries the second suffix, and Replace applies to every
    /// occurrence in the combined path. The bytes are decrypted with a key from
    /// ColorPalette.GetDownloadFolder() before SkiaSharp decodes them. A missing file yields null
    /// rather than an exception.
    /// </summary>
    public SkiaSharp.SKBitmap FromFile(string name)
    {
        string basename = scriptDir + name;
        if (!basename.EndsWith(EncodedStringTable.LookupString(-2032513189)))
            basename += EncodedStringTable.LookupString(-2032513189);
        string fixedpath = basename.Replace(EncodedStringTable.LookupString(-2032513189), EncodedStringTable.LookupString(-2032502826));
        if (System.IO.File.Exists(fixedpath))
            return SkiaSharp.SKBitmap.Decode(Cipher.Decrypt(System.IO.File.ReadAllBytes(fixedpath), ColorPalette.GetDownloadFolder()));
        else
            return null;
    }

    /// <summary>
    /// Returns the raw bytes with no suffix handling or decryption, or null when the file does not
    /// exist.
    /// </summary>
    public byte[] ReadBytes(string name)
    {
        string path = scriptDir + name;
        if (System.IO.File.Exists(path))
            return System.IO.File.ReadAllBytes(path);
        else
            return null;
    }
}

internal sealed class RightsHelper
{
    /// <summary>
    /// Casts d to FRights. Full makes the label visible and active, Expired hides and deactivates
    /// it, and Basic shows it but leaves it inactive. Any other value leaves the label unchanged.
    /// </summary>
    public static void ApplyRights(LabelControl a, int d)
    {
        FCore.pelleria.FRights o2 = ((FCore.pelleria.FRights)d);

        if (o2 == FCore.pelleria.FRights.Full)
        {
            a.SetVisible(true); a.SetActive(true);
        }
        else
        {
            if (o2 == FCore.pelleria.FRights.Expired)
            {
                a.SetVisible(false); a.SetActive(false);
            }
            else
            {
                if (o2 == FCore.pelleria.FRights.Basic)
                {
                    a.SetVisible(true); a.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// True for Basic and Full. Expired and any other cast value give false.
    /// </summary>
    public static bool CanEdit(int y)
    {
        FCore.pelleria.FRights o1 = ((FCore.pelleria.FRights)y);
        return (o1 == FCore.pelleria.FRights.Basic || o1 == FCore.pelleria.FRights.Full);
    }
}

[ToolbarHint(CommandCategory.Supports, "This command will delete supports on selected parts.", 0)]
internal sealed class DeleteSupportsCommand : SupportOptionsBase
{
    public DeleteSupportsCommand() : base(EncodedStringTable.LookupString(-2032650652))
    {
        SetCategory(EncodedStringTable.LookupString(-2032495972));
        SetDescription(EncodedStringTable.LookupString(-2032495972));
        SetElementType(typeof(GridCircleIcon));
        SetHelpText(LocalizedStrings.LocalizedText2032523580());
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText2032495972();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText2032495972();
    }

    /// <summary>
    /// With an empty selection it reports status and stops before asking anything. After
    /// confirmation, the children of each selected group's GetSelectedItems(true, true) result go
    /// into one CompositeGroup, so the undo history receives them as a single step.
    /// </summary>
    protected override void OnChanged(System.EventArgs y1)
    {
        base.OnChanged(y1);

        if (SceneState.CountSelectionSize() == 0)
        {
            SelectionHelper.ReportStatus();
            return;
        }

        if (AppStartup.GetErrorLogger().Confirm(LocalizedStrings.LocalizedText2863(), LocalizedStrings.ConfirmDeleteSupportsText()) == true)
        {
            var process = new CompositeGroup();
            foreach (FCore.objects.ObjectGroup fStl in SceneState.GetSelectionForEdit())
            {
                var opr = fStl.GetSelectedItems(true, true);
                if (opr.HasChildren())
                {
                    process.AddChildren(opr.Children);
                }
            }

            // Skips Execute when no group contributed children, so nothing is pushed for an empty
            // selection.
            if (process.HasChildren() == true)
            {
                SceneState.undoHistory.Execute(process, false);
            }
        }
    }
}

[ToolbarHint(CommandCategory.Mesh, "\r\nWith this command you can extrude any open holes to a choosen plane. You have the option to close the open end.\r\nThis command assumes sensible geometry with naked edges forming a consistent loop.\r\n", 0)]
internal sealed class ExtrudeHolesCommand : ElementBase2
{
    public ExtrudeHolesCommand() : base(EncodedStringTable.LookupString(-2032533296))
    {
        SetCategory(EncodedStringTable.LookupString(-2032461721));
        SetDescription(EncodedStringTable.LookupString(-2032461746));
        Priority = 1067;
        SetElementType(typeof(SampleTriangleDrawer));
        SetHelpText(LocalizedStrings.LocalizedText2032523580());
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText1383();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText1403();
    }

    /// <summary>
    /// The panel is created and placed only when the main window reports that a HoleExtrusionPanel
    /// may be opened.
    /// </summary>
    protected override void OnChanged(System.EventArgs y1)
    {
        base.OnChanged(y1);

        if (AppStartup.GetMainWindow().CanOpenPanel<HoleExtrusionPanel>())
        {
            IToolItem obj = AppStartup.dialogFactory.CreateToolItem(EncodedStringTable.LookupString(-2032461721), false);
            var command = new HoleExtrusionPanel(obj);
            PlaceElement(command, obj);
        }
    }
}

/// <summary>
/// Page that selects holes on one part, runs hole detection to collect grids, and applies them to
/// the selected support lattice in a background batch.
/// </summary>
internal sealed class SupportEditor : ProgressPageBase
{
    /// <summary>
    /// Set by OnScreenRequest. CanApply needs it to be non-null and to have a selection.
    /// </summary>
    public SupportLattice ActiveSupport;

    private FCore.objects.ObjectGroup currentPart;

    /// <summary>
    /// Per-triangle hole ids, filled lazily by GetHoleId together with holeCount and vertices.
    /// ResetSelection clears all three, so the next click recomputes them for the current part.
    /// </summary>
    private int[] triangleHoleIds;
    private Vector33[] vertices;

    /// <summary>
    /// Box around the triangles of selectedHoleId, drawn by RefreshView while a hole is selected.
    /// </summary>
    private BoundingBox2 holeBounds;
    private Button2 secondaryButton;
    /// <summary>
    /// -1 means the hole table has not been computed yet.
    /// </summary>
    private int holeCount = -1;

    /// <summary>
    /// Grids returned by detection, told apart by LayerIndex when new results are merged or a hole
    /// is toggled off.
    /// </summary>
    private List<LayerGrid> selectedHoles = new List<LayerGrid>();
    /// <summary>
    /// -1 means no primary hole is selected.
    /// </summary>
    private int selectedHoleId = -1;
    private LabelControl cancelButton = AppStartup.notifier.CreateLabel(LocalizedStrings.LocalizedText305(), null);
    private LabelControl holeActionButton = AppStartup.notifier.CreateLabel(LocalizedStrings.LocalizedText0093(), null);
    private LabelControl resetButton = AppStartup.notifier.CreateLabel(LocalizedStrings.LocalizedText2513(), null);
    private IFrameSettings frame1 = AppStartup.notifier.CreateFrame(null);
    private IFrameSettings frame2 = AppStartup.notifier.CreateFrame(null);
    private IFrameSettings frame3 = AppStartup.notifier.CreateFrame(null);
    private IFrameSettings frame4 = AppStartup.notifier.CreateFrame(null);
    private IOptionItem selectionInfo = AppStartup.notifier.CreateOptionItem(EncodedStringTable.LookupString(-2032600365), LocalizedStrings.NoHoleSelectedText());
    private IOptionItem holesInfo = AppStartup.notifier.CreateOptionItem(EncodedStringTable.LookupString(-2032600772), LocalizedStrings.LocalizedText2972());
    private IFloatSettings distanceSlider = AppStartup.notifier.CreateSlider(EncodedStringTable.LookupString(-2032600819), 1f, 0f, 100f, 1f, EncodedStringTable.LookupString(-2032502504), string.Empty);
    private ComboControl modeCombo = AppStartup.notifier.CreateCombo(EncodedStringTable.LookupString(-2032600802), 1, 0, 2, 1, EncodedStringTable.LookupString(-2032513267), false, string.Empty);
    private IOptionItem supportInfo = AppStartup.notifier.CreateOptionItem(EncodedStringTable.LookupString(-2032600723), LocalizedStrings.LocalizedText0662());
    private CheckBoxInput splitOption = AppStartup.notifier.CreateCheckBox(EncodedStringTable.LookupString(-2032615145), LocalizedStrings.SplitOptionText(), true, string.Empty);
    private Button2 applyButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.ApplyText(), null);

    /// <summary>
    /// Subscribes to scene changes, triangle clicks and screen requests under this instance's id,
    /// then draws the initial state.
    /// </summary>
    public SupportEditor(IToolItem a) : base(a, LocalizedStrings.LocalizedText2553(), typeof(HolesPageView))
    {
        InitializeUI();
        MessageBus.GetInstance().Subscribe<ChangedMessage2>(new Action<ChangedMessage2>(OnSceneChanged), GetInstanceId());
        MessageBus.GetInstance().Subscribe<SliceInfo>(new Action<SliceInfo>(OnTriangleClicked), GetInstanceId());
        MessageBus.GetInstance().Subscribe<ScreenRequest>(new Action<ScreenRequest>(OnScreenRequest), GetInstanceId());
        RefreshView();
    }

    /// <summary>
    /// Each frame gets one column width of 100 and its controls, then becomes the content of a
    /// label. frame4 is added to the owner directly instead.
    /// </summary>
    protected override void BuildLayout()
    {
        InitializeControls(true);
        // The page disables the base's secondary action while a job runs.
        this.secondaryButton = this.secondaryAction;
        this.frame1.SetValues(new float[] { 100f });
        this.frame1.ApplyValues(new object[] { this.selectionInfo });
        this.cancelButton.SetContent(this.frame1);
        this.frame2.SetValues(new float[] { 100f });
        this.frame2.ApplyValues(new object[] { this.modeCombo });
        this.frame2.ApplyValues(new object[] { this.distanceSlider });
        this.holeActionButton.SetContent(this.frame2);
        this.frame3.SetValues(new float[] { 100f });
        this.frame3.ApplyValues(new object[] { this.holesInfo });
        this.frame3.ApplyValues(new object[] { AppStartup.notifier.CreateButton(new EventHandler(OnResetClicked), nameof(OnResetClicked)) });
        this.resetButton.SetContent(this.frame3);
        this.frame4.SetValues(new float[] { 100f });
        this.frame4.ApplyValues(new object[] { this.supportInfo });
        this.frame4.ApplyValues(new object[] { this.splitOption });
        this.frame4.ApplyValues(new object[] { this.applyButton });
        Owner.AddItems(new IPersistable[] { this.cancelButton, this.holeActionButton, this.resetButton, this.frame4, this.tableLayout });
    }

    /// <summary>
    /// Wires the apply button and makes mode changes refresh the preview.
    /// </summary>
    protected override void OnInitializeLayout()
    {
        this.applyButton.AddClick(new EventHandler(OnApplyClicked));
        this.modeCombo.AddChanged(new EventHandler((object sender, EventArgs e) =>
        {
            UpdatePreview();
        }));
    }

    private void UpdatePreview()
    {
    }

    private void OnSceneChanged(ChangedMessage2 message)
    {
    }

    /// <summary>
    /// Clicks on a different part reset the whole selection first, so hole ids are never looked up
    /// in another mesh's table. If no hole is selected, the clicked hole becomes the primary one.
    /// Clicking it again clears everything. Clicking another hole removes its grid if present, or
    /// starts detection for it. For example, with hole 3 selected, clicking hole 5 that has no grid
    /// runs detection with selected 3 and target 5.
    /// </summary>
    private void OnTriangleClicked(SliceInfo info)
    {
        if (SceneState.GetActiveWorkspace() != null) return;

        if (this.currentPart == null)
        {
            this.currentPart = info.Style;
        }
        else if (this.currentPart != info.Style)
        {
            ResetSelection();
            this.currentPart = info.Style;
        }

        var holeID = GetHoleId(info.Id);

        if (this.selectedHoleId == -1)
        {
            this.selectedHoleId = holeID;
            this.holeBounds = GetHoleBounds(this.currentPart.GetMeshes().First(), holeID);
        }
        else if (holeID == this.selectedHoleId)
        {
            this.selectedHoles.Clear();
            this.selectedHoleId = -1;
            this.holeBounds = null;
        }
        else
        {
            var findList = selectedHoles.Where(g => g.LayerIndex == holeID).FirstOrDefault();
            if (findList != null)
            {
                selectedHoles.Remove(findList);
            }
            else if (SceneState.GetActiveWorkspace() == null)
            {
                StartHoleDetection(holeID);
            }
        }

        RefreshView();
    }

    /// <summary>
    /// Registers a cancellable timer entry, then sets a job as the active workspace. The job uses
    /// the combo mode cast to HoleDetectionMode, the slider distance, the cached mesh tables, the
    /// primary hole and the target. Controls are disabled while it runs, and it is started through
    /// SceneState after being stored there. A target of -1 comes from OnSaveRequested.
    /// </summary>
    private void StartHoleDetection(int holeID)
    {
        AppStartup.GetApplicationTimer().AddNamedEntity(LocalizedStrings.LocalizedText2032496387(), MessageButtons.Cancel, SceneEntity.HoleDetection);
        SceneState.SetActiveWorkspace(new HoleDetectionJob(new LogCallback(ReportProgress), new MessageCallback(OnDetectionFinished), (HoleDetectionMode)this.modeCombo.GetWidth(), this.currentPart, this.vertices, this.distanceSlider.GetWidth(), this.selectedHoleId, this.triangleHoleIds, this.holeCount, holeID));
        this.holeActionButton.SetActive(false);
        this.secondaryButton.SetActive(false);
        this.applyButton.SetActive(false);
        ShowProgress();
        SceneState.GetActiveWorkspace().Start2(false);
    }

    /// <summary>
    /// On first use for a part, computes the hole id of every triangle plus the hole count and the
    /// transformed vertices. The selection mode is switched around FindHoleIds. currentPart must be
    /// set, and triangleIndex must be within the table.
    /// </summary>
    private int GetHoleId(int triangleIndex)
    {
        if (this.triangleHoleIds == null || this.holeCount == -1)
        {
            MeshModel mesh = this.currentPart.GetMeshes().First();
            SelectionHelper.SetModeThree();

            Tuple<int[], int> m = mesh.FindHoleIds(null);
            this.triangleHoleIds = m.Item1;
            this.holeCount = m.Item2;
            this.vertices = mesh.GetTransformedVertices();

            SelectionHelper.SetModeOne();
        }

        return this.triangleHoleIds[triangleIndex];
    }

    /// <summary>
    /// Takes the min and max over the three vertices of every triangle whose cached id matches. For
    /// example, vertices with x values 2 and 5 give an x range of 2 to 5. Triangle i of the mesh is
    /// assumed to match entry i of the id table. With no matching triangle, the box keeps min at
    /// float.MaxValue and max at float.MinValue.
    /// </summary>
    private BoundingBox2 GetHoleBounds(MeshModel t, int id)
    {
        if (this.vertices == null)
            return null;
        Vector33 b = new Vector33(float.MaxValue);
        Vector33 c = new Vector33(float.MinValue);

        for (int i = 0; i < triangleHoleIds.Length; i++)
        {
            if (triangleHoleIds[i] == id)
            {
                Triangle2 tri = t.GetTriangles()[i];
                for (int j = 0; j < 3; j++)
                {
                    b = Vector33.Min(b, vertices[tri.VertexIndices[j]]);
                    c = Vector33.Max(c, vertices[tri.VertexIndices[j]]);
                }
            }
        }

        return new BoundingBox2(b, c);
    }

    /// <summary>
    /// Toggles the selection state of the requested id on the lattice context, but only for
    /// lattices owned by the current part. That context then becomes ActiveSupport.
    /// </summary>
    private void OnScreenRequest(ScreenRequest a)
    {
        if (SceneState.GetActiveWorkspace() != null) return;

        if (a.context == null) return;

        if (a.context.GetOwner() != this.currentPart) return;

        if (a.context.HasSelectedId(a.timeoutMs) == true)
            a.context.Deselect(a.timeoutMs);
        else
            a.context.Select(a.timeoutMs);

        ActiveSupport = a.context;

        RefreshView();
    }

    /// <summary>
    /// True when a support lattice is set and it has a selection.
    /// </summary>
    private bool CanApply()
    {
        if (this.ActiveSupport == null) return false;
        if (this.ActiveSupport.HasSelection() == false) return false;
        return true;
    }

    /// <summary>
    /// Runs on the UI thread. isCollapsed stays true while the overlay is cleared and everything is
    /// redrawn from the current state, and is set back to false at the end.
    /// </summary>
    protected override void RefreshView()
    {
        SelectionHelper.InvokeOnUiThread(new Action(() =>
        {
            isCollapsed = true;
            AppStartup.GetMainWindow().Overlay.SetEnabled(true);
            AppStartup.GetMainWindow().Overlay.Clear();

            if (this.selectedHoleId != -1)
            {
                AppStartup.GetMainWindow().Overlay.DrawBox(this.holeBounds);
                this.selectionInfo.SetTitle(EncodedStringTable.LookupString(-2032615135) + LocalizedStrings.LocalizedText0063() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText2762());
                this.holeActionButton.SetActive(true);
            }
            else
            {
                this.selectionInfo.SetTitle(LocalizedStrings.NoHoleSelectedText());
                this.holeActionButton.SetActive(false);
            }

            UpdatePreview();

            // One grid and several grids use two different localized suffixes, and zero grids uses
            // its own text.
            if (this.selectedHoles.Count == 1)
                this.holesInfo.SetTitle(this.selectedHoles.Count.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText0063());
            else if (this.selectedHoles.Count == 0)
                this.holesInfo.SetTitle(LocalizedStrings.LocalizedText2972());
            else
                this.holesInfo.SetTitle(this.selectedHoles.Count.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText0083());

            this.resetButton.SetActive(this.selectedHoles.Count > 0);

            // Corners 0-3 and 4-7 form two loops, and the third loop joins corner i to corner i+4,
            // giving the 12 edges of a box. For i = 3, (i + 1) % 4 closes the first loop back to
            // corner 0.
            foreach (LayerGrid grid in this.selectedHoles)
            {
                for (int i = 0; i < 4; i++)
                    AppStartup.GetMainWindow().Overlay.DrawLine(grid.Corners[i], grid.Corners[(i + 1) % 4], SkiaSharp.SKColors.Gray, 2f);
                for (int i = 0; i < 4; i++)
                    AppStartup.GetMainWindow().Overlay.DrawLine(grid.Corners[4 + i], grid.Corners[4 + (i + 1) % 4], SkiaSharp.SKColors.Gray, 2f);
                for (int i = 0; i < 4; i++)
                    AppStartup.GetMainWindow().Overlay.DrawLine(grid.Corners[i], grid.Corners[i + 4], SkiaSharp.SKColors.Gray, 2f);
            }

            if (!CanApply())
            {
                this.supportInfo.SetTitle(LocalizedStrings.LocalizedText0662());
                this.applyButton.SetActive(false);
            }
            else
            {
                this.supportInfo.SetTitle(EncodedStringTable.LookupString(-2032615135) + LocalizedStrings.LocalizedText2043() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText2762());
                // Each grid is passed to SplitLattice with its Mode by reference, along with the
                // split option and the overlay's member, line and brace collections. Apply is
                // enabled only when grids exist.
                if (this.selectedHoles.Count > 0)
                {
                    foreach (LayerGrid grid in this.selectedHoles)
                    {
                        SupportLattice lattice = this.ActiveSupport;
                        if (lattice == null)
                            continue;
                        lattice.SplitLattice(ref grid.Mode, this.splitOption.GetWidth(), AppStartup.GetMainWindow().Overlay.Members, AppStartup.GetMainWindow().Overlay.Lines, AppStartup.GetMainWindow().Overlay.Braces);
                    }
                    this.applyButton.SetActive(true);
                }
                else
                {
                    this.applyButton.SetActive(false);
                }
            }

            isCollapsed = false;
            MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags());
        }));
    }

    /// <summary>
    /// Ignored while a workspace is set, so state used by a running job is not cleared.
    /// </summary>
    private void OnResetClicked(object sender, EventArgs e)
    {
        if (SceneState.GetActiveWorkspace() != null) return;

        ResetSelection();
        RefreshView();
    }

    /// <summary>
    /// While a job runs, a save request just refreshes its status. Otherwise it needs a part and a
    /// primary hole, and then runs detection with target -1.
    /// </summary>
    protected override void OnSaveRequested(object sender, EventArgs e)
    {
        if (SceneState.GetActiveWorkspace() != null && SceneState.GetActiveWorkspace().IsRunning())
        {
            RefreshStatus();
            return;
        }

        if (this.currentPart == null || this.selectedHoleId == -1)
            return;

        StartHoleDetection(-1);
    }

    /// <summary>
    /// A run counts as successful when it was not cancelled and the result string is empty. Then
    /// the results are cast to a list of grids and the solid ones are kept. A single closed solid
    /// grid is appended directly. Otherwise only grids whose LayerIndex is not yet selected are
    /// added. For example, with layer 2 held and results 2 and 4, only 4 is added.
    /// </summary>
    private void OnDetectionFinished(bool a, object d, string o)
    {
        string repairResult = o;
        bool cancel = a;
        object results = d;

        SelectionHelper.InvokeOnUiThread(new Action(() =>
        {
            SceneState.GetActiveWorkspace().WriteLog(repairResult);

            if (cancel == false && string.IsNullOrEmpty(repairResult))
            {
                List<LayerGrid> grids = (List<LayerGrid>)results;
                List<LayerGrid> solidGrids = grids.Where(g => g.IsSolid).ToList();
                if (solidGrids.Count == 1 && solidGrids.First().IsClosed)
                {
                    this.selectedHoles.AddRange(solidGrids);
                }
                else
                {
                    if (solidGrids.Count == 0)
                        AppStartup.GetErrorLogger().ShowWarning(LocalizedStrings.LocalizedText218());

                    foreach (LayerGrid candidate in solidGrids)
                    {
                        if (this.selectedHoles.Count(g => g.LayerIndex == candidate.LayerIndex) == 0)
                            this.selectedHoles.Add(candidate);
                    }
                }
                AppStartup.GetApplicationTimer().AddEntity(SceneEntity.HoleDetection);
            }

            AppStartup.GetApplicationTimer().AddEntity(SceneEntity.HoleDetection);
            MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags());
            EndProcessing(LocalizedStrings.LocalizedText2032484956());
            SceneState.ApplyViewSettings(false);
            RefreshView();
        }));
    }

    /// <summary>
    /// Doubles as a cancel button. While a workspace runs, a click requests cancellation and shows
    /// the stopping text. Otherwise it needs a part, a primary hole and an applicable support. It
    /// then starts a BatchWorker with the grids and split option, and relabels the button so the
    /// next click cancels.
    /// </summary>
    private void OnApplyClicked(object a, EventArgs d)
    {
        if (SceneState.GetActiveWorkspace() != null && SceneState.GetActiveWorkspace().IsRunning())
        {
            if (SceneState.GetActiveWorkspace() != null)
                SceneState.GetActiveWorkspace()?.Cancel();
            this.applyButton.SetTitle(LocalizedStrings.StoppingText());
            this.applyButton.SetActive(false);
            this.valueLabel.SetTitle(string.Empty);
            return;
        }

        if (this.currentPart == null || this.selectedHoleId == -1)
            return;

        if (ActiveSupport == null || CanApply() == false)
            return;

        SceneState.SetActiveWorkspace(new BatchWorker(new LogCallback(ReportProgress), new MessageCallback(OnApplyFinished), this.currentPart, this.ActiveSupport, this.selectedHoles, this.splitOption.GetWidth()));

        this.progressBar.SetVisible(true);
        this.valueLabel.SetVisible(true);
        this.applyButton.SetActive(true);
        this.applyButton.SetTitle(LocalizedStrings.CancelText());
        this.progressBar.SetValue(0);
        this.valueLabel.SetTitle(string.Empty);

        SceneState.ApplyViewSettings(false);
        this.holeActionButton.SetActive(false);
        this.secondaryButton.SetActive(false);
        this.resetButton.SetActive(false);
        SceneState.GetActiveWorkspace().Start2(false);
    }

    /// <summary>
    /// On success the returned ExportBatch goes through the undo history. In every case the button
    /// and progress display are restored and the selection is reset. The workspace is disposed
    /// before being cleared, since it is reached through SceneState until then.
    /// </summary>
    private void OnApplyFinished(bool a, object d, string o)
    {
        string repairResult = o;
        bool cancel = a;
        object results = d;

        SelectionHelper.InvokeOnUiThread(new Action(() =>
        {
            SceneState.GetActiveWorkspace().WriteLog(repairResult);

            if (cancel == false && string.IsNullOrEmpty(repairResult))
            {
                ExportBatch batch = (ExportBatch)results;
                SceneState.undoHistory.Execute(batch, false);
            }

            MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags());
            this.applyButton.SetActive(true);
            this.applyButton.SetTitle(LocalizedStrings.ApplyText());
            this.progressBar.SetVisible(false);
            this.valueLabel.SetVisible(false);
            ResetSelection();
            SceneState.GetActiveWorkspace().Dispose();
            SceneState.SetActiveWorkspace(null);
            SceneState.ApplyViewSettings(true);
            RefreshView();
        }));
    }

    /// <summary>
    /// Clears the part, the holes and the cached mesh tables, and deselects and drops the support
    /// lattice so no stale selection remains on it.
    /// </summary>
    private void ResetSelection()
    {
        this.currentPart = null;
        this.selectedHoleId = -1;
        this.selectedHoles.Clear();
        this.triangleHoleIds = null;
        this.holeCount = -1;
        this.holeBounds = null;
        this.vertices = null;

        if (this.ActiveSupport != null)
        {
            this.ActiveSupport.Deselect(0u);
            this.ActiveSupport = null;
        }
    }

    /// <summary>
    /// Calls base.Dispose first, then resets the overlay and the selection. The overlay is left
    /// enabled and an OptionFlags message is published so listeners refresh.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        AppStartup.GetMainWindow().Overlay.Reset();
        ResetSelection();
        this.selectedHoles.Clear();
        this.triangleHoleIds = null;
        AppStartup.GetMainWindow().Overlay.SetEnabled(true);
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags());
    }
}
