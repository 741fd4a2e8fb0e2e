using FCore.core;
using FCore.fobject.objecthelpers;
using FCore.pelleria;
using FCore.pelleria.xmlhelpers;
using ZalvaRa.extensions;

namespace ZalvaRa;

/// <summary>
/// Panel that duplicates the selected objects in a grid.
/// </summary>
internal sealed class NestingPanel : PersistentControl
{
    /// <summary>
    /// The copy count group
    /// </summary>
    private LabelControl countGroup;

    /// <summary>
    /// The copy count frame
    /// </summary>
    private IFrameSettings countFrame;

    /// <summary>
    /// The copy count label
    /// </summary>
    private INamedColorItem countLabel;

    /// <summary>
    /// The number of copies
    /// </summary>
    private IFloatSettings copyCount;

    /// <summary>
    /// The mode selector
    /// </summary>
    private ExportModeSource modeSelector;

    /// <summary>
    /// The linked copy check box
    /// </summary>
    private CheckBoxInput linkedCopyCheckBox;

    /// <summary>
    /// The grid group
    /// </summary>
    private LabelControl gridGroup;

    /// <summary>
    /// The grid frame
    /// </summary>
    private IFrameSettings gridFrame;

    /// <summary>
    /// The count column header
    /// </summary>
    private INamedColorItem countHeaderLabel;

    /// <summary>
    /// The spacing column header
    /// </summary>
    private INamedColorItem spacingHeaderLabel;

    /// <summary>
    /// The count along X
    /// </summary>
    private IFloatSettings countX;

    /// <summary>
    /// The count along Y
    /// </summary>
    private IFloatSettings countY;

    /// <summary>
    /// The count along Z
    /// </summary>
    private IFloatSettings countZ;

    /// <summary>
    /// The spacing along X
    /// </summary>
    private IFloatSettings spacingX;

    /// <summary>
    /// The spacing along Y
    /// </summary>
    private IFloatSettings spacingY;

    /// <summary>
    /// The spacing along Z
    /// </summary>
    private IFloatSettings spacingZ;

    /// <summary>
    /// Initializes a new instance of the <see cref="NestingPanel" /> class.
    /// </summary>
    /// <param name="item">The owning tool item.</param>
    public NestingPanel(IToolItem item) : base(item, AppHost.lqp)
    {
        // The controls must exist before RefreshView reads them, so layout comes first. The
        // subscription then re-runs RefreshView on every ChangedMessage2 for this instance. The
        // last call draws the first preview.
        InitializeUI();
        MessageBus.GetInstance().Subscribe<ChangedMessage2>(d => RefreshView(), GetInstanceId());
        RefreshView();
    }

