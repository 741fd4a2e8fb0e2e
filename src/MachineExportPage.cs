using System;
using System.Linq;
using FCore.pelleria;

internal sealed class MachineExportPage : PanelBase
{
    #region Vars

    private MachineExportFile currentMachineExportFile;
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

    #region Events

    void Btn_previewbuilditemsdealer_click(object sender, EventArgs e)
    {
        // First throws InvalidOperationException when the machine has no print profiles, so the
        // preview opens only if one exists.
        currentMachine.printprofiles.First();

        // The builder is given the Machine, PrintProfile and PrintJob types, and its GetPdict
        // result fills an 800 by 600 panel.
        ReportBuilder gcodeb = new ReportBuilder(new Type[] { typeof(FCore.pelleria.Machine), typeof(FCore.pelleria.PrintProfile), typeof(PrintJob) });

        new ProgressPanel(800, 600, LocalizedStrings.LocalizedText3093() + EncodedStringTable.LookupString(-2032513250) + LocalizedStrings.LocalizedText3083() + EncodedStringTable.LookupString(-2032509569), gcodeb.GetPdict(), null).ShowDialog();
    }

    #endregion

    #region Callback-Methods

    void SetVisibleExportFile()
    {
        // Preview options follow IsPreviewable. Content, preview button, watermark text and line
        // ending apply only to text files, while the file name field stays editable for every
        // type.
        lbl_preview.SetVisible(MachineExportFile.IsPreviewable(cb_exportfiletype.GetValue()));
        lbl_filecontent.SetVisible(cb_exportfiletype.GetValue() == MachineExportFileType.TextFile);
        tb_exportfilename.SetActive(true);
        btn_preview.SetVisible(cb_exportfiletype.GetValue() == MachineExportFileType.TextFile);
        tb_watermarktext.SetVisible(cb_exportfiletype.GetValue() == MachineExportFileType.TextFile);
        cb_lineending.SetVisible(cb_exportfiletype.GetValue() == MachineExportFileType.TextFile);
    }

    void Cb_exportfiletype_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The title shows the suffix for the chosen type and is set before visibility is
        // refreshed.
        tb_exportfilename.SetTitle(MachineExportFile.GetFileSuffix(cb_exportfiletype.GetValue()));
        SetVisibleExportFile();
    }

    bool CheckForDuplication()
    {
        var fileName = tb_exportfilename.GetTitle();
        // The comparison ignores case through ToLower and excludes the file being edited by its
        // Id, so saving an unchanged name is not a duplicate.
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

    protected override void SaveToExportFile(object sender, EventArgs e)
    {
        currentMachineExportFile.FFileName = tb_exportfilename.GetTitle();
        currentMachineExportFile.FTypeId = cb_exportfiletype.GetValue();
        // The int casts truncate, for example 120.7 becomes 120. Height is read through the same
        // GetWidth accessor as width.
        currentMachineExportFile.FPreviewHeight = ((int)nu_height.GetWidth());
        currentMachineExportFile.FPreviewWidth = ((int)nu_width.GetWidth());
        currentMachineExportFile.FPreviewTransparentBg = chb_preview_transparent_bg.GetValue();
        // The colour is stored as the hex string from ToHexString.
        currentMachineExportFile.FPreviewBgColor = DrawingHelpers.ToHexString(cp_canvasbackground.GetColor());
        currentMachineExportFile.FPreviewWatermark = chb_watermark.GetValue();
        currentMachineExportFile.FFileContent = tb_filecontent.GetTitle();
        currentMachineExportFile.FLineEnding = cb_lineending.GetValue();
        currentMachineExportFile.FPreviewUseMachineBoundingBox = chb_preview_use_machine_boundingbox.GetValue();
    }

    #endregion
}
