internal sealed partial class ProfilePrintController
{
    /// <summary>
    /// Builds the OK/Cancel row and lays out the panel: the input and output folders with their
    /// browse buttons under the title group, then the options (all machines, process parts, load
    /// machines), the machine list, file summary and log, and the two progress bars.
    /// </summary>
    private void InitializeLayout()
    {
        anfg(true);

        inputFrame.SetValues(new float[] { 80f, 20f });
        inputFrame.ApplyValues(new object[] { inputFolderOption, browseInputButton });
        inputFrame.ApplyValues(new object[] { outputFolderOption, browseOutputButton });
        titleLabel.__nb02293a91ce4f031a1c8050a(inputFrame);

        optionsFrame.SetValues(new float[] { 50f, 50f });
        optionsFrame.ApplyValues(new object[] { allMachinesCheckBox, processPartsCheckBox });
        optionsFrame.ApplyValues(new object[] { loadMachinesButton, null });

        outputFrame.SetValues(new float[] { 100f });
        outputFrame.ApplyValues(new object[] { machineListOption });
        outputFrame.ApplyValues(new object[] { fileSummaryOption });
        outputFrame.ApplyValues(new object[] { logOption });
        outputFrame.ApplyValues(new object[] { progressBar });
        outputFrame.ApplyValues(new object[] { overallProgressBar });

        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { titleLabel, optionsFrame, outputFrame, PreviewControl });
    }
}