    /// <summary>
    /// Builds the layout.
    /// </summary>
    protected override void BuildLayout()
    {
        BuildFullLayout();
        countGroup = AppStartup.Controls.CreateGroup(LocalizedStrings.rjo(), null);
        countFrame = AppStartup.Controls.CreateRuleSet(null);
        countLabel = AppStartup.Controls.CreateLabel(LocalizedStrings.ResourceText0322());
        // Copy count defaults to 2 within 1–1000, step 1. The grid counts below default to 2×1×1,
        // so their product already matches it.
        copyCount = AppStartup.Controls.CreateSlider(EncodedStringTable.LookupString(-2032611000), 2.0f, 1.0f, 1000.0f, 1.0f, EncodedStringTable.LookupString(-2032513267));
        modeSelector = AppStartup.Controls.CreateImageList(EncodedStringTable.LookupString(-2032610980), null, [LocalizedStrings.rdl(), LocalizedStrings.LocalizedText057()]);
        linkedCopyCheckBox = AppStartup.Controls.CreateTextItem(EncodedStringTable.LookupString(-2032610904), LocalizedStrings.LocalizedText018(), default);
        linkedCopyCheckBox.SetTooltip(LocalizedStrings.LocalizedText021());
        // The two values sum to 100, as the grid frame's three do (35 + 35 + 30).
        countFrame.SetValues([70.0f, 30.0f]);
        countFrame.ApplyValues([
            countLabel,
            copyCount
        ]);
        countFrame.ApplyValues([
            modeSelector
        ]);
        countFrame.ApplyValues([
            linkedCopyCheckBox
        ]);
        gridGroup = AppStartup.Controls.CreateGroup(LocalizedStrings.LocalizedText057(), null);
        gridFrame = AppStartup.Controls.CreateRuleSet(null);
        countHeaderLabel = AppStartup.Controls.CreateLabel(LocalizedStrings.LocalizedText251());
        spacingHeaderLabel = AppStartup.Controls.CreateLabel(LocalizedStrings.LocalizedText1493());
        countX = AppStartup.Controls.CreateSlider(EncodedStringTable.LookupString(-2032610887), 2.0f, 1.0f, 1000.0f, 1.0f, EncodedStringTable.LookupString(-2032607268));
        countY = AppStartup.Controls.CreateSlider(EncodedStringTable.LookupString(-2032610930), 1.0f, 1.0f, 1000.0f, 1.0f, EncodedStringTable.LookupString(-2032607276));
        countZ = AppStartup.Controls.CreateSlider(EncodedStringTable.LookupString(-2032610941), 1.0f, 1.0f, 1000.0f, 1.0f, EncodedStringTable.LookupString(-2032607700));
        countX.SetLayer(0);
        countY.SetLayer(0);
        countZ.SetLayer(0);
        copyCount.SetLayer(0);
        // Spacing may be negative. A spacing of -5 on a 20-wide selection gives a step of 15, so
        // neighbouring copies overlap by 5.
        spacingX = AppStartup.Controls.CreateSlider(EncodedStringTable.LookupString(-2032610928), 3.0f, -1000.0f, 1000.0f, 0.1f, EncodedStringTable.LookupString(-2032500861));
        spacingY = AppStartup.Controls.CreateSlider(EncodedStringTable.LookupString(-2032610843), 3.0f, -1000.0f, 1000.0f, 0.1f, EncodedStringTable.LookupString(-2032500861));
        spacingZ = AppStartup.Controls.CreateSlider(EncodedStringTable.LookupString(-2032610822), 3.0f, -1000.0f, 1000.0f, 0.1f, EncodedStringTable.LookupString(-2032500861));
        gridFrame.SetValues([35.0f,
            35.0f,
            30.0f]);
        // Each grid row starts with an empty label, so the count and spacing fields line up under
        // their headers in the second and third slots.
        gridFrame.ApplyValues([AppStartup.Controls.CreateLabel(string.Empty), countHeaderLabel, spacingHeaderLabel]);
        gridFrame.ApplyValues([AppStartup.Controls.CreateLabel(string.Empty), countX, spacingX]);
        gridFrame.ApplyValues([AppStartup.Controls.CreateLabel(string.Empty), countY, spacingY]);
        gridFrame.ApplyValues([AppStartup.Controls.CreateLabel(string.Empty), countZ, spacingZ]);
        countGroup.SetGroupContent(countFrame);
        gridGroup.SetGroupContent(gridFrame);
        Owner.AddItems(new IPersistable[] { countGroup, gridGroup, tableLayout });
    }

    /// <summary>
    /// Hooks up the change handlers.
    /// </summary>
    protected override void OnInitializeLayout()
    {
        // Only the total count spreads out into the grid. Every grid field and the mode selector
        // feed back through OnGridChanged instead.
        copyCount.AddChanged(OnCopyCountChanged);
        modeSelector.SubscribeSelectionChanged(OnGridChanged);
        countX.AddChanged(OnGridChanged);
        countY.AddChanged(OnGridChanged);
        countZ.AddChanged(OnGridChanged);
        spacingX.AddChanged(OnGridChanged);
        spacingY.AddChanged(OnGridChanged);
        spacingZ.AddChanged(OnGridChanged);
    }

    /// <summary>
    /// Applies the copies.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
    protected override void OnSaveRequested(object sender, EventArgs e)
    {
        ApplyCopies();
    }

