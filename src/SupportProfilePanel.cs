/*
 * Builds and drives the support profile editor panel. It has a header with a preview image and an
 * image button, and three pinned tabs that hold grouped settings tables and a list of the
 * profile's attached object settings. BuildLayout places every field into its table, group and tab
 * and adds the result to Model. Loading an image stores a 150 by 150 PNG in profile.SImage and
 * redraws the preview, and editing one attached setting opens an editor and rebuilds the list.
 * Several toggles enable the values beside them, and primary changes pass profile and Model to a
 * property copier.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FCore.pelleria;
using FCore.objects;
using SkiaSharp;

internal sealed class SupportProfilePanel : ChartViewBase
{
	/// <summary>
	/// The support profile this panel shows; the image loader, the preview and the settings list
	/// read or write it directly.
	/// </summary>
	private SupportProfile profile;

	private IDocumentNode tabs;

	private INamedItem headerGroup;

	private IToggleItem headerToggle;

	private IImageItem imageButton;

	/// <summary>
	/// Header image, filled and tinted white in BuildLayout, that shows profile.RenderImage at
	/// PreviewSize.
	/// </summary>
	private IImageStyle previewImage;

	private IDisplaySettings headerLayout;

	private IDisplaySettings headerTable;

	private INamedItem placementGroup;

	private IDisplaySettings placementTable;

	private IPropertyBag2 placementChoice;

	private IFloatItem placementValue1;

	private IFloatItem placementValue2;

	private IFloatItem placementValue3;

	private IPropertyBag2 placementChoice2;

	private IEnumOption<PointPlacement> pointPlacement;

	private INamedItem structureGroup;

	private IDisplaySettings structureTable;

	private IEnumOption<SupportStructureType> structureType;

	private IFloatItem structureValue1;

	private IFloatItem structureValue2;

	private INamedItem levelGroup;

	private IDisplaySettings levelTable;

	private IImageToggle levelToggle;

	private IScalableItem levelValue;

	private INamedItem optionGroup;

	private IDisplaySettings optionTable;

	private IImageToggle optionToggle;

	private IFloatItem optionValue;

	private IFloatItem optionValue2;

	private IImageToggle optionToggle2;

	private INamedItem samplingGroup;

	private IDisplaySettings samplingTable;

	private IImageToggle samplingToggle;

	private IFloatItem samplingValue;

	private IFloatItem samplingValue2;

	private IFloatItem samplingValue3;

	private IEnumOption<PointSampling> pointSampling;

	private INamedItem scaleGroup;

	private IDisplaySettings scaleTable;

	private IImageToggle scaleToggle;

	private IScalableItem scaleValue1;

	private IScalableItem scaleValue2;

	private INamedItem extraGroup;

	private IDisplaySettings extraTable;

	private IImageToggle extraToggle;

	private IFloatItem extraValue;

	private INamedItem pairGroup;

	private IDisplaySettings pairTable;

	private IImageToggle pairToggle;

	private IFloatItem pairValue1;

	private IFloatItem pairValue2;

	private INamedItem tagGroup;

	private IDisplaySettings tagTable;

	private IImageToggle tagToggle1;

	private IImageToggle tagToggle2;

	private IFloatItem tagValue1;

	private IFloatItem tagValue2;

	/// <summary>
	/// Lists the profile's attached object settings on the third tab, with one row per settings
	/// object, a leading column and four titled columns.
	/// </summary>
	private CommandListView<FAttachedObjectSettings> attachedSettingsList;

	private IImageItem editButton;

	private IDisplaySettings firstPageTable;

	private IDisplaySettings secondPageTable;

	private IDisplaySettings objectsPageTable;

	private IRootNode rootNode;

	/// <summary>
	/// Side length in pixels passed to RenderImage for the preview; the header also reserves this
	/// plus 20, i.e. 120.
	/// </summary>
	private static readonly int PreviewSize = 100;

	private void BuildLayout()
	{
		BuildChart(starting: true);
		// The value set here is read back through tabs.Order() to size the settings list columns
		// further down.
		tabs.Order(600);
		previewImage.IsChecked(fill: true);
		previewImage.Tint(SKColors.White);
		tabs.Rename(ResourceStrings.GetString(1582380652), ResourceStrings2.nah());
		tabs.Rename(ResourceStrings.GetString(1582380641), ResourceStrings2.kmq());
		tabs.Rename(ResourceStrings.GetString(1582380570), ResourceStrings2.lwf());
		// Each palette array sums to 100: a single 100 on the two settings pages, 80/20 on the
		// objects page, and 60/40 in every group table.
		firstPageTable.SetPalette(new float[1] { 100f });
		secondPageTable.SetPalette(new float[1] { 100f });
		objectsPageTable.SetPalette(new float[2] { 80f, 20f });
		// Both calls pass 2, once with isSplitter false and 100, once with isSplitter true and
		// PreviewSize + 20 = 120.
		headerLayout.ConfigureLight(2, isSplitter: false, 100f);
		headerLayout.ConfigureLight(2, isSplitter: true, PreviewSize + 20);
		headerTable.SetPalette(new float[2] { 70f, 30f });
		headerTable.SetOptions(ResourceStrings2.mat(), imageButton);
		headerTable.SetOptions(headerToggle);
		headerTable.SetOptions(string.Empty);
		headerGroup.AddChild(headerTable);
		headerLayout.SetOptions(headerGroup, previewImage);
		placementTable.SetPalette(new float[2] { 60f, 40f });
		placementTable.SetOptions(ResourceStrings2.kzc(), placementChoice);
		placementTable.SetOptions(ResourceStrings2.ndz(), placementValue1);
		placementTable.SetOptions(ResourceStrings2.ndv(), placementValue2);
		placementTable.SetOptions(ResourceStrings2.ndx(), placementValue3);
		placementTable.SetOptions(ResourceStrings2.kwk(), placementChoice2);
		placementTable.SetOptions(ResourceStrings2.mny(), pointPlacement);
		placementGroup.AddChild(placementTable);
		structureTable.SetPalette(new float[2] { 60f, 40f });
		structureTable.SetOptions(ResourceStrings2.mzo(), structureType);
		structureTable.SetOptions(ResourceStrings2.mjb(), structureValue1);
		structureTable.SetOptions(ResourceStrings2.mjd(), structureValue2);
		structureGroup.AddChild(structureTable);
		levelTable.SetPalette(new float[2] { 60f, 40f });
		levelTable.SetOptions(levelToggle);
		levelTable.SetOptions(ResourceStrings2.lpz(), levelValue);
		levelGroup.AddChild(levelTable);
		optionTable.SetPalette(new float[2] { 60f, 40f });
		// Here a toggle and its value share one row; UpdateEnabledStates later ties such values to
		// their toggles.
		optionTable.SetOptions(optionToggle, optionValue);
		optionTable.SetOptions(ResourceStrings2.lim(), optionValue2);
		optionTable.SetOptions(optionToggle2);
		optionGroup.AddChild(optionTable);
		samplingTable.SetPalette(new float[2] { 60f, 40f });
		samplingTable.SetOptions(samplingToggle, samplingValue);
		samplingTable.SetOptions(ResourceStrings2.nfb(), samplingValue2);
		samplingTable.SetOptions(ResourceStrings2.nci(), samplingValue3);
		samplingTable.SetOptions(ResourceStrings2.ncv(), pointSampling);
		samplingGroup.AddChild(samplingTable);
		scaleTable.SetPalette(new float[2] { 60f, 40f });
		scaleTable.SetOptions(scaleToggle);
		scaleTable.SetOptions(ResourceStrings2.nkf(), scaleValue1);
		scaleTable.SetOptions(ResourceStrings2.nkw(), scaleValue2);
		scaleGroup.AddChild(scaleTable);
		extraTable.SetPalette(new float[2] { 60f, 40f });
		extraTable.SetOptions(ResourceStrings2.klt());
		// The extra value gets an empty label, following a label-only row from klt.
		extraTable.SetOptions(string.Empty, extraValue);
		extraTable.SetOptions(extraToggle);
		extraGroup.AddChild(extraTable);
		pairTable.SetPalette(new float[2] { 60f, 40f });
		pairTable.SetOptions(pairToggle);
		pairTable.SetOptions(ResourceStrings2.lac(), pairValue1);
		pairTable.SetOptions(ResourceStrings2.laa(), pairValue2);
		pairGroup.AddChild(pairTable);
		tagTable.SetPalette(new float[2] { 60f, 40f });
		tagTable.SetOptions(tagToggle1, tagValue1);
		// Both tag toggles receive the same lne tag string.
		tagToggle1.Tag(ResourceStrings2.lne());
		tagTable.SetOptions(tagToggle2, tagValue2);
		tagToggle2.Tag(ResourceStrings2.lne());
		tagGroup.AddChild(tagTable);
		// The first column is 30 wide, and each of the four titled columns takes a quarter of
		// tabs.Order() less 40; with the 600 set above that is (600 - 40) / 4 = 140 in integer
		// division.
		attachedSettingsList.__ne2684951dd38c489f701ce17(30, string.Empty, checkState: false);
		attachedSettingsList.__ne2684951dd38c489f701ce17((tabs.Order() - 40) / 4, ResourceStrings2.mat(), checkState: false);
		attachedSettingsList.__ne2684951dd38c489f701ce17((tabs.Order() - 40) / 4, ResourceStrings2.mgd(), checkState: false);
		attachedSettingsList.__ne2684951dd38c489f701ce17((tabs.Order() - 40) / 4, ResourceStrings2.nby(), checkState: false);
		attachedSettingsList.__ne2684951dd38c489f701ce17((tabs.Order() - 40) / 4, ResourceStrings2.nag(), checkState: false);
		attachedSettingsList.__nd381d0971214c42051cecb61(400);
		objectsPageTable.SetOptions(ResourceStrings.GetString(1582503020), editButton);
		objectsPageTable.SetOptions(attachedSettingsList);
		firstPageTable.SetOptions(placementGroup);
		firstPageTable.SetOptions(structureGroup);
		firstPageTable.SetOptions(levelGroup);
		firstPageTable.SetOptions(optionGroup);
		secondPageTable.SetOptions(samplingGroup);
		secondPageTable.SetOptions(scaleGroup);
		secondPageTable.SetOptions(extraGroup);
		secondPageTable.SetOptions(pairGroup);
		secondPageTable.SetOptions(tagGroup);
		// All three pages are inserted pinned, under the same titles that the Rename calls above
		// were keyed by.
		tabs.InsertChild(firstPageTable, ResourceStrings.GetString(1582380652), makePinned: true);
		tabs.InsertChild(secondPageTable, ResourceStrings.GetString(1582380641), makePinned: true);
		tabs.InsertChild(objectsPageTable, ResourceStrings.GetString(1582380570), makePinned: true);
		// When AppHost.ajox is set, the tabs get 800 instead of 650 and are nested under a node
		// from CreateCounter(400). Either way, Model receives the header, the tab container and
		// layout, in that order.
		if (AppHost.ajox)
		{
			tabs.__nd381d0971214c42051cecb61(800);
			rootNode = AppHost.ajpg.CreateCounter(400);
			rootNode.AddChild((IPropertyBag)tabs);
			((ISceneNode)Model).AddChildren(new IPropertyBag[3] { headerLayout, rootNode, layout });
		}
		else
		{
			tabs.__nd381d0971214c42051cecb61(650);
			((ISceneNode)Model).AddChildren(new IPropertyBag[3] { headerLayout, tabs, layout });
		}
	}

	private void OnLoadImageClick(object sender, System.EventArgs e)
	{
		using (ProfileFileDialog dialog = AppHost.ajpf.__n9fb38ac9727929f0677769e7())
		{
			// Nothing changes unless this dialog call returns true.
			if (dialog.__na237b08343d77cf55d1a1ba0(AppHost.ajrc(), b_anonymizeData: true, b_includeIps: false, ResourceStrings2.mpz()))
			{
				SKBitmap bitmap = SKBitmap.Decode(dialog.__nd69e25cb96d537f7048739c5());
				// An image that is not exactly 150 by 150 is resized to that size, e.g. 300 by 200
				// becomes 150 by 150.
				if (bitmap.Width != 150 || bitmap.Height != 150)
				{
					bitmap = BitmapHelpers.ResizeBitmap(bitmap, 150, 150);
				}
				using (MemoryStream memoryStream = new MemoryStream())
				{
					// Encoded as PNG at quality 100 into memory; the bytes replace profile.SImage
					// before the preview is re-rendered.
					bitmap.Encode(SKEncodedImageFormat.Png, 100).SaveTo(memoryStream);
					profile.SImage = memoryStream.ToArray();
				}
				UpdatePreview();
			}
		}
	}

	private void UpdatePreview()
	{
		// The preview comes from profile.RenderImage rather than from SImage directly, rendered at
		// PreviewSize.
		previewImage.Image(profile.RenderImage(PreviewSize, false));
	}

	private void RefreshAttachedSettings()
	{
		// Twelve settings objects are always listed, in this fixed order. A thirteenth,
		// SupportLargeLatticeSettings, is added only when CommandRegistry.adon.IsExpanded() is
		// true.
		System.Collections.Generic.List<FAttachedObjectSettings> list = new System.Collections.Generic.List<FAttachedObjectSettings>();
		list.Add(profile.SupportSingleSetting);
		list.Add(profile.SupportBasicSettings);
		list.Add(profile.SupportLatticeSetting);
		list.Add(profile.SupportTreeSetting);
		list.Add(profile.SupportInternalSetting);
		list.Add(profile.SupportInternalPropSettings);
		list.Add(profile.SupportInternalTreeSetting);
		list.Add(profile.SupportBasePlateSetting);
		list.Add(profile.SupportBaseConnectorSetting);
		list.Add(profile.DrainageHoleSettings);
		list.Add(profile.SupportFeetConnectorSettings);
		list.Add(profile.SupportCrossSettings);
		if (CommandRegistry.adon.IsExpanded())
		{
			list.Add(profile.SupportLargeLatticeSettings);
		}
		attachedSettingsList.__n5c9f1904328c01d75a454e5e();
		foreach (FAttachedObjectSettings settings in list)
		{
			// Each settings object is added together with five values read from it.
			attachedSettingsList.__n3f7e1b8c44b78f59c5ba458b(settings, settings.__nef9587a93d9f7657812c6eae(), settings.__n2b34c7bb2afcd23c2b9cb502(), settings.__nd5de4e635d2d2af8a41bcaa6(), settings.__n7778fa2afe05e62fd81ea9de(), settings.__n619db138ca2270d14cfecd8b());
		}
	}

	private void EditSelectedSettings()
	{
		// Editing runs only when exactly one row is selected; zero or several selected rows do
		// nothing.
		if (attachedSettingsList.__n40db8340220bf36ddd88ff15().Count == 1)
		{
			FAttachedObjectSettings selectedSettings = attachedSettingsList.__n40db8340220bf36ddd88ff15().First();
			// The editor receives two nodes from AppHost.ajpf, the profile and the selected
			// settings. After hca() returns, the list is rebuilt so its rows show the current
			// values.
			me editor = new me(AppHost.ajpf.__n457240f10ed0bc2d6b24bf02(ResourceStrings.GetString(1582380559), b_stopPropagation: true), AppHost.ajpf.__n015a69a70f1aebcacad00a7a(ResourceStrings.GetString(1582380599), syncInvoke: false), profile, selectedSettings);
			editor.hca();
			RefreshAttachedSettings();
		}
	}

	private void UpdateEnabledStates()
	{
		// Each value follows its toggle's checked state; scaleToggle and pairToggle each drive two
		// values, while levelValue, optionValue2, samplingValue2, samplingValue3 and extraValue
		// are not touched here.
		samplingValue.IsActive(samplingToggle.IsChecked());
		scaleValue1.IsActive(scaleToggle.IsChecked());
		scaleValue2.IsActive(scaleToggle.IsChecked());
		pairValue2.IsActive(pairToggle.IsChecked());
		pairValue1.IsActive(pairToggle.IsChecked());
		optionValue.IsActive(optionToggle.IsChecked());
		tagValue1.IsActive(tagToggle1.IsChecked());
		tagValue2.IsActive(tagToggle2.IsChecked());
	}

	/// <summary>
	/// Secondary changes are ignored.
	/// </summary>
	protected override void OnSecondaryChanged(object sender, System.EventArgs e)
	{
	}

	protected override void OnPrimaryChanged(object sender, System.EventArgs e)
	{
		// Every primary change passes profile and Model to ChoiceItemFactory.CopyPropertiesTo.
		ChoiceItemFactory.CopyPropertiesTo(profile, Model);
	}
}
