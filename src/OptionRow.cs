/// <summary>
/// A dialog panel that shows a text and one named option item in a single column, with the OK
/// button hidden. Clicking marks the row checked and copies the item's current title into the
/// label.
/// </summary>
internal sealed class OptionRow : PanelBase
{
	private string label;

	private bool isChecked;

	private IOptionItem optionItem = AppStartup.Controls.CreateNamedItem(EncodedStringTable.LookupString(-2032506459), string.Empty);

	private IFrameSettings frame = AppStartup.Controls.CreateRuleSet(null);

	public OptionRow(string text, string title)
		: base(AppStartup.DialogService.CreateDirectoryStore(EncodedStringTable.LookupString(-2032640813), true), string.Empty, true, true, false)
	{
		BuildLayout(text);
		// The title is set after layout on the same optionItem instance that was placed in the
		// frame.
		optionItem.SetTitle(title);
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		label = value;
	}

	public bool IsChecked()
	{
		return isChecked;
	}

	public void SetChecked(bool value)
	{
		isChecked = value;
	}

	private void BuildLayout(string text)
	{
		BuildButtons(true);
		// The frame gets one column value of 100, then the text and the option item as its
		// entries, in that order.
		frame.SetValues(new float[1] { 100f });
		frame.ApplyValues(new object[1] { text });
		frame.ApplyValues(new object[1] { optionItem });
		// With OK hidden, the dialog shows only the frame and the button row.
		dialogOkButton.SetVisible(false);
		((IToolItem)dialogWindow).AddItems(new IPersistable[2] { frame, buttonRow });
	}

	protected override void OnClicked(object sender, System.EventArgs e)
	{
		// The title is captured at click time. Nothing in this class clears the checked flag, and
		// OnReleased does nothing.
		SetChecked(true);
		SetLabel(optionItem.GetTitle());
	}

	protected override void OnReleased(object sender, System.EventArgs e)
	{
	}
}
