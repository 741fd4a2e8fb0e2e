/*
 * Shows the license text in a dialog whose buttons act only when it is not view-only. The
 * constructor builds a one-column table holding a header and a pinned multiline text item. It then
 * picks the primary button text by mode. In editable mode the primary handler sets AcceptedEULA
 * and saves the settings, and the secondary handler calls AppHost.ajsc.
 */
using System;
using System.Windows.Forms;

internal sealed class EulaDialog : ChartViewBase
{
	private bool viewOnly;

	private IToggleItem eulaText = AppHost.ControlToolkit.CreateKeyValue(ResourceStrings.GetString(1582417003), string.Empty);

	private IColorItem header = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.mid());

	private IDisplaySettings layoutTable = AppHost.ControlToolkit.CreateSelectableItem(null);

	public EulaDialog(ItemEventArgs args, bool readOnly)
		: base(args, ResourceStrings2.lcw(), true, true, false)
	{
		BuildLayout();
		viewOnly = readOnly;
		// Passes the inverse of readOnly, so the secondary control gets opposite lock states in
		// the two modes.
		secondarySeries.IsLocked(!viewOnly);
		if (viewOnly)
		{
			primarySeries.SetDisplayedText(ResourceStrings2.ktx());
		}
		else
		{
			primarySeries.SetDisplayedText(ResourceStrings2.lmv());
		}
		// The format string's placeholder is filled with the theme's close label.
		eulaText.SetDisplayedText(string.Format(ResourceStrings2.ldq(), ThemeConfig.GetCloseLabel()));
		eulaText.SetMultilineMode(true);
		eulaText.IsPinned(true);
		eulaText.Order(600);
		eulaText.SetControlHeight(300);
	}

	private void BuildLayout()
	{
		BuildChart(true);
		layoutTable.SetPalette(new float[1] { 100f });
		layoutTable.SetOptions(new object[1] { header });
		layoutTable.SetOptions(new object[1] { eulaText });
		((ISceneNode)Model).AddChildren(new IPropertyBag[2] { layoutTable, layout });
	}

	protected override void OnSecondaryChanged(object sender, EventArgs e)
	{
		if (!viewOnly)
		{
			AppHost.ajsc();
		}
	}

	protected override void OnPrimaryChanged(object sender, EventArgs e)
	{
		if (!viewOnly)
		{
			AppSettings.GetSettings().AcceptedEULA = true;
			try
			{
				// Any exception from saving is caught and dropped. AcceptedEULA then stays true in
				// memory even if nothing was written.
				ProjectActions.SaveSettings(AppSettings.GetSettings(), string.Empty);
			}
			catch (Exception)
			{
			}
		}
	}
}