    /// <summary>
    /// Spreads the number of copies over a grid.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
    private void OnCopyCountChanged(object sender, EventArgs e)
    {
        // OnGridChanged and RefreshView set isCollapsed while they write copyCount. Returning here
        // stops that write from re-spreading the count over the grid the user just set.
        if (isCollapsed)
        {
            return;
        }

        // Columns and rows grow in turn until the grid holds at least the requested count. For 5
        // the grid goes 1×0, 1×1, 2×1, 2×2, 3×2 and stops at 6 cells. For 1 it stops at 1×1.
        var step = 0;
        var columns = 0;
        var rows = 0;
        while (columns * rows < copyCount.GetWidth())
        {
            if (step % 2 == 0)
            {
                columns++;
            }
            else
            {
                rows++;
            }

            step++;
        }

        // A 3×2 grid for 5 copies leaves one cell spare. The placement loops stop once copyCount
        // is reached, so spare cells stay empty.
        countX.SetWidth(columns);
        countY.SetWidth(rows);
        // Z is reset to 1, so a spread count only ever fills a single layer.
        countZ.SetWidth(1f);
        RefreshView();
    }

    /// <summary>
    /// Updates the number of copies from the grid.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
    private void OnGridChanged(object sender, EventArgs e)
    {
        // The guard keeps this write from triggering the spreading handler, which would replace
        // the grid the user typed. Each count is truncated before multiplying, e.g. 2.7 becomes 2.
        isCollapsed = true;
        copyCount.SetWidth((int)countX.GetWidth() * (int)countY.GetWidth() *
                                        (int)countZ.GetWidth());
        isCollapsed = false;
        RefreshView();
    }

    /// <summary>
    /// Refreshes the view.
    /// </summary>
    protected override void RefreshView()
    {
        isCollapsed = true;
        SetSecondaryEnabled(SceneState.CountSelectionSize() > 0);
        // This must follow the call above, which activates gridGroup whenever anything is
        // selected. Only mode index 1 leaves the grid group active.
        gridGroup.SetActive(modeSelector.GetChosenIndex() == 1);
        UpdatePreview();
        isCollapsed = false;
        MessageBus.GetInstance().Publish(new OptionFlags());
    }

    /// <summary>
    /// Shows a preview of the copies.
    /// </summary>
    private void UpdatePreview()
    {
        float stepX, stepY, stepZ;
        // The old preview is cleared first, so the early return leaves nothing shown when fewer
        // than 2 copies are requested.
        AppStartup.GetMainWindow().SceneView.ClearPreviewLayers();
        if ((int)copyCount.GetWidth() < 2) return;
        // One box covers the whole selection, and each axis step adds that axis's spacing to a
        // value from it. With 20 and 3, copies land 23 apart.
        var bounds = new BoundingBox2(SceneState.GetSelectionForEdit()).GetSize();
        var sizeX = bounds.X + spacingX.GetWidth();
        var sizeY = bounds.Y + spacingY.GetWidth();
        var sizeZ = bounds.Z + spacingZ.GetWidth();
        stepX = sizeX;
        stepY = sizeY;
        stepZ = sizeZ;
        var placed = 0;
        // Objects times copies. Above 10, each copy is previewed as a moved box instead of the
        // object's first item with a transform.
        var total = SceneState.GetSelectionForEdit().Count * (int)copyCount.GetWidth();
        {
            for (var i = 0; i < (int)countZ.GetWidth(); i++)
            for (var j = 0; j < (int)countY.GetWidth(); j++)
            for (var k = 0; k < (int)countX.GetWidth(); k++)
            {
                // Cell (0,0,0) is the original and is skipped. At most copyCount - 1 cells receive
                // copies, e.g. 4 for a count of 5. Continue does not exit, so the loops still
                // visit every cell.
                if (placed >= (int)copyCount.GetWidth() - 1 || k + j + i <= 0)
                {
                    continue;
                }

                {
                    foreach (var stl in SceneState.GetSelectionForEdit())
                    {
                        var vec = new Vector33(stepX * k, stepY * j, stepZ * i);
                        // First throws if the object yields an empty sequence.
                        var face = stl.GetAllMeshes().First();
                        if (total > 10)
                        {
                            var clone = new BoundingBox2(stl.GetSecondaryBounds().GetMin(), stl.GetSecondaryBounds().GetMax());
                            clone.Translate(vec);
                            AppStartup.GetMainWindow().SceneView.AddGrayItem(clone);
                        }
                        else
                        {
                            AppStartup.GetMainWindow().SceneView.AddBannerMesh(face, Matrix42.CreateTranslation(vec));
                        }
                    }
                }
                // Counts cells, not objects, so a cell with three selected objects still counts
                // once.
                placed++;
            }
        }
    }

