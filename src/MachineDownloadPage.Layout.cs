/// <summary>Layout of the machine download page (the online machine list).</summary>
internal sealed partial class MachineDownloadPage
{
    /// <summary>
    /// One full-width column: search box, type tabs, the checkable machine list, the count line, the
    /// "new machine" button with the download option, and the progress bar; the page's
    /// back/next row (BuildChart) goes below it.
    /// </summary>
    private void InitializeComponent()
    {
        BuildChart(true);
        Model.SetHeight(600);
        displaySettings.SetPalette(new float[] { 100f });
        displaySettings.SetOptions(new object[] { txtSearchText });
        displaySettings.SetOptions(new object[] { tabFilter });
        displaySettings.SetOptions(new object[] { lstResults });
        displaySettings.SetOptions(new object[] { lblMsgMachineCount });
        displaySettings.SetOptions(new object[] { btnNewMachine });
        displaySettings.SetOptions(new object[] { cbxDownloadOption });
        displaySettings.SetOptions(new object[] { GprogressBar });
        ((ISceneNode)Model).AddChildren(new IPropertyBag[] { displaySettings, layout });
    }
}
