/*
 * Dialog for picking a machine and one of its print profiles, saving both to AppSettings when the
 * primary action fires. The constructor builds the controls, then attaches the change handlers,
 * then fills the machine list and restores the stored selections. Choosing a machine refreshes its
 * picture, reloads the profile list sorted by name and rewrites the build volume text.
 */
using System;
using System.Linq;
using FCore.pelleria;

/// <summary>
///     Lets the user choose a machine and one of its print profiles.
/// </summary>
internal sealed partial class MachineProfileForm : ChartViewBase
{
    private ISelectionList<Machine> _machineList;

    private ISelectionList<PrintProfile> _profileList;

    private IImageStyle _machineImage;

    /// <summary>
    /// Outer layout holding the secondary display and the machine picture.
    /// </summary>
    private IDisplaySettings _primaryDisplay = AppHost.Ui.CreateDisplaySettings(null);

    /// <summary>
    /// Inner column holding the machine title, list and build volume text, then the profile title
    /// and list, in that order.
    /// </summary>
    private IDisplaySettings _secondaryDisplay = AppHost.Ui.CreateDisplaySettings(null);

    /// <summary>
    /// Shows the selected machine's build volume; its text is replaced on every machine change.
    /// </summary>
    private IColorItem _machineInfo = AppHost.Ui.CreateColorItem(ResourceStrings.GetString(1582502986));

    private IColorItem _machinePreview = AppHost.Ui.CreateColorItem(ResourceStrings2.MachinePreviewLabel());

    private IColorItem _profileInfo = AppHost.Ui.CreateColorItem(ResourceStrings2.ProfileInfoLabel());

    public MachineProfileForm(ItemEventArgs args)
        : base(args, ResourceStrings2.MachineProfileTitle(), true, true, false)
    {
        // Must run first: the handlers below are attached to lists that this call creates.
        InitializeControls();
        _machineList.AddChangedHandler((sender, e) =>
        {
            Machine machine = _machineList.FSelectedObject;
            // Reads FSelectedObject without a null check, so this handler expects a machine to be
            // selected.
            _machineImage.Image(machine.RenderBitmap(150, false, false));
            _profileList.FObjects = machine.printprofiles.OrderBy(profile => profile.PName).ToList();
            // Builds usable width, usable depth and SizeZ, each formatted with the same format
            // string and joined by the same separator, after a label and a line break.
            _machineInfo.SetText(ResourceStrings2.BuildVolumeLabel() + ResourceStrings.GetString(1582503551) +
                                 Environment.NewLine +
                                 machine.GetUsableWidth().ToString(ResourceStrings.GetString(1582503786)) +
                                 ResourceStrings.GetString(1582415052) +
                                 machine.GetUsableDepth().ToString(ResourceStrings.GetString(1582503786)) +
                                 ResourceStrings.GetString(1582415052) +
                                 machine.SizeZ.ToString(ResourceStrings.GetString(1582503786)) +
                                 ResourceStrings.GetString(1582389723));
        });
        _profileList.AddChangedHandler(OnProfileSelectionChanged);
        // The machine list is filled before the stored machine is selected, and the stored profile
        // is selected last, after any profile list reload the machine change causes.
        _machineList.FObjects = AppSettings.GetSettings().Machines2.OrderBy(machine => machine.Name).ToList();
        _machineList.FSelectedObject = AppSettings.GetSelectedMachine();
        _profileList.FSelectedObject = AppSettings.GetPrintProfile();
    }

    /// <summary>
    /// Creates the two lists and the machine picture, then lays them out as in the machine picker:
    /// the machine column (title, list, build volume) beside the picture, and the profile column
    /// (title, list) below. The chart is built first so the items exist before they are placed.
    /// </summary>
    private void InitializeControls()
    {
        _machineList = AppHost.ControlToolkit.CreateTypedButton<Machine>(null, string.Empty, nameof(Machine.Name));
        _profileList = AppHost.ControlToolkit.CreateTypedButton<PrintProfile>(null, string.Empty, nameof(PrintProfile.PName));
        _machineImage = AppHost.ControlToolkit.CreatePictureBox(150, 150);
        BuildChart(true);
        _machinePreview.IsHighlighted(true);
        _profileInfo.IsHighlighted(true);
        _machineImage.IsChecked(true);
        _primaryDisplay.ConfigureLight(2, false, 100f);
        _primaryDisplay.ConfigureLight(2, true, 160f);
        _secondaryDisplay.SetPalette(new float[] { 100f });
        _secondaryDisplay.SetOptions(new object[] { _machinePreview, _machineList, _machineInfo, _profileInfo, _profileList });
        _primaryDisplay.SetOptions(new object[] { _secondaryDisplay, _machineImage });
        ((ISceneNode)Model).AddChildren(new IPropertyBag[] { _primaryDisplay, layout });
    }

    private void OnProfileSelectionChanged(object sender, EventArgs e)
    {
    }

    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Both lists must have a selection here, since the ids are read straight from the selected
    /// objects.
    /// </summary>
    protected override void OnPrimaryChanged(object sender, EventArgs e)
    {
        AppSettings.SelectMachineById(_machineList.FSelectedObject.Id);
        AppSettings.SelectPrintProfileById(_profileList.FSelectedObject.PId);
    }
}
