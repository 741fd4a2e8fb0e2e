/*
 * Edits one export file of a machine in a panel. Controls are made through the shared control
 * factory, laid out in three titled groups, and then loaded from the export file's stored values.
 * Picking a type updates the export-file group's caption and reruns SetVisibleExportFile.
 * SaveToExportFile writes every control's value back into the same export file object. The
 * variables button opens a modal dialog built from a report builder, but only when the machine has
 * print profiles.
 */
using System;
using System.Linq;
using FCore.pelleria;

internal sealed class MachineExportPage : PanelBase
{
    #region Vars

    /// <summary>
    /// The object being edited. SaveToExportFile writes into it, and its Id keeps it out of the
    /// name duplicate check.
    /// </summary>
    private MachineExportFile currentMachineExportFile;
    /// <summary>
    /// Supplies the print profiles checked by the variables button and the export files compared in
    /// the name duplicate check.
    /// </summary>
    private Machine currentMachine;
    private LabelControl lbl_exportfilename;
    private IFrameSettings frame_exportfile;
    private EnumSelector<MachineExportFileType> cb_exportfiletype;
    private IOptionItem tb_exportfilename;
    private Button2 btn_preview;
    private EnumSelector<FEndOfLineChar> cb_lineending;
    private INamedColorItem tb_watermarktext;
    private LabelControl lbl_preview;
    private IFrameSettings frame_preview;
    private IFloatSettings nu_width;
    private IFloatSettings nu_height;
    private IColorTarget cp_canvasbackground;
    private CheckBoxInput chb_preview_transparent_bg;
    private CheckBoxInput chb_watermark;
    private CheckBoxInput chb_preview_use_machine_boundingbox;
    private LabelControl lbl_filecontent;
    private IFrameSettings frame_filecontent;
    private IOptionItem tb_filecontent;

    #endregion

    /// <summary>
    /// Creates the editor for one export file of the machine: file name and type, the preview
    /// image options and the text content. The controls start with the file's stored values.
    /// </summary>
    public MachineExportPage(IPrintMachine window, Machine machine, MachineExportFile exportFile)
        : base(window, exportFile.FFileName, true, true, false)
    {
        currentMachine = machine;
        currentMachineExportFile = exportFile;
        ControlFactory f = AppStartup.Controls;
        lbl_exportfilename = f.CreateGroup("Export file");
        frame_exportfile = f.CreateFrame(null);
        cb_exportfiletype = f.CreateEnumSelector<MachineExportFileType>("FTypeId", string.Empty);
        tb_exportfilename = f.CreateNamedItem("FFileName");
        btn_preview = f.CreateButton(Btn_previewbuilditemsdealer_click, "Variables");
        cb_lineending = f.CreateEnumSelector<FEndOfLineChar>("FLineEnding", string.Empty);
        tb_watermarktext = f.CreateLabel(string.Empty);
        lbl_preview = f.CreateGroup("Preview");
        frame_preview = f.CreateFrame(null);
        nu_width = f.CreateSlider("FPreviewWidth", 100f, 1f, 10000f, 1f, "px");
        nu_height = f.CreateSlider("FPreviewHeight", 100f, 1f, 10000f, 1f, "px");
        cp_canvasbackground = f.CreateColorItem("FPreviewBgColor", SkiaSharp.SKColors.White);
        chb_preview_transparent_bg = f.CreateCheckBox("FPreviewTransparentBg", "Transparent background");
        chb_watermark = f.CreateCheckBox("FPreviewWatermark", "Watermark");
        chb_preview_use_machine_boundingbox = f.CreateCheckBox("FPreviewUseMachineBoundingBox", "Use the machine's bounding box");
        lbl_filecontent = f.CreateGroup("File content");
        frame_filecontent = f.CreateFrame(null);
        tb_filecontent = f.CreateNamedItem("FFileContent");
        tb_filecontent.SetFlag(true);
        BuildButtons(true);

        // SetValues gives the column proportions, here 30 and 70. Each ApplyValues call passes one
        // entry per column, either a caption string or a control.
        frame_exportfile.SetValues(new float[] { 30f, 70f });
        frame_exportfile.ApplyValues(new object[] { "Type", cb_exportfiletype });
        frame_exportfile.ApplyValues(new object[] { "File name", tb_exportfilename });
        frame_exportfile.ApplyValues(new object[] { "Line ending", cb_lineending });
        frame_exportfile.ApplyValues(new object[] { tb_watermarktext, btn_preview });
        lbl_exportfilename.SetContent(frame_exportfile);
        // Two equal columns hold the preview controls in pairs: width and height, color and
        // transparency, then the two remaining check boxes.
        frame_preview.SetValues(new float[] { 50f, 50f });
        frame_preview.ApplyValues(new object[] { nu_width, nu_height });
        frame_preview.ApplyValues(new object[] { cp_canvasbackground, chb_preview_transparent_bg });
        frame_preview.ApplyValues(new object[] { chb_watermark, chb_preview_use_machine_boundingbox });
        lbl_preview.SetContent(frame_preview);
        frame_filecontent.SetValues(new float[] { 100f });
        frame_filecontent.ApplyValues(new object[] { tb_filecontent });
        lbl_filecontent.SetContent(frame_filecontent);
        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { lbl_exportfilename, lbl_preview, lbl_filecontent, PreviewControl });

