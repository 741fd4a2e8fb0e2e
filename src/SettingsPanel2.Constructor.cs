using System;
using System.Collections.Generic;
using FCore.pelleria;

/// <summary>
/// The non-linear grayscale dialog opened from the print profile panel: a machine file path
/// (the filter formula) and the filter profile named after it, with two intensity previews and
/// the 256-level response chart.
/// </summary>
internal sealed partial class SettingsPanel2
{
    public SettingsPanel2(IPrintMachine window, PrintProfile profile, Machine machine)
        : base(window, window.GetName(), true, true, false)
    {
        this.machine = machine;
        projectState = new ProjectState(profile, machine);

        ControlFactory f = AppStartup.notifier;
        mainLayout = f.CreateFrame(null);
        machineGroup = f.CreateGroup(LocalizedStrings.LocalizedText228(), null);
        machineLayout = f.CreateFrame(null);
        machineOption = f.CreatePathItem("NonLinearGrayScaleFilterFormula", profile?.NonLinearGrayScaleFilterFormula ?? string.Empty);
        profileGroup = f.CreateGroup(ResourceStrings2.ProfileInfoLabel(), null);
        profileLayout = f.CreateFrame(null);
        profileOption = f.CreateNamedItem("NonLinearGrayScaleFilter", string.Empty);
        profileOption.SetTitle(profile?.NonLinearGrayScaleFilter ?? string.Empty);
        previewLayout = f.CreateFrame(null);
        previewGroup = f.CreateGroup(ResourceStrings2.PreviewText(), null);
        firstPreview = f.CreateImageBox(256, 32);
        secondPreview = f.CreateImageBox(256, 32);
        legendLayout = f.CreateFrame(null);
        chartPreview = f.CreateImageBox(256, 256);

        // The chart plots output against input level, one point per level.
        chartRenderer = new ChartRenderer();
        float[] levels = new float[256];
        for (int i = 0; i < levels.Length; i++)
        {
            levels[i] = i;
        }
        chartRenderer.SetXValues(levels);
        chartRenderer.SetYValues((float[])levels.Clone());

        // The path field and the browse button both open the machine file chooser; choosing a
        // file loads the profile named after it. Committing the profile name reloads it.
        DialogLauncher launcher = new DialogLauncher { owner = this, typeList = new List<Type> { typeof(Machine) } };
        browseButton = f.CreateButton(launcher.Launch, "...");
        machineOption.AddClickedHandler(launcher.Launch);
        profileOption.AddClicked(OnFirstInputChanged);

        BuildLayout();
    }

    /// <summary>Shows the dialog and returns when it is closed; IsDirty then tells whether a profile was loaded.</summary>
    public void ShowModal() => ShowDialog();
}
