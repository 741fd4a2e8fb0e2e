/*
 * Holds three icon drawers that paint shapes at coordinates given as fractions between 0 and 1. It
 * also holds ChunkCollection, a list of chunks with overlap, removal and island-size tests; the
 * NestingJobPage batch dialog; and ThumbnailListItem, a list-view row that carries a tag, a
 * thumbnail and texts. In the dialog, per-row controls are kept in parallel lists that
 * StartNesting reads by index to build the NestingJob. The job reports back through OnNestProgress
 * and OnNestFinished, which marshal to the UI thread, and OnNestFinished clears the active
 * workspace and restores the controls that StartNesting switched off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using SkiaSharp;

using FCore.objects;
using FCore.pelleria;

internal sealed class TriangleSketch : IconDrawer
{
    protected override void OnPaintContent()
    {
        // Draws a triangle in the top-right corner, with points at (0.6, 0), (1, 0) and (1, 0.4).
        SKPoint[] points = new SKPoint[] { new SKPoint(0.6f, 0), new SKPoint(1, 0), new SKPoint(1, 0.4f) };
        DrawPolygon(points, GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1);

        DrawLine(0.9f, 0.1f, 0.5f, 0.5f, GetContrastColor(), 4);

        DrawText(GetContrastColor(), EncodedStringTable.LookupString(-2032511765), 0, 0, 1, false);

        // The dot and the asterisk share the centre (0.3, 0.7) and size 0.6, and the asterisk is
        // drawn second so it sits on top.
        DrawDot(new SKPoint(0.3f, 0.7f), 0.6f, ColorPalette.GetAccentColor(), false);

        DrawAsterisk(new SKPoint(0.3f, 0.7f), 0.6f, GetContrastColor());
    }
}

internal sealed class SegmentedSketch : IconDrawer
{
    protected override void OnPaintContent()
    {
        // Draws three faces whose colours are the stroke paint offset by 60, 30 and 30.
        DrawHexagonFaces(DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), 60), DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), 30), DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), 30));
    }
}

internal sealed class RectangleSketch2 : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRectangle(0, 0, 0.9f, 0.9f, GetContrastColor(), true, 1);

        // The red dot is drawn after the rectangle, so it lies over the rectangle's lower-right
        // area.
        DrawDot(new SKPoint(0.7f, 0.7f), 0.2f, SKColors.Red, false);
    }
}

public sealed class ChunkCollection
{
    public List<Chunk> Items = new List<Chunk>();
    public ChunkCollection() { }

    /// <summary>
    /// Returns false when either collection is empty, because neither loop body runs.
    /// </summary>
    public bool SharesItemWith(ChunkCollection a)
    {
        foreach (Chunk first in Items)
        {
            foreach (Chunk second in a.Items)
            {
                // Compares with ==, so a match follows whatever equality Chunk's == operator
                // gives. The nested loops cost up to Items.Count times a.Items.Count comparisons
                // and stop at the first match.
                if (first == second)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public void RemoveItemsFrom(ChunkCollection a)
    {
        // Removes each chunk listed in a from this list through ListUtil.RemoveItem.
        foreach (Chunk item in a.Items)
        {
            ListUtil.RemoveItem(Items, item);
        }
    }

    /// <summary>
    /// Returns true when the largest chunk area reaches the island minimum from the scene settings.
    /// For example, areas 3 and 8 against a minimum of 5 give a maximum of 8, so the collection
    /// passes, and a maximum equal to the minimum also passes. An empty collection fails before Max
    /// is reached, since Max throws on an empty sequence.
    /// </summary>
    public bool MeetsIslandMinimum()
    {
        if (Items.Count < 1)
        {
            return false;
        }

        if (Items.Max(s => s.GetArea()) < SceneState.GetSettings().IslandMinimumSize)
        {
            return false;
        }

        return true;
    }
}

internal sealed class NestingJobPage : PanelBase
{
    /// <summary>
    /// nestItems, itemChecks, itemNames, itemDistances, itemOptimizations and itemProfiles are all
    /// appended in the same loop iteration, so index i of each list refers to the same part group.
    /// </summary>
    List<NestItemSettings> nestItems;
    IFrameSettings optionsTable;
    /// <summary>
    /// Controls of the "All" row; changing one copies its value into the matching control of every
    /// row.
    /// </summary>
    CheckBoxInput selectAllCheck;
    DecimalBox distanceAllBox;
    EnumSelector<FCore.pelleria.AutoOrientateOptimization> optimizationAllSelector;
    MachineSelectorBase<FCore.pelleria.SupportProfile> profileAllSelector;
    IFrameSettings itemsTable;
    List<CheckBoxInput> itemChecks;
    List<INamedColorItem> itemNames;
    List<DecimalBox> itemDistances;
    List<EnumSelector<FCore.pelleria.AutoOrientateOptimization>> itemOptimizations;
    List<MachineSelectorBase<FCore.pelleria.SupportProfile>> itemProfiles;

    LabelControl jobGroup;
    LabelControl itemsGroup;

    LabelControl settingsGroup;
    IFrameSettings jobTable;
    IFrameSettings settingsTable;

    /// <summary>
    /// Job settings that StartNesting reads when it builds the job.
    /// </summary>
    ExportModeSource exportModeSelector;

    IFloatSettings spacingInput;

    DecimalBox marginBox;
    EnumSelector<FCore.pelleria.NestOrigin> originSelector;

    CheckBoxInput optionCheck;

    /// <summary>
    /// Set by OnNestProgress and reset to 0 by OnNestFinished.
    /// </summary>
    ProgressBar progressBar;

    /// <summary>
    /// Builds the batch dialog: one row per part group of the scene (take part, spacing,
    /// orientation optimization, support profile) under an "all" row that sets every row at once,
    /// then the job settings (layout mode, spacing, plate margin, origin, irregular shapes) and the
    /// progress bar. OK starts the job and keeps the dialog open; Cancel stops a running job
    /// first.
    /// </summary>
    public NestingJobPage(IPrintMachine window)
        : base(window, "Batch", true, true, false)
    {
        // The same profile list feeds the "All" selector and every row selector, and the "All"
        // selector starts on the first profile, or on null if the list is empty.
        List<FCore.pelleria.SupportProfile> profiles = SceneState.GetMachine().supportprofiles;
        selectAllCheck = AppStartup.Controls.CreateCheckBox("All", "All", true, string.Empty);
        selectAllCheck.AddCheckedChanged(OnSelectAllChanged);
        distanceAllBox = AppStartup.Controls.CreateIntSlider("Spacing", 2, 0, 100, 1, "mm", string.Empty);
        distanceAllBox.AddValueChangedObserver(OnDistanceAllChanged);
        optimizationAllSelector = AppStartup.Controls.CreateEnumSelector<FCore.pelleria.AutoOrientateOptimization>("OptimizeOrientationFor", string.Empty);
        optimizationAllSelector.SetSelected(FCore.pelleria.AutoOrientateOptimization.None);
        optimizationAllSelector.AddSelectedIndexChanged(OnOptimizationAllChanged);
        itemProfiles = new List<MachineSelectorBase<FCore.pelleria.SupportProfile>>();
        // Only the "All" profile selector gets a change callback; the row selectors are created
        // with null.
        profileAllSelector = AppStartup.Controls.CreateValueItem<FCore.pelleria.SupportProfile>(OnProfileAllChanged, nameof(FCore.pelleria.SupportProfile.SName));
        profileAllSelector.FObjects = profiles;
        profileAllSelector.FSelectedObject = profiles.FirstOrDefault();
        optionsTable = AppStartup.Controls.CreateRuleSet(null);
        optionsTable.SetValues(new float[] { 10f, 30f, 20f, 20f, 20f });
        optionsTable.ApplyValues(new object[] { selectAllCheck, string.Empty, distanceAllBox, optimizationAllSelector, profileAllSelector });

        nestItems = new List<NestItemSettings>();
        itemChecks = new List<CheckBoxInput>();
        itemNames = new List<INamedColorItem>();
        itemDistances = new List<DecimalBox>();
        itemOptimizations = new List<EnumSelector<FCore.pelleria.AutoOrientateOptimization>>();
        itemsTable = AppStartup.Controls.CreateRuleSet(null);
        itemsTable.SetValues(new float[] { 10f, 30f, 20f, 20f, 20f });
        // Only groups whose alignment is DisplayLayer.Single get a row, and each row starts
        // checked and takes the "All" row's values at this moment.
        foreach (ObjectGroup group in SceneState.stlObjects.Where(g => g.GetAlignment() == DisplayLayer.Single))
        {
            nestItems.Add(new NestItemSettings { Group = group, Distance = distanceAllBox.GetWidth(), Optimization = optimizationAllSelector.GetSelected(), IsSelected = true });
            itemChecks.Add(AppStartup.Controls.CreateCheckBox(group.Label, string.Empty, true, string.Empty));
            itemNames.Add(AppStartup.Controls.CreateLabel(group.Label));
            itemDistances.Add(AppStartup.Controls.CreateIntSlider("Spacing", distanceAllBox.GetWidth(), 0, 100, 1, "mm", string.Empty));
            EnumSelector<FCore.pelleria.AutoOrientateOptimization> optimization = AppStartup.Controls.CreateEnumSelector<FCore.pelleria.AutoOrientateOptimization>("OptimizeOrientationFor", string.Empty);
            optimization.SetSelected(optimizationAllSelector.GetSelected());
            itemOptimizations.Add(optimization);
            MachineSelectorBase<FCore.pelleria.SupportProfile> profile = AppStartup.Controls.CreateValueItem<FCore.pelleria.SupportProfile>(null, nameof(FCore.pelleria.SupportProfile.SName));
            profile.FObjects = profiles;
            profile.FSelectedObject = profileAllSelector.FSelectedObject;
            itemProfiles.Add(profile);
            itemsTable.ApplyValues(new object[] { itemChecks[itemChecks.Count - 1], itemNames[itemNames.Count - 1], itemDistances[itemDistances.Count - 1], optimization, profile });
        }

        // Mode 0 lays out around the centre, 1 from the chosen origin, 2 leaves the parts where they are.
        exportModeSelector = AppStartup.Controls.CreateImageList("Layout", OnExportModeChanged, new List<string> { "Center", "Origin", "None" });
        // Spacing runs from 0 to 100 in steps of 0.5 with a default of 2, while the margin is an
        // integer from 0 to 100 with a default of 3.
        spacingInput = AppStartup.Controls.CreateSlider("Spacing", 2f, 0f, 100f, 0.5f, "mm", string.Empty);
        marginBox = AppStartup.Controls.CreateIntSlider("Margin", 3, 0, 100, 1, "mm", string.Empty);
        originSelector = AppStartup.Controls.CreateEnumSelector<FCore.pelleria.NestOrigin>("Origin", string.Empty);
        optionCheck = AppStartup.Controls.CreateCheckBox("IrregularShapeNesting", "IrregularShapeNesting", true, string.Empty);
        progressBar = new ProgressIndicator();
        settingsTable = AppStartup.Controls.CreateRuleSet(null);
        settingsTable.SetValues(new float[] { 100f });
        settingsTable.ApplyValues(new object[] { exportModeSelector });
        settingsTable.ApplyValues(new object[] { spacingInput });
        settingsTable.ApplyValues(new object[] { marginBox });
        settingsTable.ApplyValues(new object[] { originSelector });
        settingsTable.ApplyValues(new object[] { optionCheck });
        jobTable = AppStartup.Controls.CreateRuleSet(null);
        jobTable.SetValues(new float[] { 100f });
        jobTable.ApplyValues(new object[] { optionsTable });
        jobTable.ApplyValues(new object[] { itemsTable });

        jobGroup = AppStartup.Controls.CreateGroup("Parts", null);
        jobGroup.SetContent(jobTable);
        itemsGroup = AppStartup.Controls.CreateGroup("Progress", null);
        itemsGroup.SetContent(progressBar);
        settingsGroup = AppStartup.Controls.CreateGroup("Layout", null);
        settingsGroup.SetContent(settingsTable);
        BuildButtons(true);
        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { jobGroup, settingsGroup, itemsGroup, PreviewControl });
        LanguageControl.SetCanSave(StartNesting);
        LanguageControl.SetCanClose(ConfirmStopRunningJob);
        // Syncs the origin selector with the initial layout mode.
        UpdateOriginEnabled();
    }

    /// <summary>Shows the dialog (the name the batch commands call); true while its window is still active.</summary>
    public bool IsOpen()
    {
        ShowDialog();
        return dialogWindow.IsActive();
    }

    protected void UpdateOriginEnabled()
    {
        // The selector is active only in mode 1, the only mode that lays out from the chosen
        // origin.
        originSelector.SetActive(exportModeSelector.GetSelectedIndex() == 1);
    }

    protected override void OnActivated(object a, EventArgs d)
    {
    }

    protected override void OnDeactivated(object a, EventArgs d)
    {
    }

    public bool StartNesting()
    {
        // Only checked rows go into the job, and each one picks up the row's current spacing,
        // optimization and profile name.
        List<NestItemSettings> selected = new List<NestItemSettings> ();

        for (int i = 0; i < nestItems.Count; i++)
        {
            if (itemChecks[i].GetWidth() == true)
            {
                NestItemSettings s = nestItems[i];
                s.Distance = itemDistances[i].GetWidth();
                s.Optimization = itemOptimizations[i].GetSelected();
                s.ProfileName = itemProfiles[i].FSelectedObject.SName;
                s.IsSelected = true;
                selected.Add(s);
            }
        }

        // Every entry added above has IsSelected set, so this fires exactly when no row is
        // checked; the message is shown and no job starts.
        if (selected.Count(s=>s.IsSelected==true) == 0)
        {
            AppStartup.GetErrorLogger().ShowMessage(LocalizedStrings.LocalizedText2902(), LocalizedStrings.LocalizedText2902());
            return false;
        }

        // The layout index maps to the two flags: Center gives true and true, Origin gives true
        // and false, and None gives false and false.
        SceneState.SetActiveWorkspace(new NestingJob(optionCheck.GetWidth(), selected, new ExportContext2(OnNestFinished), new LogCallback(OnNestProgress), 
            exportModeSelector.GetSelectedIndex()!=2,
            exportModeSelector.GetSelectedIndex()==0,
            spacingInput.GetWidth(),
            originSelector.GetSelected(), 
            marginBox.GetWidth()
            ));

        // Runs the job that was just made the active workspace; OnNestFinished undoes the three
        // control changes that follow.
        SceneState.GetActiveWorkspace().Start2(false);

        InstallControl.SetActive(false);

        LanguageControl.SetInteractive(false);

        ProgressControl.SetTitle(LocalizedStrings.StopCaption());

        return false;
    }

    public bool ConfirmStopRunningJob()
    {
        // While a job runs, closing asks first and cancels the job on yes, but returns false
        // either way so the dialog stays open. With no job, or a job that is not running, it
        // returns true.
        if (SceneState.GetActiveWorkspace()!=null)
        {
            if (SceneState.GetActiveWorkspace().IsRunning() == true)
            {
                if (AppStartup.GetErrorLogger().Confirm(LocalizedStrings.StopJobQuestion(), LocalizedStrings.StopJobQuestion()))
                {
                    ProgressControl.SetActive(false);
                    InstallControl.SetActive(false);

                    LanguageControl.SetInteractive(true);

                    SceneState.GetActiveWorkspace().Cancel();
                }

                return false;
            }
        }    
        return true;
    }

    void OnExportModeChanged(object a, EventArgs d)
    {
        UpdateOriginEnabled();
    }

    void OnProfileAllChanged(object a, EventArgs d)
    {
        // Each of these handlers pushes the "All" row's current value into every row control of
        // the same column.
        foreach (MachineSelectorBase<FCore.pelleria.SupportProfile> selector in itemProfiles)
        {
            selector.FSelectedObject = profileAllSelector.FSelectedObject;
        }
    }

    void OnOptimizationAllChanged(object a, EventArgs d)
    {
        foreach (EnumSelector<FCore.pelleria.AutoOrientateOptimization> selector in itemOptimizations)
        {
            selector.SetSelected(optimizationAllSelector.GetSelected());
        }
    }

    void OnDistanceAllChanged(object a, EventArgs d)
    {
        foreach (DecimalBox box in itemDistances)
        {
            box.SetWidth(distanceAllBox.GetWidth());
        }
    }

    void OnSelectAllChanged (object a, EventArgs d)
    {
        foreach (CheckBoxInput check in itemChecks)
        {
            check.SetWidth(selectAllCheck.GetWidth());
        }

    }

    void OnNestProgress(string title, int index, int count, string detail)
    {
        // Job callbacks are posted to the UI thread before they touch any control.
        SelectionHelper.InvokeOnUiThread(() =>
        {
            // Progress is derived from index and count, and the label joins index, count, title
            // and detail with lookup separators, formatting both numbers with a lookup format
            // string.
            progressBar.SetWidth(MathUtil.Percentage(index, count));
            StatusLabel.SetTitle(index.ToString(EncodedStringTable.LookupString(-2032468332)) + EncodedStringTable.LookupString(-2032513870) + count.ToString(EncodedStringTable.LookupString(-2032468332)) + EncodedStringTable.LookupString(-2032651420) + title + EncodedStringTable.LookupString(-2032651420) + detail);
        });
    }

    void OnNestFinished(bool success, string message)
    {
        SelectionHelper.InvokeOnUiThread(() =>
        {
            // Resets progress and status and writes the final message to the job log while the
            // workspace is still set. It then clears the workspace so SceneState reports no active
            // job again.
            progressBar.SetWidth(0);
            StatusLabel.SetTitle(string.Empty);
            SceneState.GetActiveWorkspace()?.WriteLog(message);
            SceneState.SetActiveWorkspace(null);

            ProgressControl.SetActive(true);
            InstallControl.SetActive(true);
            LanguageControl.SetInteractive(true);
            ProgressControl.SetTitle(LocalizedStrings.StartCaption());

            // Broadcasts OptionFlags with all six flags set, then fits the main view.
            MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, true, true, true, true, true));

            AppHost.MainView.FitView(null, null);
        });
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

public sealed class ThumbnailListItem : ListViewItem
{
    /// <summary>
    /// Reached only through GetTagValue and SetTagValue.
    /// </summary>
    object tagValue;

    public Image Thumbnail;
    public string[] SubItemTexts;
    public string Caption;

    public ThumbnailListItem(object a, Image d, string o, string[] t)
    {
        SetTagValue(a);

        Thumbnail = d;
        SubItemTexts = t;
        Caption = o;

        // Text and the first sub-items come from fixed lookup strings, not from Caption, and the
        // extra sub-item is added only when a thumbnail is given.
        this.Text = EncodedStringTable.LookupString(-2032593130);
        this.SubItems.Add(EncodedStringTable.LookupString(-2032593046));
        if (d != null)
        {
            this.SubItems.Add(EncodedStringTable.LookupString(-2032593026));
        }

        // Adds one sub-item per entry in t, numbered from 2, so a t of three entries gives
        // suffixes 2, 3 and 4. t must not be null, since its Length is read.
        for (int i = 2; i <= t.Length + 1; i++)
        {
            this.SubItems.Add(EncodedStringTable.LookupString(-2032593038) + i.ToString());
        }
    }

    public object GetTagValue()
    {
        return tagValue;
    }

    public void SetTagValue(object a)
    {
        tagValue = a;
    }
}