    /// <summary>
    /// Creates the copies.
    /// </summary>
    private void ApplyCopies()
    {
        // Below 2 there is nothing to add beyond the original, so an error is reported and no
        // copies are made.
        if (copyCount.GetWidth() < 2)
        {
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.rgv());
            return;
        }

        // More than one Z layer is refused if any selected item has only a drawable.
        if ((int)countZ.GetWidth() > 1 && SceneState.GetSelectionForEdit().Count(item => item.HasOnlyDrawable()) > 0)
        {
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.rgw());
            return;
        }

        // Both early returns come before this call, so no path leaves this mode set without the
        // SetModeOne call at the end.
        SelectionHelper.SetModeThree();
        var bb = new BoundingBox2(SceneState.GetSelectionForEdit()).GetSize();
        float stepX, stepY, stepZ;
        var sizeX = bb.X + spacingX.GetWidth();
        var sizeY = bb.Y + spacingY.GetWidth();
        var sizeZ = bb.Z + spacingZ.GetWidth();
        stepX = sizeX;
        stepY = sizeY;
        stepZ = sizeZ;
        var created = 0;
        // Every copy is collected into this single group, which goes to the undo history in one
        // call.
        var duplicates = new CompositeGroup();
        for (var i = 0; i < (int)countZ.GetWidth(); i++)
        for (var j = 0; j < (int)countY.GetWidth(); j++)
        for (var k = 0; k < (int)countX.GetWidth(); k++)
        {
            if (created >= (int)copyCount.GetWidth() - 1 || k + j + i <= 0)
                continue;
            foreach (var source in SceneState.GetSelectionForEdit())
            {

                // The checkbox is read for each object. Linked copies hold the source plus an
                // offset, while plain copies are independent clones moved by the same offset.
                if (linkedCopyCheckBox.IsBoxChecked())
                {
                    var linkedCopy = new FCore.fobject.FLinkedCopy(source,
                        new Vector33(stepX * k, stepY * j, stepZ * i));
                    duplicates.AddChild(new LinkedCopyEntry(linkedCopy));
                }
                else
                {
                    var copy = source.CloneGroup();
                    copy.Translate(stepX * k, stepY * j, stepZ * i);
                    duplicates.AddChild(new ModelRegistrar(copy));
                }
            }

            created++;
        }

        SceneState.undoHistory.RunStep(duplicates);
        SelectionHelper.SetModeOne();
        AppHost.log.Refresh(new EventArgs());
        RefreshView();
    }

    /// <summary>
    /// Releases the panel and clears the preview.
    /// </summary>
    public override void Dispose()
    {
        // After the base dispose, the preview is cleared and listeners are notified, so no preview
        // copies remain once the panel closes.
        base.Dispose();
        AppStartup.GetMainWindow().SceneView.ClearPreviewLayers();
        MessageBus.GetInstance().Publish(new OptionFlags());
    }

    /// <summary>
    /// Enables or disables the groups.
    /// </summary>
    /// <param name="enabled">if set to <c>true</c> the groups are enabled.</param>
    protected override void SetSecondaryEnabled(bool enabled)
    {
        // RefreshView runs this before applying the mode rule, so the grid group's final state
        // depends on the mode as well.
        base.SetSecondaryEnabled(enabled);
        countGroup.SetActive(enabled);
        gridGroup.SetActive(enabled);
    }
}
