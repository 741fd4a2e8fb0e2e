/*
 * Builds a panel around a frame holding a text and a checkbox, hides the progress control, and
 * adds the frame and preview control to the language control's items. IsChecked reads the checkbox
 * state. An optional bitmap is set as the preview on the passed machine object. Both action
 * handlers are empty.
 */
using System;
using SkiaSharp;

internal sealed class SettingsPanel : PanelBase
{
	private ColorBrush brush = AppStartup.notifier.CreateBrush(16, 16, null, null, null);
	private CheckBoxInput checkBox = AppStartup.notifier.CreateCheckBox(EncodedStringTable.LookupString(-2032641271), LocalizedStrings.LocalizedText2032497645(), false, string.Empty);
	private IFrameSettings frame = AppStartup.notifier.CreateFrame(null);

	public SettingsPanel(IPrintMachine o4, string o, string o2, SKBitmap o3 = null) : base(o4, o, true, true, false)
	{
		Initialize(o2);
		if (o3 != null)
		{
			o4.SetPreview(o3);
		}
	}

	public bool IsChecked()
	{
		return checkBox.GetChecked();
	}

	private void Initialize(string text)
	{
		BuildButtons(true);
		// The frame gets one value of 100, and then the text and the checkbox are applied in that
		// order.
		frame.SetValues(new float[] { 100f });
		frame.ApplyValues(new object[] { text });
		frame.ApplyValues(new object[] { checkBox });
		ProgressControl.SetVisible(false);
		((IToolItem)LanguageControl).AddItems(new IPersistable[] { frame, PreviewControl });
	}

	protected override void OnPrimaryAction(object sender, EventArgs o6)
	{
	}

	protected override void OnSecondaryAction(object sender, EventArgs o6)
	{
	}
}
