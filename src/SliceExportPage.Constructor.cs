using System.Collections.Generic;
using System.Linq;

internal sealed partial class SliceExportPage
{
    /// <summary>
    /// Creates the page's controls for the machine's G-code settings, fills them from the machine
    /// and lays the page out (build). The template editors also offer the machine's custom value
    /// names. OK keeps the edits (OnPrimaryChanged writes them to the machine), Cancel drops them.
    /// </summary>
    public SliceExportPage(ItemEventArgs args, FCore.pelleria.Machine machine)
        : base(args, ResourceStrings2.ljg(), true, true, false)
    {
        currentMachine = machine;
        availableavars = machine.customvalues == null
            ? new List<string>()
            : machine.customvalues.Where(value => !string.IsNullOrEmpty(value.VVariableName)).Select(value => value.VVariableName).ToList();

        boxmaintabstretch = AppHost.Factory.CreateDisplaySettings(null);
        boxgcodepreviewtabstretch = AppHost.Factory.CreateDisplaySettings(null);
        boxsavecancelstretch = AppHost.Factory.CreateDisplaySettings(null);
        reflect2 = AppHost.Factory.CreateDisplaySettings(null);
        mainpanel = AppHost.ControlToolkit.CreateContainer(string.Empty, null);
        gcodefilename = AppHost.ControlToolkit.CreateKeyValue(string.Empty, machine.GcodeFilename ?? string.Empty);
        gcodeeolattrib = AppHost.ControlToolkit.CreateEnumComboBox<FCore.fjobV2.machineexportfiles.gcode_zaxis.GCodeEndOfLineChar>(string.Empty);
        gcodeeolattrib.SetValue(machine.GCodeLineEnding);
        gcodelineformat = AppHost.ControlToolkit.CreateKeyValue(string.Empty, machine.GCodeLineFormat ?? string.Empty);
        exportstartingT = AppHost.ControlToolkit.CreateKeyValue(string.Empty, string.Empty);

        button_previewgcode = AppHost.ControlToolkit.CreateImageButton(previewchanged, "Preview", null);
        button_save = AppHost.ControlToolkit.CreateImageButton(save, "Save", null);
        button_cancel = AppHost.Factory.CreateImageItem(null, ResourceStrings2.GetRightIcon(), null);
        button_cancel.Deactivate(Model);

        build();

        gcodestart.Heading(machine.GCodeStart ?? string.Empty);
        gcodelayer.Heading(machine.GCodeLayer ?? string.Empty);
        gcodeend.Heading(machine.GCodeEnd ?? string.Empty);
    }
}