        cb_exportfiletype.SetSelectedEnum(exportFile.FTypeId);
        // A null file name is shown as an empty string, and so is a null content at the end.
        tb_exportfilename.SetTitle(exportFile.FFileName ?? string.Empty);
        cb_lineending.SetSelectedEnum(exportFile.FLineEnding);
        nu_width.SetWidth(exportFile.FPreviewWidth);
        nu_height.SetWidth(exportFile.FPreviewHeight);
        // The stored color is parsed only when the string is non-empty. Otherwise the white given
        // when the picker was created stays.
        if (!string.IsNullOrEmpty(exportFile.FPreviewBgColor))
        {
            cp_canvasbackground.SetColor(DrawingHelpers.ParseColor(exportFile.FPreviewBgColor));
        }
        chb_preview_transparent_bg.SetValue(exportFile.FPreviewTransparentBg);
        chb_watermark.SetValue(exportFile.FPreviewWatermark);
        chb_preview_use_machine_boundingbox.SetValue(exportFile.FPreviewUseMachineBoundingBox);
        tb_filecontent.SetTitle(exportFile.FFileContent ?? string.Empty);
        // The handler is attached after the stored type is selected, so loading does not run it.
        // SetVisibleExportFile is therefore called directly to set the starting state.
        cb_exportfiletype.AddSelectedIndexChanged(Cb_exportfiletype_SelectedIndexChanged);
        SetVisibleExportFile();
    }

    #region Events

    void Btn_previewbuilditemsdealer_click(object sender, EventArgs e)
    {
        // The preview opens only if the machine has at least one print profile.
        if (!currentMachine.printprofiles.Any())
        {
            return;
        }

        // The builder is given the machine, print profile and print job types.
        ReportBuilder gcodeb = new ReportBuilder(new Type[] { typeof(FCore.pelleria.Machine), typeof(FCore.pelleria.PrintProfile), typeof(PrintJob) });

        // The dialog is 800 by 600 and modal. Its title joins localized texts with table strings,
        // and its data is the builder's GetPdict result.
        new ProgressPanel(800, 600, LocalizedStrings.LocalizedText3093() + EncodedStringTable.LookupString(-2032513250) + LocalizedStrings.LocalizedText3083() + EncodedStringTable.LookupString(-2032509569), gcodeb.GetPdict(), null).ShowDialog();
    }

    #endregion

    #region Callback-Methods

    /// <summary>
    /// For TextFile, the content group, label, variables button and line-ending selector are shown;
    /// for any other type they are hidden. The preview group follows IsPreviewable independently,
    /// so a type may show both groups or neither. The file name field is made active for every
    /// type.
    /// </summary>
    void SetVisibleExportFile()
    {
        lbl_preview.SetVisible(MachineExportFile.IsPreviewable(cb_exportfiletype.GetValue()));
        lbl_filecontent.SetVisible(cb_exportfiletype.GetValue() == MachineExportFileType.TextFile);
        tb_exportfilename.SetActive(true);
        btn_preview.SetVisible(cb_exportfiletype.GetValue() == MachineExportFileType.TextFile);
        tb_watermarktext.SetVisible(cb_exportfiletype.GetValue() == MachineExportFileType.TextFile);
        cb_lineending.SetVisible(cb_exportfiletype.GetValue() == MachineExportFileType.TextFile);
    }

    void Cb_exportfiletype_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The group's caption shows the chosen type's description (GetFileSuffix); the typed
        // file name is kept.
        lbl_exportfilename.SetTitle(MachineExportFile.GetFileSuffix(cb_exportfiletype.GetValue()));
        SetVisibleExportFile();
    }

    /// <summary>
    /// Shows a localized error and returns false when another export file of the machine, with a
    /// different Id, has the same name ignoring case. For example, Out.gcode and out.GCODE clash,
    /// while the edited file's own entry is skipped. Otherwise it returns true.
    /// </summary>
    bool CheckForDuplication()
    {
        var fileName = tb_exportfilename.GetTitle();
        if (currentMachine.exportfiles.Count(x => x.FFileName.ToLower().Equals(fileName.ToLower()) && x.Id != currentMachineExportFile.Id) > 0)
        {
            AppStartup.GetErrorLogger().Show(LocalizedStrings.LocalizedText2032484406());
            return false;
        }
        else
        {
            return true;
        }
    }

    protected override void OnShown(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Copies every control into the export file whatever the type, so hidden fields such as
    /// content or line ending are saved too. The float slider values are cast to int, which
    /// truncates, so 250.9 becomes 250. The color is saved with ToHexString, and that string is
    /// what the constructor passes to ParseColor on the next load.
    /// </summary>
    protected override void SaveToExportFile(object sender, EventArgs e)
    {
        currentMachineExportFile.FFileName = tb_exportfilename.GetTitle();
        currentMachineExportFile.FTypeId = cb_exportfiletype.GetValue();
        currentMachineExportFile.FPreviewHeight = ((int)nu_height.GetWidth());
        currentMachineExportFile.FPreviewWidth = ((int)nu_width.GetWidth());
        currentMachineExportFile.FPreviewTransparentBg = chb_preview_transparent_bg.GetValue();
        currentMachineExportFile.FPreviewBgColor = DrawingHelpers.ToHexString(cp_canvasbackground.GetColor());
        currentMachineExportFile.FPreviewWatermark = chb_watermark.GetValue();
        currentMachineExportFile.FFileContent = tb_filecontent.GetTitle();
        currentMachineExportFile.FLineEnding = cb_lineending.GetValue();
        currentMachineExportFile.FPreviewUseMachineBoundingBox = chb_preview_use_machine_boundingbox.GetValue();
    }

    #endregion
}
