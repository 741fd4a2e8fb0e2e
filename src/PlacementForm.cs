/*
 * Shows every model the given importers read as a row of controls, and places the checked models
 * through a background worker. The constructor flattens each importer's imported objects into
 * entries and builds one control of each kind per entry in the same order, so row index i
 * addresses entries[i] in every list. RefreshEntries sets the status icons when the form opens and
 * on each object selection event. Apply copies the edited row values into the checked entries,
 * stores a new ImportWorker in AppSettings and starts it. The worker reports through OnProgress
 * and OnCompleted, which update controls through Profiler.RunOnUi. The selection subscription is
 * keyed by this instance's id and removed in OnPrimaryChanged and OnSecondaryChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class PlacementForm : ChartViewBase
{
    /// <summary>
    /// Flattened in importer order, then in each importer's object order. The seven control lists
    /// below are filled in this same order.
    /// </summary>
    private System.Collections.Generic.List<PlacementEntry> entries;
    /// <summary>
    /// All three icons are 16 pixels. Every row starts with infoImage until RefreshEntries finds a
    /// single FaceMesh for it.
    /// </summary>
    private SkiaSharp.SKBitmap infoImage, missingImage, validImage;
    private IRootNode rootNode;
    private IDisplaySettings organizerLabel;
    private IDisplaySettings distinctionLabel;
    /// <summary>
    /// Parallel to entries: OnRowToggled, RefreshEntries and Apply all address a row's controls by
    /// the entry's index.
    /// </summary>
    private System.Collections.Generic.List<IImageToggle> rowToggles;
    private System.Collections.Generic.List<IScalableItem> levelControls;
    private System.Collections.Generic.List<IToggleItem> nameControls;
    private System.Collections.Generic.List<IColorItem> drawingLabels;
    private System.Collections.Generic.List<IColorItem> exportLabels;
    // Icons that mark entries whose file could not be found
    private System.Collections.Generic.List<IImageStyle> statusIcons;
    private System.Collections.Generic.List<IFloatItem> ratioControls;
    private INamedItem remainingList;
    private INamedItem allList;
    private IDisplaySettings remainingLabel;
    /// <summary>
    /// This value, together with the two check boxes below, is handed to ImportWorker in Apply.
    /// </summary>
    private IEnumOption<FCore.code.ImportPartPlacement> placementOption;
    /// <summary>
    /// bundleParts ("Linked copies") starts unchecked and bundleCollection ("Repair meshes with
    /// errors") starts checked.
    /// </summary>
    private IImageToggle bundleParts, bundleCollection;
    // Progress bar that shows how the work proceeds
    private IIntSettings progressBar;

    /// <summary>
    /// One row per model the importers read: a toggle (place it or not), its mesh status, name,
    /// number of instances, scale ratio, size and source file. Below the rows sit the placement
    /// options and the progress bar. The window's Next step runs Apply and its close check runs
    /// CanFinish.
    /// </summary>
    public PlacementForm(List<ModelImporter> documents, ItemEventArgs model)
        : base(model, "Placement", true, true, false)
    {
        entries = new List<PlacementEntry>();
        foreach (ModelImporter importer in documents)
        {
            foreach (FCore.objects.RenderContext item in importer.importedObjects)
            {
                entries.Add(new PlacementEntry(item, importer));
            }
        }
        infoImage = IconCache.GetIcon(typeof(StatusIcon), 16);
        missingImage = IconCache.GetIcon(typeof(AlertIcon), 16);
        validImage = IconCache.GetIcon(typeof(TickMarkPainter), 16);

        ToolkitFactory f = AppHost.ControlToolkit;
        BuildChart(true);
        Model.SetHeight(500);
        rowToggles = new List<IImageToggle>();
        levelControls = new List<IScalableItem>();
        nameControls = new List<IToggleItem>();
        drawingLabels = new List<IColorItem>();
        exportLabels = new List<IColorItem>();
        statusIcons = new List<IImageStyle>();
        ratioControls = new List<IFloatItem>();

        organizerLabel = f.CreateSelectableItem(null);
        // Seven column widths for toggle, status, name, count, scale, size and file. Each later
        // SetOptions call adds one row in this column order.
        organizerLabel.SetPalette(new float[] { 6f, 6f, 26f, 12f, 14f, 18f, 18f });
        organizerLabel.SetOptions(new object[] { string.Empty, string.Empty, "Name", "Count", "Scale", "Size", "File" });
        foreach (PlacementEntry entry in entries)
        {
            // Each control gets a fresh Guid as its key so that keys never clash between rows. The
            // toggle starts checked, so every model is selected by default.
            IImageToggle toggle = f.CreateTextItem(Guid.NewGuid().ToString(), string.Empty, true);
            IImageStyle status = f.CreatePictureBox(16, 16, infoImage, null, null);
            IToggleItem name = f.CreateKeyValue(Guid.NewGuid().ToString(), entry.GetName());
            // Count runs from 1 to 1000 in steps of 1, and scale from 0.01 to 100 in steps of
            // 0.01; both start at 1.
            IScalableItem level = f.CreateNumericUpDown(Guid.NewGuid().ToString(), 1, 1, 1000, 1, string.Empty);
            IFloatItem ratio = f.CreateUnitInput(Guid.NewGuid().ToString(), 1f, 0.01f, 100f, 0.01f, "x");
            BoundingBox box = entry.Model.GetSecondaryBox();
            // A model without a secondary box falls back to Vector3.Zero2. For a size of 12.34, 5
            // and 7.06, the label reads "12.3 x 5.0 x 7.1 mm".
            Vector3 size = box != null ? box.GetSize() : Vector3.Zero2;
            IColorItem drawing = f.CreateThemedLabel(size.X.ToString("0.0") + " x " + size.Y.ToString("0.0") + " x " + size.Z.ToString("0.0") + " mm");
            IColorItem export = f.CreateThemedLabel(entry.Importer.GetFileName());
            rowToggles.Add(toggle);
            statusIcons.Add(status);
            nameControls.Add(name);
            levelControls.Add(level);
            ratioControls.Add(ratio);
            drawingLabels.Add(drawing);
            exportLabels.Add(export);
            organizerLabel.SetOptions(new object[] { toggle, status, name, level, ratio, drawing, export });
        }
        // The title counts all entries, so three entries give "3 models".
        allList = f.CreateContainer(entries.Count.ToString() + " models");
        allList.AddChild(organizerLabel);
        rootNode = f.CreateCounter(300);
        rootNode.AddChild(allList);

        placementOption = f.CreateEnumComboBox<FCore.code.ImportPartPlacement>("Placement");
        bundleParts = f.CreateTextItem(Guid.NewGuid().ToString(), "Linked copies", false);
        bundleCollection = f.CreateTextItem(Guid.NewGuid().ToString(), "Repair meshes with errors", true);
        progressBar = f.CreateProgressIndicator();
        // A single full-width column whose four rows are the placement choice, the two check boxes
        // and the progress bar.
        distinctionLabel = f.CreateSelectableItem(null);
        distinctionLabel.SetPalette(new float[] { 100f });
        distinctionLabel.SetOptions(new object[] { placementOption });
        distinctionLabel.SetOptions(new object[] { bundleParts });
        distinctionLabel.SetOptions(new object[] { bundleCollection });
        distinctionLabel.SetOptions(new object[] { progressBar });
        remainingList = f.CreateContainer("Options");
        remainingList.AddChild(distinctionLabel);
        remainingLabel = f.CreateSelectableItem(null);
        remainingLabel.SetPalette(new float[] { 100f });
        remainingLabel.SetOptions(new object[] { remainingList });

        // Handlers are attached after all toggles exist, since AttachRowHandlers walks rowToggles
        // as it is at that moment.
        AttachRowHandlers();
        ((ISceneNode)Model).AddChildren(new IPropertyBag[] { rootNode, remainingLabel, layout });
        Model.AddNextHandler(new Func<bool>(Apply));
        Model.AddCloseHandler(new Func<bool>(CanFinish));
        // The subscription is keyed by GetInstanceId, which is the key that OnPrimaryChanged and
        // OnSecondaryChanged unsubscribe with.
        EventBus.Registry().Subscribe<ObjectSelectionEventArgs>(new Action<ObjectSelectionEventArgs>(OnSelectionChanged), GetInstanceId());
        // Sets the status icons once on opening, before any selection event arrives.
        RefreshEntries();
    }

    // Lets every row toggle switch the controls of its row.
    private void AttachRowHandlers()
    {
        foreach (IImageToggle toggle in rowToggles)
        {
            toggle.AddLoadedHandler(new EventHandler(OnRowToggled));
        }
    }

    // Copies the current state of the row toggle onto the other controls of that row.
    private void OnRowToggled(object sender, EventArgs e)
    {
        if (sender == null)
        {
            return;
        }
        // The toggle's position in rowToggles is the row index into every parallel list. A sender
        // that is not one of the row toggles is ignored.
        int row = rowToggles.IndexOf((IImageToggle)sender);
        if (row == -1)
        {
            return;
        }
        bool isChecked = rowToggles[row].IsChecked();
        levelControls[row].IsActive(isChecked);
        nameControls[row].IsActive(isChecked);
        ratioControls[row].IsActive(isChecked);
        exportLabels[row].IsActive(isChecked);
        drawingLabels[row].IsActive(isChecked);
        statusIcons[row].IsActive(isChecked);
    }

    private void OnSelectionChanged(ObjectSelectionEventArgs e)
    {
        RefreshEntries();
    }

    // Checks the file of every entry and sets the matching status icon.
    private void RefreshEntries()
    {
        // Counted for every entry, including skipped ones, so index stays equal to the entry's
        // row.
        int index = 0;
        foreach (PlacementEntry entry in entries)
        {
            // Only entries whose item has exactly one child that is a FaceMesh get a status. All
            // others keep the icon they had.
            if (!entry.Item.IsEmpty() && entry.Item.GetChildren().Count == 1)
            {
                FaceMesh mesh = entry.Item.GetChildren()[0] as FaceMesh;
                if (mesh != null)
                {
                    // A mesh with a report is marked invalid, shows the alert icon and carries the
                    // report text as its tag. Otherwise it is marked valid with the tick icon and
                    // an empty tag.
                    if (mesh.HasReport())
                    {
                        entry.SetValid(new bool?(false));
                        statusIcons[index].Image(missingImage);
                        statusIcons[index].Tag(mesh.BuildReport(true));
                    }
                    else
                    {
                        entry.SetValid(new bool?(true));
                        statusIcons[index].Image(validImage);
                        statusIcons[index].Tag(string.Empty);
                    }
                    // Every entry that reaches this point has Checked cleared, whatever its mesh
                    // state.
                    entry.Checked = false;
                    Model.UpdateItem(statusIcons[index]);
                }
            }
            index++;
        }
        // True only when no entry still has Checked set; the primary button is then enabled and
        // shows the ready text.
        if (entries.Count(e => !e.Checked) == entries.Count)
        {
            primarySeries.IsActive(true);
            primarySeries.SetText(ResourceStrings2.ReadyText());
        }
    }

    protected override void OnPrimaryChanged(object sender, EventArgs e)
    {
        // Ends the selection subscription made in the constructor, so OnSelectionChanged no longer
        // runs.
        IComponentRegistry registry = EventBus.Registry();
        registry.Unsubscribe(GetInstanceId());
    }

    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
        IComponentRegistry registry = EventBus.Registry();
        registry.Unsubscribe(GetInstanceId());
    }

    /// <summary>
    /// Starts the background work for the entries of all checked rows.
    /// </summary>
    public bool Apply()
    {
        // Get the entries of the checked rows
        List<PlacementEntry> selected = new List<PlacementEntry>();
        // Relies on rowToggles having exactly one toggle per entry, in the same order.
        for (int i = 0; i < entries.Count; i++)
            if (rowToggles[i].IsChecked())
            {
                // The edited name, scale and count are written back into the entry before it goes
                // to the worker, so unchecked rows keep their previous values.
                entries[i].SetName(nameControls[i].Heading());
                entries[i].SetRatio(ratioControls[i].Ratio());
                entries[i].SetLevel(levelControls[i].Level());
                selected.Add(entries[i]);
            }

        // With nothing checked, a message is shown and no worker is created.
        if (selected.Count == 0)
        {
            AppHost.Instance().ShowMessage(ResourceStrings2.NoSelectionText(), ResourceStrings2.NoSelectionText());
            return false;
        }

        // The worker is kept in AppSettings, which is where CanFinish and OnCompleted look it up.
        // OnCompleted and OnProgress are its callbacks.
        AppSettings.SetWorker(new ImportWorker(selected, new NotifyHandler(OnCompleted), new LogCallback(OnProgress), bundleParts.IsChecked(), placementOption.GetValue(), bundleCollection.IsChecked()));
        AppSettings.GetWorker().Start(false); // Start the work in the background worker
        // Stays disabled until OnCompleted or a confirmed cancel in CanFinish changes it.
        primarySeries.IsActive(false);
        Model.AllowRemoval(false); // Blocks removing in the UI

        // Both paths of Apply return false.
        return false;
    }

    // Asks to stop running work; returns true when nothing is running.
    public bool CanFinish()
    {
        // While the worker is busy, the close check always returns false. A confirmed cancel
        // disables both buttons, allows removal again and cancels the worker.
        if (AppSettings.GetWorker() != null && AppSettings.GetWorker().IsBusy())
        {
            if (AppHost.Instance().Confirm(ResourceStrings2.CancelQuestion(), ResourceStrings2.CancelQuestion()))
            {
                secondarySeries.IsActive(false);
                primarySeries.IsActive(false);
                Model.AllowRemoval(true);
                AppSettings.GetWorker().Cancel();
            }
            return false;
        }
        return true;
    }

    // Shows the current state of the work
    private void OnProgress(string name, int current, int total, string warning)
    {
        // All control changes are passed to Profiler.RunOnUi rather than made directly in the
        // callback.
        Profiler.RunOnUi(() =>
        {
            // Advance the progress bar
            progressBar.Spacing(MathUtil.ToPercent(current, total));
            // The state text is made of current and total, formatted with a resource format
            // string, then resource separators and the model name.
            categoryAxis.SetText(current.ToString(ResourceStrings.GetString(1582537842)) + ResourceStrings.GetString(1582503838) + total.ToString(ResourceStrings.GetString(1582537842)) + ResourceStrings.GetString(1582377204) + name);
            // Shows any warning that came up
            if (!string.IsNullOrEmpty(warning))
            {
                // Appends the warning to the text just set, after another separator.
                categoryAxis.SetText(categoryAxis.Heading() + ResourceStrings.GetString(1582377204) + warning);
            }
        });
    }

    // Shows the result of the work
    private void OnCompleted(bool keepOpen, string message)
    {
        Profiler.RunOnUi(() =>
        {
            // Reset the state text and the progress bar
            progressBar.Spacing(0);
            categoryAxis.SetText(string.Empty);
            // Finish runs with the message before the worker reference is cleared. The
            // null-conditional skips it when no worker is stored.
            AppSettings.GetWorker()?.Finish(message);
            AppSettings.SetWorker(null); // Remove the background worker
            // Release the buttons
            secondarySeries.IsActive(true);
            primarySeries.IsActive(true);
            Model.AllowRemoval(true);
            // Announces a change through the event bus, with all six flags set.
            EventBus.Registry().Register<ChangedMessage>(new ChangedMessage(true, true, true, true, true, true));
            // Close the window unless it should stay open
            if (!keepOpen)
            {
                Model.Close();
            }
        });
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}
