#nullable enable
internal sealed class ProgressPanel : PanelBase
{
    private LabelControl titleLabel = AppStartup.notifier.__na11ea41e9b8b397e3670c099(string.Empty, null);

    private IOptionItem optionItem = AppStartup.notifier.__nf445431352f0fd657795d378(EncodedStringTable.LookupString(-2032641248), string.Empty);

    private IFrameSettings frame = AppStartup.notifier.__na1c7044b4a00e0f0ca7b21f4(null);

    /// <summary>
    /// The slider length and initial value go to aneu, but the option item gets the initial value
    /// shifted by 100.
    /// </summary>
    public ProgressPanel(int slidertottallength, int sliderinitialvalue, string labeltext, string historyname, string? groupheadertext = null)
        : base(AppStartup.dialogFactory.__n4ff929b3cb511f17d88bc61d(EncodedStringTable.LookupString(-2032641221), true), labeltext, true, true, false)
    {
        BuildLayout(historyname, groupheadertext);
        // For example, an initial value of 150 sets the option to 50.
        optionItem.__n5d849526bf14308face809aa(sliderinitialvalue - 100);
        aneu.SetPriority(slidertottallength);
        aneu.SetOrder(sliderinitialvalue);
    }

    private void BuildLayout(string historyname, string? groupheadertext)
    {
        anfg(true);
        frame.SetValues(new float[1] { 100f });
        optionItem.SetFlag(true);
        optionItem.SetVisible3(true);
        // Null and empty header text both skip the header row.
        if (!string.IsNullOrEmpty(groupheadertext))
        {
            frame.ApplyValues(new object[1] { groupheadertext });
        }

        // The order of the ApplyValues calls sets the row order: optional header, option item,
        // then an empty row.
        frame.ApplyValues(new object[1] { optionItem });
        optionItem.SetTitle(historyname);
        anew.SetVisible(false);
        frame.ApplyValues(new object[1] { string.Empty });
        ((IToolItem)aneu).AddItems(new IPersistable[] { frame, aney });
    }

    protected override void OnShown(object sender, System.EventArgs e)
    {
    }

    protected override void OnHidden(object sender, System.EventArgs e)
    {
    }
}
