/*
 * Edits a SupportProfile in a panel with two tabs. One holds the model's parameter tree; the other
 * lists the profile's attached support settings objects, with an edit button. A picture chosen
 * from disk is resized to 150 by 150, stored as PNG bytes on the profile and re-rendered as a
 * preview. EditSelected opens a dialog for the single selected entry and then rebuilds the list.
 * Saving copies the typed name into the profile, hands the profile to the model and sets
 * IsSettingsApplied.
 */
using FCore.pelleria;
using FCore.objects;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed partial class SupportSettingsEditor : PanelBase
{
	/// <summary>
	/// Must be assigned before UpdatePreview, RefreshSettingsList, EditSelected or OnSaved run,
	/// since each dereferences it without a null check.
	/// </summary>
	public SupportProfile Profile;
	/// <summary>
	/// Set to true only by OnSaved; nothing here sets it back to false.
	/// </summary>
	public bool IsSettingsApplied;

	private IDocumentStore tabs;
	private LabelControl settingsLabel;
	private IOptionItem profileName;
	private Button2 imageButton;
	private ColorBrush preview;
	private IFrameSettings mainGrid;
	private IFrameSettings nameGrid;
	private IListHolder<FAttachedObjectSettings> settingsList;
	private Button2 editButton;
	private SupportSettingsModel model;
	private IFrameSettings filesGrid;
	private ToolbarService sidePanel;

	/// <summary>
	/// Used both as the preview render size and, plus 20, as the width of the main grid's preview
	/// column (120).
	/// </summary>
	private static readonly int PreviewSize = 100;

	#region initialize

	private void Initialize()
	{
		SetAutoScroll(true);
		tabs.SetOrder(600);
		preview.SetStretch(true);
		preview.SetBackground(SKColors.White);
		// The keys "arg" and "ark" are reused by the AddNode calls below to put the parameter tree
		// and the files grid on these tabs, so a change to one must be matched in the other.
		tabs.SaveImage("arg", LocalizedStrings.LocalizedText2213(), null);
		tabs.SaveImage("ark", LocalizedStrings.LocalizedText2023(), null);
		model = new SupportSettingsModel();
		model.BuildParameterTree();
		model.SubscribeEvents();
		filesGrid.SetValues(new float[] { 80, 20 });
		mainGrid.ConfigureFloat(2, false, 100);
		mainGrid.ConfigureFloat(2, true, PreviewSize + 20);
		nameGrid.SetValues(new float[] { 70, 30 });
		// The name grid gets three rows in a 70/30 split: a label with the image button, the name
		// field, and an empty row.
		nameGrid.ApplyValues(new object[] { LocalizedStrings.LocalizedText176(), imageButton });
		nameGrid.ApplyValues(new object[] { profileName });
		nameGrid.ApplyValues(new object[] { "" });
		settingsLabel.AddNode(nameGrid);
		mainGrid.ApplyValues(new object[] { settingsLabel, preview });
		// A 30-wide first column is followed by four columns sharing the tab width minus 40; a
		// width of 440 gives each of them 100.
		settingsList.Configure(30, "", false);
		settingsList.Configure((tabs.GetWidth() - 40) / 4, LocalizedStrings.LocalizedText176(), false);
		settingsList.Configure((tabs.GetWidth() - 40) / 4, LocalizedStrings.LocalizedText0032(), false);
		settingsList.Configure((tabs.GetWidth() - 40) / 4, LocalizedStrings.LocalizedText2653(), false);
		settingsList.Configure((tabs.GetWidth() - 40) / 4, LocalizedStrings.LocalizedText2203(), false);
		settingsList.SetHeight(400);
		filesGrid.ApplyValues(new object[] { "Profiles", editButton });
		filesGrid.ApplyValues(new object[] { settingsList });

		tabs.AddNode(model.RootGroup, "arg", true);
		tabs.AddNode(filesGrid, "ark", true);
		// In GUI mode the tabs go into a 400-wide side panel at height 800; otherwise they are
		// added directly at height 480.
		if (AppStartup.guiMode)
		{
			tabs.SetHeight(800);
			sidePanel = AppStartup.notifier.CreateSidePanel(400);
			sidePanel.SetContent(tabs);
			((IToolItem)LanguageControl).AddItems(new IPersistable[] { mainGrid, sidePanel, PreviewControl });
		}
		else
		{
			tabs.SetHeight(480);
			((IToolItem)LanguageControl).AddItems(new IPersistable[] { mainGrid, tabs, PreviewControl });
		}
	}

	#endregion

	/// <summary>Lets the editor's window scroll when its content is taller than the window.</summary>
	private void SetAutoScroll(bool value)
	{
		if (LanguageControl is System.Windows.Forms.ScrollableControl window)
		{
			window.AutoScroll = value;
		}
	}

	private void OnResetDensity(object a, EventArgs e)
	{
		// The density is always reset to the fixed value 0.5.
		model.SetDensity(0.5f);
	}

	private void OnLoadImage(object a, EventArgs e)
	{
		using (var dialog = AppStartup.dialogFactory.CreateOpenDialog())
		{
			if (dialog.ShowOpenDialog(AppStartup.GetPrinterLinks(), true, false, LocalizedStrings.LocalizedText2712(), -1))
			{
				var m = SKBitmap.Decode(dialog.SelectedFileName());

				// Any picture not exactly 150 by 150 is resized, so the stored image always has
				// those dimensions.
				if (m.Width != 150 || m.Height != 150)
				{
					m = DrawingHelpers.ResizeBitmap(m, 150, 150);
				}

				using (MemoryStream ms = new MemoryStream())
				{
					m.Encode(SKEncodedImageFormat.Png, 100).SaveTo(ms);
					// The new PNG bytes replace any earlier image before the preview is redrawn at
					// PreviewSize.
					Profile.SImage = ms.ToArray();
				}

				UpdatePreview();
			}
		}
	}

	private void UpdatePreview()
	{
		preview.SetImage(Profile.RenderPreview(PreviewSize, false));
	}

	private void RefreshSettingsList()
	{
		// Thirteen settings objects are always listed, and a fourteenth only when the expanded
		// feature set is on.
		var a = new List<FAttachedObjectSettings>();
		a.Add(Profile.SupportSingleSetting);
		a.Add(Profile.SupportLatticeSplitSetting);
		a.Add(Profile.SupportBasicSettings);
		a.Add(Profile.SupportLatticeSetting);
		a.Add(Profile.SupportTreeSetting);
		a.Add(Profile.SupportInternalSetting);
		a.Add(Profile.SupportInternalPropSettings);
		a.Add(Profile.SupportInternalTreeSetting);
		a.Add(Profile.SupportBasePlateSetting);
		a.Add(Profile.SupportBaseConnectorSetting);
		a.Add(Profile.DrainageHoleSettings);
		a.Add(Profile.SupportFeetConnectorSettings);
		a.Add(Profile.SupportCrossSettings);
		if (AppHost.features.IsExpanded())
		{
			a.Add(Profile.SupportLargeLatticeSettings);
		}
		// The list is cleared first, so repeated calls, such as the one after each edit, do not
		// add duplicate rows.
		settingsList.Reset();
		foreach (var v in a)
		{
			settingsList.Apply(v, v.GetIcon(), v.GetTitle(), new string[] { v.GetSubtitle(), v.GetCategoryName(), v.GetGroupName() });
		}
	}

	private void EditSelected()
	{
		// Exactly one selected row is needed; with zero or several selected, nothing happens.
		if (settingsList.GetList().Count == 1)
		{
			var v = settingsList.GetList().First();
			var s = new SupportProfileDialog(AppStartup.dialogFactory.CreateDialogHost("Edit", true), Profile, v);
			s.RunEditor();
			// The list is rebuilt after the dialog closes so that changed titles and subtitles
			// show.
			RefreshSettingsList();
		}
	}

	protected override void OnReset(object a, EventArgs e)
	{

	}

	protected override void OnSaved(object a, EventArgs e)
	{
		// The name is copied before the model call, so the profile already carries the typed name
		// when it is passed to ReadProfile.
		Profile.SName = profileName.GetTitle();
		model.ReadProfile(Profile);
		IsSettingsApplied = true;
	}
}
