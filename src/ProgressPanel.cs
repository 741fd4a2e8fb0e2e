/*
 * Panel with a titled option item and an optional group header in a single frame, shown in a
 * directory store dialog with its OK button hidden. The constructor builds the layout first and
 * then sets the slider values.
 */
#nullable enable
internal sealed class ProgressPanel : PanelBase
{
    private LabelControl titleLabel = AppStartup.notifier.CreateGroup(string.Empty, null);

    private IOptionItem optionItem = AppStartup.notifier.CreateNamedItem(EncodedStringTable.LookupString(-2032641248), string.Empty);

    private IFrameSettings frame = AppStartup.notifier.CreateRuleSet(null);

    /// <summary>
    /// The slider length and initial value go to dialogWindow, but the option item gets the initial value
    /// shifted by 100.
    /// </summary>
    public ProgressPanel(int slidertottallength, int sliderinitialvalue, string labeltext, string historyname, string? groupheadertext = null)
        : base(AppStartup.dialogFactory.CreateDirectoryStore(EncodedStringTable.LookupString(-2032641221), true), labeltext, true, true, false)
    {
        BuildLayout(historyname, groupheadertext);
        // For example, an initial value of 150 gives an item height of 50, while the window order
        // is 150.
        optionItem.SetItemHeight(sliderinitialvalue - 100);
        dialogWindow.SetPriority(slidertottallength);
        dialogWindow.SetOrder(sliderinitialvalue);
    }

    private void BuildLayout(string historyname, string? groupheadertext)
    {
        BuildButtons(true);
        frame.SetValues(new float[1] { 100f });
        optionItem.SetFlag(true);
        optionItem.SetVisible3(true);
        // A null or empty header adds no row, so the option item comes first.
        if (!string.IsNullOrEmpty(groupheadertext))
        {
            frame.ApplyValues(new object[1] { groupheadertext });
        }

        frame.ApplyValues(new object[1] { optionItem });
        optionItem.SetTitle(historyname);
        dialogOkButton.SetVisible(false);
        // An empty string entry is added to the frame after the option item.
        frame.ApplyValues(new object[1] { string.Empty });
        ((IToolItem)dialogWindow).AddItems(new IPersistable[] { frame, buttonRow });
    }

    protected override void OnShown(object sender, System.EventArgs e)
    {
    }

    protected override void OnHidden(object sender, System.EventArgs e)
    {
    }
}
