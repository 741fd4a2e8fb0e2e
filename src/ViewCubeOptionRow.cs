/// <summary>
/// A PanelBase row for a view cube option. Construction calls BuildButtons, then fills a one-column
/// row panel with the given text above an activated option item. That panel and PreviewControl are
/// then added to LanguageControl. Each option change copies the option's title into m_label, and
/// OnRowShown does nothing.
/// </summary>
internal sealed class ViewCubeOptionRow : PanelBase
{
    string m_label;

    IOptionItem m_option = AppStartup.Controls.CreateOptionItem(EncodedStringTable.LookupString(-2032506459), string.Empty);

    IFrameSettings m_table = AppStartup.Controls.CreateRowPanel(null);

    public ViewCubeOptionRow(IPrintMachine machine, string title, string text)
        : base(machine, title, true, true, false)
    {
        Build(text);
    }

    public string GetLabel()
        => m_label;

    public void SetLabel(string a)
        => m_label = a;

    void Build(string text)
    {
        BuildButtons(true);

        m_table.SetValues(new float[] { 100f });
        m_table.ApplyValues(new object[] { text });

        m_option.SetActive2(true);
        m_table.ApplyValues(new object[] { m_option });

        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { (IPersistable)m_table, PreviewControl });
    }

    protected override void OnOptionChanged(object sender, EventArgs e)
    {
        SetLabel(m_option.GetTitle());
    }

    protected override void OnRowShown(object sender, EventArgs e)
    {
    }
}
