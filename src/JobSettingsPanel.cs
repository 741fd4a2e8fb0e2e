/*
 * Presents job and nesting settings in three sections and keeps the shared preview rectangle and a
 * target-count status in step with them. On apply it gathers the settings into ExportOptions and
 * starts nesting in the background. Every event handler wired here, including the preferences and
 * units messages from EventBus and the reset button, leads to BuildObjectList. That method
 * recomputes the preview, the enabled states and the status, then publishes a ChangedMessage.
 * ReloadFromModel seeds the offset and spacing inputs from the machine placement, and
 * PatternsBetweens holds the pattern values parsed at apply time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.fobject;
using FCore.pelleria;
using FCore.objects;

internal sealed class JobSettingsPanel : IPresenter
{
    private INamedItem sectionGeneral;
    private IDisplaySettings separatorGeneral;
    private IFloatItem textBoxScale;
    private IImageToggle checkBoxAutoSupport;
    private IImageToggle checkBoxSupportSize;
    private IImageToggle radioButtonCustomSize;
    private IImageToggle toggleAlternate;
    private IIntSetting settingLayoutMode;
    private IEnumOption<NestOrigin> comboboxNestOrigin;
    private IFloatItem textboxObjectRotation;
    private INamedItem sectionSpacing;
    private IDisplaySettings separatorSpacing;
    private IToggleItem textBoxPatterns;
    private INamedItem sectionPatterns;
    private IDisplaySettings separatorPatterns;
    private IFloatItem textBoxNestXSpace;
    private IFloatItem textBoxNestYSpace;
    private IFloatItem textBoxOffsetY;
    private IFloatItem textBoxOffsetX;
    private IImageItem buttonReset;
    /// <summary>
    /// Filled by TryParseValues from the patterns text and handed to ExportOptions.Spacings;
    /// OnApply clears it before each parse.
    /// </summary>
    private List<float> PatternsBetweens = new List<float>();

    public JobSettingsPanel(ISceneNode a) : base(a, ResourceStrings2.JobSettingsTitle(), typeof(JobSettingsIcon))
    {
        // ReloadFromModel writes into the offset and spacing inputs, so those controls must exist
        // before it runs. BuildObjectList runs last, after the subscriptions, to set the initial
        // preview and control states.
        InitializeComponent();
        ReloadFromModel();
        EventBus.GetInstance().Subscribe<ChangedEventArgs>(OnPreferencesChanged, GetLevel());
        EventBus.GetInstance().Subscribe<UnitsChanged>(OnUnitChanged, GetLevel());
        BuildObjectList();
    }

    protected override void BuildLayout()
    {
        LayOutControlRow(true);
        sectionGeneral = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.JobSettingsTitle(), null);
        separatorGeneral = AppHost.ControlToolkit.CreateSelectableItem(null);
        textBoxScale = AppHost.ControlToolkit.CreateUnitInput(nameof(textBoxScale), 1f, 0.01f, 100f, 0.1f);
        checkBoxAutoSupport = AppHost.ControlToolkit.CreateTextItem(nameof(checkBoxAutoSupport), nameof(checkBoxAutoSupport), false);
        checkBoxSupportSize = AppHost.ControlToolkit.CreateTextItem(nameof(checkBoxSupportSize), nameof(checkBoxSupportSize), false);
        radioButtonCustomSize = AppHost.ControlToolkit.CreateTextItem(nameof(radioButtonCustomSize), nameof(radioButtonCustomSize), false);
        toggleAlternate = AppHost.ControlToolkit.CreateTextItem(nameof(toggleAlternate), nameof(toggleAlternate), false);
        // GetValue2 later compares against these three layout modes. Mode 0 allows custom size,
        // and modes 0 and 1 enable the spacing section and compact mode. Mode 1 sets wide mode,
        // and mode 2 disables the alternate toggle.
        settingLayoutMode = AppHost.ControlToolkit.CreateMenu(nameof(settingLayoutMode), null, new List<string> { "0", "1", "2" });
        comboboxNestOrigin = AppHost.ControlToolkit.CreateEnumComboBox<NestOrigin>(nameof(comboboxNestOrigin));
        textboxObjectRotation = AppHost.ControlToolkit.CreateUnitInput(nameof(textboxObjectRotation), 7f, 1f, 360f, 1f);
        separatorGeneral.SetPalette(new float[] { 100f });
        separatorGeneral.SetOptions(new object[] { textBoxScale });
        separatorGeneral.SetOptions(new object[] { checkBoxAutoSupport });
        separatorGeneral.SetOptions(new object[] { checkBoxSupportSize });
        separatorGeneral.SetOptions(new object[] { radioButtonCustomSize });
        separatorGeneral.SetOptions(new object[] { toggleAlternate });
        separatorGeneral.SetOptions(new object[] { settingLayoutMode });
        separatorGeneral.SetOptions(new object[] { comboboxNestOrigin });
        separatorGeneral.SetOptions(new object[] { textboxObjectRotation });
        sectionGeneral.AddChild(separatorGeneral);
        sectionSpacing = AppHost.ControlToolkit.CreateContainer(nameof(sectionSpacing), null);
        separatorSpacing = AppHost.ControlToolkit.CreateSelectableItem(null);
        textBoxOffsetX = AppHost.ControlToolkit.CreateUnitInput(nameof(textBoxOffsetX), 0f, -10000f, 10000f, 1f, "mm");
        textBoxOffsetY = AppHost.ControlToolkit.CreateUnitInput(nameof(textBoxOffsetY), 0f, -10000f, 10000f, 1f, "mm");
        textBoxNestXSpace = AppHost.ControlToolkit.CreateUnitInput(nameof(textBoxNestXSpace), 0f, 0f, 10000f, 1f, "mm");
        textBoxNestYSpace = AppHost.ControlToolkit.CreateUnitInput(nameof(textBoxNestYSpace), 0f, 0f, 10000f, 1f, "mm");
        buttonReset = AppHost.ControlToolkit.CreateImageButton(null, ResourceStrings2.ResetValuesText());
        separatorSpacing.SetPalette(new float[] { 100f });
        separatorSpacing.SetOptions(new object[] { textBoxOffsetX });
        separatorSpacing.SetOptions(new object[] { textBoxOffsetY });
        separatorSpacing.SetOptions(new object[] { textBoxNestXSpace });
        separatorSpacing.SetOptions(new object[] { textBoxNestYSpace });
        separatorSpacing.SetOptions(new object[] { buttonReset });
        sectionSpacing.AddChild(separatorSpacing);
        sectionPatterns = AppHost.ControlToolkit.CreateContainer(nameof(sectionPatterns), null);
        separatorPatterns = AppHost.ControlToolkit.CreateSelectableItem(null);
        textBoxPatterns = AppHost.ControlToolkit.CreateKeyValue(nameof(textBoxPatterns), string.Empty);
        separatorPatterns.SetPalette(new float[] { 100f });
        separatorPatterns.SetOptions(new object[] { textBoxPatterns });
        sectionPatterns.AddChild(separatorPatterns);
        BindingManager.AddChildren(new IPropertyBag[] { sectionGeneral, sectionSpacing, sectionPatterns, ControlRow });
    }

    protected override void WireEvents()
    {
        // Changes to spacing, offset and layout mode, and the auto-support load, each rebuild the
        // preview. No handlers are attached here for scale, rotation, origin, support size, custom
        // size, alternate or the patterns text.
        textBoxNestYSpace.AddScaleChangedHandler(textBoxNestYSpace_ScaleChanged);
        textBoxNestXSpace.AddScaleChangedHandler(delegate (object a, EventArgs d)
        {
            BuildObjectList();
        });
        textBoxOffsetY.AddScaleChangedHandler(delegate (object a, EventArgs d)
        {
            BuildObjectList();
        });
        textBoxOffsetX.AddScaleChangedHandler(delegate (object a, EventArgs d)
        {
            BuildObjectList();
        });
        checkBoxAutoSupport.AddLoadedHandler(checkBoxAutoSupport_Loaded);
        settingLayoutMode.AddChangedHandler(delegate (object a, EventArgs d)
        {
            BuildObjectList();
        });
        buttonReset.AddClickedHandler(buttonReset_Clicked);
    }

    private void buttonReset_Clicked(object sender, EventArgs e)
    {
        // Reset restores only the offset and spacing inputs from the machine placement; the other
        // controls keep their values.
        ReloadFromModel();
        BuildObjectList();
    }

    public bool TryParseValues(string lineBetweens)
    {
        // Empty input counts as valid and leaves PatternsBetweens as it is, which after OnApply's
        // Clear is an empty list.
        if (string.IsNullOrEmpty(lineBetweens))
        {
            return true;
        }

        // Parsing uses the current culture and the default float styles, so spaces around a piece
        // are accepted but an empty piece is not. With '.' as the decimal separator, "1.5, 2"
        // gives [1.5, 2] while "1,,2" fails. On a failure the method returns at once and the list
        // keeps the values read before it, so "1.5,2,x" leaves [1.5, 2].
        string[] vals = lineBetweens.Split(',', StringSplitOptions.None);
        PatternsBetweens = new List<float>();
        foreach (string v in vals)
        {
            float t;
            if (!float.TryParse(v, out t))
                return false;

            PatternsBetweens.Add(t);
        }

        return true;
    }

    protected override void OnApply(object a, EventArgs d)
    {
        PatternsBetweens.Clear();
        // Invalid pattern text is logged together with that text, and apply stops before any
        // option or preview is changed.
        if (!TryParseValues(textBoxPatterns.Heading()))
        {
            AppHost.GetLog().AddMessage(ResourceStrings2.InvalidInput() + ResourceStrings.GetString(1582503551) + textBoxPatterns.Heading());
            return;
        }

        if (!Starting)
        {
            // The rotation input is truncated to an int, so 7.9 becomes 7. With auto support
            // checked it is replaced by 1, and in that case BuildObjectList also disables the
            // rotation input.
            int rotation = (int)textboxObjectRotation.Ratio();
            if (checkBoxAutoSupport.IsChecked())
            {
                rotation = 1;
            }

            // The preview rectangle is set from the inputs as they are at apply time and stays in
            // place until OnExportFinished clears it.
            AppSettings.SetPreviewRect(new Rect(textBoxOffsetX.Ratio(), textBoxOffsetY.Ratio(), textBoxNestXSpace.Ratio(), textBoxNestYSpace.Ratio()));

            ExportOptions options = new ExportOptions();
            options.AutoSupport = checkBoxAutoSupport.IsChecked();
            options.Rotation = rotation;
            options.NestOrigin = comboboxNestOrigin.SelectedValue();
            options.Scale = textBoxScale.Ratio();
            options.UseSupports = checkBoxSupportSize.IsChecked();
            options.OffsetX = textBoxOffsetX.Ratio();
            // End coordinates are offset plus spacing: an X offset of 10 and an X spacing of 50
            // give EndX = 60.
            options.EndX = options.OffsetX + textBoxNestXSpace.Ratio();
            options.OffsetY = textBoxOffsetY.Ratio();
            options.EndY = options.OffsetY + textBoxNestYSpace.Ratio();
            // Layout mode maps to two flags: mode 0 gives compact only, mode 1 gives compact and
            // wide, and mode 2 gives neither.
            options.CompactMode = settingLayoutMode.GetValue2() < 2;
            options.WideMode = settingLayoutMode.GetValue2() == 1;
            options.CustomSize = radioButtonCustomSize.IsChecked();
            options.Spacings = PatternsBetweens;
            options.Alternate = toggleAlternate.IsChecked();

            // If any model or copy is selected, nesting is limited to the selection; with nothing
            // selected, all models and all copies are used.
            if (AppSettings.GetSelectedModelCount() + AppSettings.GetSelectedCopyCount() > 0)
            {
                options.Models = AppSettings.GetSelectedModels();
                options.Copies = AppSettings.GetSelectedCopies();
            }
            else
            {
                options.Models = AppSettings.GetModels().ToList();
                options.Copies = AppSettings.GetCopies().ToList();
            }

            BeginWork();
            // Any result other than BackgroundWorkStarted goes straight to the completion handler
            // with null, so on this path BeginWork is still followed by a completion call.
            if (CommandRegistry.NestPartsCommand.StartNesting(new LogCallback(ReportProgress), new NotifyHandler(OnExportFinished), options, false) != CommandResult.BackgroundWorkStarted)
            {
                ImportThread_RunWorkerCompleted(null);
                return;
            }
        }
        else
        {
            // While Starting is set, apply calls ThreadCanceled instead of starting another nest.
            ThreadCanceled();
        }
    }

    private void OnExportFinished(bool a, string d)
    {
        // Once the export finishes with its message, the preview rectangle set at apply time is
        // cleared and ExceptionMessageErr gets null; all three steps run inside Profiler.Run.
        Profiler.Run(delegate
        {
            AppSettings.GetActiveExport().Finish(d);
            AppSettings.SetPreviewRect(null);
            ExceptionMessageErr(null);
        }
        );
    }

    private void OnPreferencesChanged(ChangedEventArgs a)
    {
        BuildObjectList();
    }

    private void OnUnitChanged(UnitsChanged a)
    {
        // A units change overwrites the offset and spacing inputs with the placement values,
        // dropping any edits to them that were not applied, and then rebuilds.
        ReloadFromModel();
        BuildObjectList();
    }

    protected void ReloadFromModel()
    {
        // Only offset and spacing come from the machine placement; no other control is touched
        // here.
        Placement placement = AppSettings.GetMachine().GetPlacement();
        textBoxOffsetX.Ratio(placement.Offset.X);
        textBoxOffsetY.Ratio(placement.Offset.Y);
        textBoxNestXSpace.Ratio(placement.Spacing.X);
        textBoxNestYSpace.Ratio(placement.Spacing.Y);
    }

    public int CountTargets()
    {
        // Selected copies and models take priority: if any are selected, only their total is
        // counted.
        int k = AppSettings.GetSelectedCopyCount() + AppSettings.GetSelectedModelCount();

        if (k > 0)
        {
            return k;
        }

        List<RenderContext> objs = AppSettings.GetModels();
        // With nothing selected, only models of kind Solid count, plus every copy. For example, 3
        // models of which 2 are Solid, plus 4 copies, give 6.
        return objs.Count(a => a.GetKind() == ItemKind3.Solid) + AppSettings.GetCopies().Count;
    }

    protected override void BuildObjectList()
    {
        // While an export is active, nothing is recomputed or published.
        if (AppSettings.GetActiveExport() != null)
        {
            return;
        }
        IsUpdating = true;

        int count = CountTargets();
        AppSettings.SetPreviewRect(new Rect(textBoxOffsetX.Ratio(), textBoxOffsetY.Ratio(), textBoxNestXSpace.Ratio(), textBoxNestYSpace.Ratio()));
        // The preview rectangle is updated even when there are no targets; only the enabled state
        // and the status text depend on the count.
        SetEnabledState(count > 0);

        if (count > 0)
        {
            ChecksStatusBinder.SetStatus(ResourceStrings2.Selected() + ResourceStrings.GetString(1582503020) + count.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.Objects());
        }
        else
        {
            ChecksStatusBinder.SetStatus(ResourceStrings2.Selected());
        }

        // These calls run after SetEnabledState, so the spacing section's final state follows the
        // layout mode even when the count is 0.
        comboboxNestOrigin.IsActive(true);
        sectionSpacing.IsActive(settingLayoutMode.GetValue2() < 2);
        // Auto support switches between patterns and rotation: checking it enables the patterns
        // input and disables rotation, which OnApply also forces to 1.
        textBoxPatterns.IsActive(checkBoxAutoSupport.IsChecked());
        textboxObjectRotation.IsActive(!checkBoxAutoSupport.IsChecked());
        radioButtonCustomSize.IsActive(settingLayoutMode.GetValue2() == 0);
        toggleAlternate.IsActive(settingLayoutMode.GetValue2() != 2);
        IsUpdating = false;
        // Listeners are notified only after the preview rectangle and control states have been
        // set.
        EventBus.GetInstance().Publish<ChangedMessage>(new ChangedMessage());
    }

    public override void Dispose()
    {
        base.Dispose();
        // The preview rectangle is shared through AppSettings, so the panel clears it when it
        // closes and then publishes a ChangedMessage.
        if (AppSettings.GetPreviewRect() != null)
        {
            AppSettings.SetPreviewRect(null);
        }
        EventBus.GetInstance().Publish<ChangedMessage>(new ChangedMessage());
    }

    protected override void SetEnabledState(bool enabled)
    {
        // All three sections follow the single enabled flag, and BuildObjectList may then change
        // the spacing section again by layout mode.
        base.SetEnabledState(enabled);
        sectionGeneral.IsActive(enabled);
        sectionPatterns.IsActive(enabled);
        sectionSpacing.IsActive(enabled);
    }

    private void textBoxNestYSpace_ScaleChanged(object sender, EventArgs e)
    {
        BuildObjectList();
    }

    private void checkBoxAutoSupport_Loaded(object sender, EventArgs e)
    {
        BuildObjectList();
    }
}
