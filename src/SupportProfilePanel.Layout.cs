internal sealed partial class SupportProfilePanel
{
    /// <summary>
    /// Builds the panel: the OK/Cancel row, the preset choice under its caption, and the three
    /// size inputs under theirs.
    /// </summary>
    private void BuildLayout()
    {
        BuildButtons(true);

        titleFrame.SetValues(new float[] { 100f });
        titleFrame.ApplyValues(new object[] { presetCombo });
        titleLabel.SetContent(titleFrame);

        detailFrame.SetValues(new float[] { 100f });
        detailFrame.ApplyValues(new object[] { firstValueInput });
        detailFrame.ApplyValues(new object[] { secondValueInput });
        detailFrame.ApplyValues(new object[] { thirdValueInput });
        detailLabel.SetContent(detailFrame);

        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { titleLabel, detailLabel, PreviewControl });
    }
}
