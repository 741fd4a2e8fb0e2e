/*
 * Shows a message above a single toggle in a one-column dialog, with an optional image set as the
 * window icon. Both button handlers are empty, so the dialog performs no action itself. Callers
 * learn the user's choice by reading IsToggleEnabled.
 */
using System;
using SkiaSharp;

internal sealed class InfoDialog : ChartViewBase
{
	private IImageStyle iconStyle = AppHost.ControlToolkit.CreatePictureBox(16, 16, null, null, null);

	private IImageToggle optionToggle = AppHost.ControlToolkit.CreateTextItem(ResourceStrings.GetString(1582481672), ResourceStrings2.lay(), false);

	private IDisplaySettings layoutTable = AppHost.ControlToolkit.CreateSelectableItem(null);

	public InfoDialog(ItemEventArgs args, string title, string message, SKBitmap image = null)
		: base(args, title, true, true, false)
	{
		BuildLayout(message);
		if (image != null)
		{
			args.SetWindowIcon(image);
		}
	}

	/// <summary>
	/// Returns the checked state of the toggle created with the field.
	/// </summary>
	public bool IsToggleEnabled()
	{
		return optionToggle.IsChecked();
	}

	private void BuildLayout(string message)
	{
		BuildChart(true);
		layoutTable.SetPalette(new float[1] { 100f });
		layoutTable.SetOptions(new object[1] { message });
		layoutTable.SetOptions(new object[1] { optionToggle });
		// Unlocks the secondary control in every case. EulaDialog instead sets its lock from the
		// read-only flag.
		secondarySeries.IsLocked(false);
		((ISceneNode)Model).AddChildren(new IPropertyBag[2] { layoutTable, layout });
	}

	protected override void OnPrimaryChanged(object sender, EventArgs e)
	{
	}

	protected override void OnSecondaryChanged(object sender, EventArgs e)
	{
	}
}
