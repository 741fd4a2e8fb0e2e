/// <summary>Layout of the machine list screen.</summary>
internal sealed partial class MachineListScreen
{
    /// <summary>The window the screen is shown in.</summary>
    private IPrintMachine Host => LanguageControl;

    /// <summary>
    /// One full-width column: search box, type filter, machine list, count line, refresh button,
    /// download option and progress bar, with the Cancel/OK row below.
    /// </summary>
    private void BuildLayout()
    {
        BuildButtons(true);
        frameSettings.SetValues(new float[] { 100f });
        frameSettings.ApplyValues(new object[] { searchBox });
        frameSettings.ApplyValues(new object[] { typeCombo });
        frameSettings.ApplyValues(new object[] { machineList });
        frameSettings.ApplyValues(new object[] { countLabel });
        frameSettings.ApplyValues(new object[] { refreshButton });
        frameSettings.ApplyValues(new object[] { downloadOptionCheckBox });
        frameSettings.ApplyValues(new object[] { progressBar });
        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { frameSettings, PreviewControl });
    }
}
