using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class PlacementForm : ChartViewBase
{
    /// <summary>
    /// Rows are matched by index, so entries, rowToggles and every per-row control list must have
    /// the same order and length.
    /// </summary>
    private System.Collections.Generic.List<PlacementEntry> entries;
    private SkiaSharp.SKBitmap infoImage, missingImage, validImage;
    private IRootNode rootNode;
    private IDisplaySettings organizerLabel;
    private IDisplaySettings distinctionLabel;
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
    private IEnumOption<FCore.code.ImportPartPlacement> placementOption;
    private IImageToggle bundleParts, bundleCollection;
    // Progress bar that shows how the work proceeds
    private IIntSettings progressBar;

    // Lets every row toggle switch the controls of its row.
    private void AttachRowHandlers()
    {
        // Uses AddLoadedHandler, so each row's controls follow its toggle through OnRowToggled.
        foreach (IImageToggle toggle in rowToggles)
        {
            toggle.AddLoadedHandler(new EventHandler(OnRowToggled));
        }
    }

    // Copies the current state of the row toggle onto the other controls of that row.
    private void OnRowToggled(object sender, EventArgs e)
    {
        // A sender that is not one of the row toggles is ignored, so a stray event changes
        // nothing.
        if (sender == null)
        {
            return;
        }
        int row = rowToggles.IndexOf((IImageToggle)sender);
        if (row == -1)
        {
            return;
        }
        // The toggle state is copied to all six row controls, so a cleared row cannot be edited.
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
        int index = 0;
        foreach (PlacementEntry entry in entries)
        {
            // Only entries with exactly one child are checked; others keep their previous status
            // and icon.
            if (!entry.Item.IsEmpty() && entry.Item.GetChildren().Count == 1)
            {
                FaceMesh mesh = entry.Item.GetChildren()[0] as FaceMesh;
                if (mesh != null)
                {
                    if (mesh.IsFileMissing())
                    {
                        // A missing file marks the entry invalid and stores the path in the icon
                        // tag; a found file clears the tag.
                        entry.SetValid(new bool?(false));
                        statusIcons[index].Image(missingImage);
                        statusIcons[index].Tag(mesh.GetFilePath(true));
                    }
                    else
                    {
                        entry.SetValid(new bool?(true));
                        statusIcons[index].Image(validImage);
                        statusIcons[index].Tag(string.Empty);
                    }
                    entry.Checked = false;
                    Model.UpdateItem(statusIcons[index]);
                }
            }
            // The index advances for skipped entries too, keeping it in step with the status
            // icons.
            index++;
        }
        // The primary button is re-enabled only when no entry is checked; with no entries at all
        // this also holds.
        if (entries.Count(e => !e.Checked) == entries.Count)
        {
            primarySeries.IsActive(true);
            primarySeries.SetText(ResourceStrings2.ReadyText());
        }
    }

    protected override void OnPrimaryChanged(object sender, EventArgs e)
    {
        IComponentRegistry registry = EventBus.Registry();
        registry.MarkChanged(GetInstanceId());
    }

    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
        IComponentRegistry registry = EventBus.Registry();
        registry.MarkChanged(GetInstanceId());
    }

    /// <summary>
    /// Starts the background work for the entries of all checked rows.
    /// </summary>
    public bool Apply()
    {
        // Get the entries of the checked rows
        List<PlacementEntry> selected = new List<PlacementEntry>();
        // Name, ratio and level are read from the row controls only for checked rows; unchecked
        // entries keep their old values.
        for (int i = 0; i < entries.Count; i++)
            if (rowToggles[i].IsChecked())
            {
                entries[i].SetName(nameControls[i].Heading());
                entries[i].SetRatio(ratioControls[i].Ratio());
                entries[i].SetLevel(levelControls[i].Level());
                selected.Add(entries[i]);
            }

        if (selected.Count == 0)
        {
            AppHost.Instance().ShowMessage(ResourceStrings2.NoSelectionText(), ResourceStrings2.NoSelectionText());
            return false;
        }

        // The worker is stored globally so CanFinish and OnCompleted can reach it after this
        // method returns.
        AppSettings.SetWorker(new ImportWorker(selected, new NotifyHandler(OnCompleted), new LogCallback(OnProgress), bundleParts.IsChecked(), placementOption.GetValue(), bundleCollection.IsChecked()));
        AppSettings.GetWorker().Start(false); // Start the work in the background worker
        primarySeries.IsActive(false);
        Model.AllowRemoval(false); // Blocks removing in the UI

        // Returns false even when work starts, so the dialog stays open; OnCompleted closes it
        // later.
        return false;
    }

    // Asks to stop running work; returns true when nothing is running.
    public bool CanFinish()
    {
        // While the worker is busy this returns false even after a confirmed cancel; completion
        // then runs through OnCompleted.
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
        // The worker reports from the background, so UI updates are sent to the UI thread.
        Profiler.RunOnUi(() =>
        {
            // Advance the progress bar
            progressBar.Spacing(MathUtil.ToPercent(current, total));
            categoryAxis.SetText(current.ToString(ResourceStrings.GetString(1582537842)) + ResourceStrings.GetString(1582503838) + total.ToString(ResourceStrings.GetString(1582537842)) + ResourceStrings.GetString(1582377204) + name);
            // Shows any warning that came up
            if (!string.IsNullOrEmpty(warning))
            {
                // The warning is added after the progress text, so it shows only until the next
                // report.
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
            // The worker may already be cleared, so the null check keeps a late completion from
            // throwing.
            AppSettings.GetWorker()?.Finish(message);
            AppSettings.SetWorker(null); // Remove the background worker
            // Release the buttons
            secondarySeries.IsActive(true);
            primarySeries.IsActive(true);
            Model.AllowRemoval(true);
            // Sent with every flag set so that listeners refresh everything the job may have
            // changed.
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
