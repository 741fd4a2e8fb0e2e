/*
 * Holds the application's user settings in one serializable object whose property initializers
 * supply the defaults, several of them computed at construction from ColorPalette, IconCache,
 * AppStartup and DrawingHelpers. The attributes on the visible settings attach label keys, a
 * SettingPage and a SettingKey, and some add an English help text. Every SKColor property has an
 * int counterpart named with an "_int" suffix. ConvertColorPropertiesToHex copies the colors into
 * those ints, and LoadColorPropertiesFromIndex copies them back, falling back to a same-named
 * ColorPalette property when an int is 0. ApplyWhiteLabelDefaults overwrites a handful of settings
 * according to the WhiteLabel value ColorPalette.uuo() returns.
 */
using System;

namespace FCore.code;

/// <summary>
/// The settings object in this class contains all the software settings. All settings are provided with meta data using attributes.
/// The datatype of the property determines how it is displayed in screen. 
///
/// - For bool we have some extra layout opions
/// </summary>
[Serializable]
public sealed class PelleRia
{
	/// <summary>
	/// Version is a public field, not a property. The reflection loops further down use
	/// GetProperties, so they never see it, and no initializer sets it, so it starts at 0.
	/// </summary>
	public int Version;

	/// <summary>
	/// The three tooltip settings share SettingPage.Appearance and SettingKey.Tooltips, so they
	/// carry the same page and group in their metadata. The two timings are stored as plain int
	/// milliseconds.
	/// </summary>
	[ScaledMeasure("ToolTipDelay", "ToolTipDelayDesc", SettingPage.Appearance, SettingKey.Tooltips, 0, 250d, 1000d, 10d, "ms", IsConditional = true)]
	public int ToolTipDelayMs { get; set; } = 250;

	/// <summary>
	/// The default of 10000 is in milliseconds, which is ten seconds.
	/// </summary>
	[ScaledMeasure("ToolTipShowTime", "ToolTipShowTimeDesc", SettingPage.Appearance, SettingKey.Tooltips, 0, 5000d, 30000d, 100d, "ms", IsConditional = true)]
	public int ToolTipShowTimeMs { get; set; } = 10000;

	[ExtraFlagItem("ShowToolTipsInMainMenu", null, SettingPage.Appearance, SettingKey.Tooltips, false, IsConditional = true)]
	public bool ShowToolTipsInMainMenu { get; set; } = true;



	/// <summary>
	/// Two attributes stack on this property: ToolbarHintAttribute with a help text, and
	/// EnumSettingAttribute with typeof(FCulture) as its type argument. A new object starts at
	/// FCulture.en_GB.
	/// </summary>
	[ToolbarHintAttribute("Language", CommandCategory.General, "Language of the application. Requires a restart if changed.", 0)]
	[EnumSettingAttribute("InterfaceLanguage", null, SettingPage.General, SettingKey.InterfaceLanguage, typeof(FCore.pelleria.FCulture), IsConditional = true)]
	public FCore.pelleria.FCulture fculture { get; set; } = FCore.pelleria.FCulture.en_GB;

	/// <summary>
	/// The property has the same name as its enum type, so the initializer spells out
	/// FCore.code.UIStyle.Advanced in full, and that reads unambiguously next to the property.
	/// </summary>
	[ToolbarHintAttribute("Interface layout", CommandCategory.General, "Interface layout. Basic only contains the necessary tools for normal operation flow. The \r\ntool belt for this can be customized. Advanced mode contains toolbars and more advanced tools.", 0)]
	[EnumSettingAttribute("ChooseInterfaceLayout", "BasicAdvancedInterfaceDesc", SettingPage.General, SettingKey.Layout, typeof(UIStyle), IsConditional = true)]
	public UIStyle UIStyle { get; set; } = FCore.code.UIStyle.Advanced;

	/// <summary>
	/// This is evaluated for each new instance. Because &amp;&amp; short-circuits,
	/// AppStartup.guiMode is read only when ColorPalette.uyg() returns true. An object constructed
	/// while guiMode is false starts with DarkTheme false whatever uyg() returns.
	/// </summary>
	[ExtraFlagItem("DarkTheme", "DarkThemeDesc", SettingPage.General, SettingKey.Layout, false, IsConditional = true)]
	public bool DarkTheme { get; set; } = ColorPalette.uyg() && AppStartup.guiMode;

	/// <summary>
	/// LabeledItem gets two label keys for this single bool. The default false pairs with the
	/// second key, "ToolBarTop".
	/// </summary>
	[ToolbarHintAttribute("Toolbar location", CommandCategory.General, "Toolbar location in advanced mode. Left or Top. Left automatically groups the commands.", 0)]
	[LabeledItem("ToolBarLeft", "ToolBarTop", null, SettingPage.General, SettingKey.Toolbar, IsConditional = true)]
	public bool ToolBarOnLeft { get; set; } = false;

	/// <summary>
	/// false is the default, which pairs with the second label key, "ToolPanelsRight".
	/// </summary>
	[ToolbarHintAttribute("Tool panels location", CommandCategory.General, "Tool panels location in advanced mode. The tool panels contain the machine selection, part lists, support profile selection and all command toolpanels. Right (default) or left.", 0)]
	[LabeledItem("ToolPanelsLeft", "ToolPanelsRight", "ToolPanelsDesc", SettingPage.General, SettingKey.Layout, IsConditional = true)]
	public bool ToolPanelsOnLeft { get; set; } = false;

	/// <summary>
	/// The default comes from IconCache.GetDefaultIconSize(), called each time an PelleRia is
	/// constructed, so it is not a fixed number.
	/// </summary>
	[ToolbarHintAttribute("Icon size", CommandCategory.Appearance, "The icon size used to display links to all commands in the main window. ", 0)]
	[ScaledMeasure("IconSize", null, SettingPage.General, SettingKey.Layout, 0, 8d, 40d, 1d, "-", IsConditional = true, UnitSuffix = "pixels")]
	public int IconSize { get; set; } = IconCache.GetDefaultIconSize();

	/// <summary>
	/// Unlike the layout settings above, this flag and the three after it carry no IsConditional
	/// setting in their attributes.
	/// </summary>
	[ToolbarHintAttribute("Location of the view commands", CommandCategory.General, "When true places the toolbar with the name 'view' on the bottom of the 3d view for easier access.", 0)]
	[ExtraFlagItem("ViewCommandsIn3DViewBottom", null, SettingPage.General, SettingKey.Toolbar, false)]
	public bool ViewToolsInBottom3dView { get; set; } = true;

	[ToolbarHintAttribute("Hide machine and part panel entering tool", CommandCategory.General, "Collapse the machine and parts panel when entering a tool. This can provide more space and focus.", 0)]
	[ExtraFlagItem("CollapseMachineAndPartListWhenEnteringTool", null, SettingPage.General, SettingKey.Toolbar, false)]
	public bool HideMachineAndPartListWhenEnteringTool { get; set; } = false;

	[ToolbarHintAttribute("Check for updates", CommandCategory.General, "Check for updates on machines or the software at startup. Requires internet connection", 0)]
	[ExtraFlagItem("CheckForUpdatesOnStartup", null, SettingPage.General, SettingKey.StartUp, false)]
	public bool CheckForUpdates { get; set; } = true;

	[ToolbarHintAttribute("Check for newly added commands", CommandCategory.General, "Check for newly added commands when a new version is installed.", 0)]
	[ExtraFlagItem("CheckForNewlyAddedCommands", null, SettingPage.General, SettingKey.StartUp, false)]
	public bool CheckForNewlyAddedCommands { get; set; } = (ColorPalette.uuo() != WhiteLabel.Ixvetix );

	[ToolbarHintAttribute("Machine selection at startup", CommandCategory.General, "Show the machine dialog at startup.", 0)]
	[ExtraFlagItem("MachineSelectionAtStartup", null, SettingPage.General, SettingKey.StartUp, false)]
	public bool ChooseMachineOnStartup { get; set; } = true;

	/// <summary>
	/// This setting is marked IsHidden = true, but it still holds a default of true and is stored
	/// with the rest.
	/// </summary>
	[ToolbarHintAttribute("Machine selection", CommandCategory.General, "Select the last used machine at startup or the default machine and profile. If no default is set it will take the first.", 0)]
	[LabeledItem("SelectLastUsedMachineOnStartUp", "SelectDefaultMachineOnStartUp", null, SettingPage.General, SettingKey.StartUp, IsHidden = true)]
	public bool SelectLastUsedMachineOnStartUp { get; set; } = true;

	[ToolbarHintAttribute("Numeric input boxes decimal digits", CommandCategory.General, "Activate this to override the default amount of decimals in numeric input boxes with your custom value. This will apply to all numeric input boxes that don't expect integer values", 0)]
	[ExtraFlagItem("NumericInputDecimalsOverride", null, SettingPage.General, SettingKey.Units, false)]
	public bool NumericInputDecimalsOverride { get; set; } = false;

	/// <summary>
	/// This is hidden through IsHidden = true and shares SettingKey.Units with the override flag
	/// above. The default is 2.
	/// </summary>
	[ScaledMeasure("NumericInputDecimals", "NumericInputDecimalsDesc", SettingPage.General, SettingKey.Units, 0, 0d, 5d, 1d, "-", IsHidden = true)]
	public int NumericInputDecimals { get; set; } = 2;

	[ExtraFlagItem("AllowMouseWheelToChangeNumericSelectionBoxes", null, SettingPage.General, SettingKey.Units, false)]
	public bool AllowMouseWheelScrollsOnNumericInputAndSelectionBoxes { get; set; } = false;

	[ExtraFlagItem("SettingFileBackup", "SettingFileBackupDesc", SettingPage.Backup, SettingKey.SettingsBackup, false)]
	public bool SettingsFileBackups { get; set; } = true;

	/// <summary>
	/// There is no initializer, so a new object holds null here, not an empty string. Any reader
	/// has to cope with null.
	/// </summary>
	[LabeledCommand("DefaultBackupFolder", null, SettingPage.Backup, SettingKey.SettingsBackup, "", false)]
	public string SettingsBackFolder { get; set; }

	/// <summary>
	/// There is no initializer, so this starts at the zero value of FPeriod. The description key is
	/// passed as an empty string where most attributes pass null.
	/// </summary>
	[EnumSettingAttribute("Period", "", SettingPage.Backup, SettingKey.SettingsBackup, typeof(FCore.pelleria.FPeriod))]
	public FCore.pelleria.FPeriod SettingsBackupPeriod { get; set; }

	/// <summary>
	/// The default keeps 10 backup files.
	/// </summary>
	[ScaledMeasure("MaximumFilesToKeep", "MaximumFilesToKeepDesc", SettingPage.Backup, SettingKey.SettingsBackup, 0, 1d, 100d, 10d, "")]
	public int SettingsBackupMaxFilesToKeep { get; set; } = 10;

	[ExtraFlagItem("AutoSave", "AutoSaveDesc", SettingPage.Backup, SettingKey.AutoSave, false)]
	public bool AutoSave { get; set; } = false;

	/// <summary>
	/// Stored as whole minutes. The interval is separate from the AutoSave flag above, so it keeps
	/// its value while auto-save is off.
	/// </summary>
	[ScaledMeasure("AutoSaveMinutes", null, SettingPage.Backup, SettingKey.AutoSave, 0, 1d, 20d, 1d, "min")]
	public int AutoSaveEveryMinutes { get; set; } = 5;

	/// <summary>
	/// Like SettingsBackFolder, this is null on a new object.
	/// </summary>
	[LabeledCommand("AutoSaveFolder", "AutoSaveFolderDesc", SettingPage.Backup, SettingKey.AutoSave, "", false)]
	public string AutoSaveFolder { get; set; }


	/// <summary>
	/// This is off by default. One branch of ApplyWhiteLabelDefaults turns it on together with a
	/// finer snap distance and angle.
	/// </summary>
	[ToolbarHintAttribute("Object manipulator", CommandCategory.Viewport, "The object manipulator is used to move/rotate objects. \r\nYou can activate gridsnap. This will cause parts to be translated/rotated by discrete steps. You can opt as well to display translation amounts when moving objects.\r\nWith the option to drag a part on the XY plane you can move objects over the build platform by holding your mouse down on them. If you activate 'limit drag on platform' \r\nthe parts will not move outside the printable area, including optional dead zone. \r\n", 0)]
	[ExtraFlagItem("GridSnap", "GridSnapDesc", SettingPage.Viewport, SettingKey.ObjectManipulator, false)]
	public bool GridSnap { get; set; } = false;

	[ExtraFlagItem("PixelSnap", "PixelSnapDesc", SettingPage.Viewport, SettingKey.ObjectManipulator, false)]
	public bool PixelSnap { get; set; } = false;

	/// <summary>
	/// The default is 5 mm. ApplyWhiteLabelDefaults can drop it to 0.5, and GridSnapAngle from 45
	/// to 5.
	/// </summary>
	[ScaledMeasure("GridSnapDistance", "GridSnapDistanceDesc", SettingPage.Viewport, SettingKey.ObjectManipulator, 2, 0.1, 1000d, 1d, "mm")]
	public float GridSnapDistance { get; set; } = 5;

	[ScaledMeasure("RotationalSnap", "RotationalSnapDesc", SettingPage.Viewport, SettingKey.ObjectManipulator, 2, 0.1, 360d, 1d, "°")]
	public float GridSnapAngle { get; set; } = 45;

	[ExtraFlagItem("GumballDisplayValues", "GumballDisplayValuesDesc", SettingPage.Viewport, SettingKey.ObjectManipulator, false)]
	public bool GumballDisplayValues { get; set; } = true;

	[ExtraFlagItem("HighLightOnMouseOver", null, SettingPage.Viewport, SettingKey.ObjectManipulator, false)]
	public bool HighLightOnMouseOver { get; set; } = true;

	[ExtraFlagItem("DragPartOnMouseDown", null, SettingPage.Viewport, SettingKey.ObjectManipulator, false)]
	public bool DragPartXYOnMouseDown { get; set; } = false;

	[ExtraFlagItem("LimitDragToBuildPlatform", null, SettingPage.Viewport, SettingKey.ObjectManipulator, false)]
	public bool LimitDragToBuildPlatform { get; set; } = false;

	[ExtraFlagItem("SnapPartsToPlatformOnXYRotation", "SnapPartsToPlatformOnXYRotationDesc", SettingPage.Viewport, SettingKey.ObjectManipulator, false)]
	public bool SnapPartsToPlatformOnXYRotation { get; set; } = true;

	/// <summary>
	/// This is a signed height and can be negative. The default of 0 snaps to the platform level
	/// itself.
	/// </summary>
	[ScaledMeasure("SnapPartsToPlatformOnXYRotationHeight", "SnapPartsToPlatformOnXYRotationHeightDesc", SettingPage.Viewport, SettingKey.ObjectManipulator, 2, -1000d, 1000d, 1d, "mm")]
	public float SnapPartsToHeightValue { get; set; } = 0;

	[ExtraFlagItem("LimitRotationToBuildPlatform", "LimitRotationToBuildPlatformDesc", SettingPage.Viewport, SettingKey.ObjectManipulator, false)]
	public bool LimitRotationToBuildPlatform { get; set; } = true;


	[ToolbarHintAttribute("Right click menu", CommandCategory.Viewport, "The right click menu allows you to quickly access commands on parts or supports. \r\nThe right click speed determines how fast you should click for the menu to popup. If you notice unwanted popups of the menu you can lower the speed.", 0)]
	[ExtraFlagItem("ContextMenuEnabled", null, SettingPage.Viewport, SettingKey.RightClickMenu, false)]
	public bool ContextMenuEnabled { get; set; } = true;

	/// <summary>
	/// The default is 200 ms.
	/// </summary>
	[ScaledMeasure("RightClickSpeed", "RightClickSpeedDesc", SettingPage.Viewport, SettingKey.RightClickMenu, 0, 150d, 1000d, 10d, "ms")]
	public int ContextMenuRightClickSpeedMs { get; set; } = 200;

	[ToolbarHintAttribute("Last command", CommandCategory.Viewport, "This checkbox enables going into the last applicable command quickly. For example into single support mode when you just exited. This saves you a mouse move and click.", 0)]
	[ExtraFlagItem("LastCommandOnRightClick", null, SettingPage.Viewport, SettingKey.LastCommand, false)]
	public bool RightClickLastCommand { get; set; } = false;

	[ToolbarHintAttribute("Performance", CommandCategory.Viewport, "When you are not happy with the display performance you can opt to display just the boundingboxes of meshes in your project. They will be displayed during dragging and viewport manipulation to speed up the drawing.", 0)]
	[ExtraFlagItem("BoundingBoxDuringDrag", null, SettingPage.Viewport, SettingKey.Performance, false)]
	public bool BoundingBoxDuringDrag { get; set; } = false;

	[ExtraFlagItem("BoundingBoxDuringRotatePanZoom", null, SettingPage.Viewport, SettingKey.Performance, false)]
	public bool BoundingBoxDuringRotatePanZoom { get; set; } = false;

	[ExtraFlagItem("BoundingBoxForLinkedCopies", null, SettingPage.Viewport, SettingKey.Performance, false)]
	public bool BoundingBoxLinkedCopies { get; set; } = false;

	[ToolbarHintAttribute("3D Mouse", CommandCategory.Viewport, "When using a 3D Mouse there are some user preferences. Object mode emulates your parts like they are in your hand. Camera mode is the exact opposite as if you are controlling the camera. You can lock the horizon if that feels easier. ", 0)]
	[ExtraFlagItem("Mouse3DLockHorizon", null, SettingPage.Viewport, SettingKey.Mouse3D, false)]
	public bool Mouse3DLockHorizon { get; set; } = false;

	/// <summary>
	/// One bool selects between two label keys. The default false pairs with "Mouse3DObjectMode".
	/// </summary>
	[LabeledItem("Mouse3DCameraMode", "Mouse3DObjectMode", null, SettingPage.Viewport, SettingKey.Mouse3D)]
	public bool Mouse3DCameraMode { get; set; } = false;

	/// <summary>
	/// The default speed is 3. The JobSettings attribute carries the numbers 1, 5 and 1 plus two
	/// label keys.
	/// </summary>
	[JobSettings("Mouse3DSpeed", null, SettingPage.Viewport, SettingKey.Mouse3D, 1, 5, 1, "Mouse3DSpeedMin", "Mouse3DSpeedMax")]
	public int Mouse3DSpeed { get; set; } = 3;

	[ToolbarHintAttribute("Slice trackbar", CommandCategory.Viewport, "By default the trackbar in the view is a single trackbar. With this settings you can make it a double trackbar to clip your models from the bottom as well.", 0)]
	[ExtraFlagItem("SliceTrackBarDouble", null, SettingPage.Viewport, SettingKey.SliceTrackBar, false, IsConditional = true)]
	public bool SliceTrackBarDouble { get; set; } = false;

	[EnumSettingAttribute("NavigatorType", "NavigatorTypeDesc", SettingPage.Viewport, SettingKey.Navigator, typeof(FCore.pelleria.NavigatorType))]
	public FCore.pelleria.NavigatorType NavigatorType { get; set; } = FCore.pelleria.NavigatorType.ViewCube;

	/// <summary>
	/// The collection expression [] creates a new empty list for each settings object, so instances
	/// never share one toolbar list.
	/// </summary>
	[ToolbarHintAttribute("Toolsets", CommandCategory.ToolBelt, "The tool sets is where you setup the toolbars, toolbelt and menu commands of the application. \r\nEach tool set contains a set of commands. In the top you select the active tool set which then loads in the left list. \r\nThe list on the right shows all available commands. You can also create new menu's/toolbars this way. \r\nThe 'file' and 'tool belt' tool sets are required and can't be deleted. \r\nYou can use the left/right buttons to add/remove tools from the tool set. You can use the Up/Down buttons to change the order of commands.\r\nFor changes a program restart is required.\r\n", 0)]
	public System.Collections.Generic.List<FCore.pelleria.FToolbar> ToolBars { get; set; } = [];

	/// <summary>
	/// This is a plain flag with no attribute. It starts false, independent of whether ToolBars
	/// holds entries.
	/// </summary>
	public bool ToolBarIsSetup { get; set; } = false;

	/// <summary>
	/// Each instance gets its own empty workflow list.
	/// </summary>
	public System.Collections.Generic.List<FCore.pelleria.workflow.FWorkFlow> WorkFlows { get; set; } = [];



	/// <summary>
	/// RandomColors and UseMaterialColors both start false. Separate branches of
	/// ApplyWhiteLabelDefaults set one of them true.
	/// </summary>
	[ToolbarHintAttribute("Colors", CommandCategory.Appearance, "These colors set the look and feel of your viewport. \r\nFor parts you can use a random part color or opt to use the material colors set in the print profiles. Drawing objects gray outside the build \r\nplatform helps you to identify parts that might not be printed.", 0)]
	[ExtraFlagItem("RandomColors", "RandomColorsDesc", SettingPage.Appearance, SettingKey.PartColor, false)]
	public bool RandomColors { get; set; } = false;

	[ExtraFlagItem("UseMaterialColors", "UseMaterialColorsDesc", SettingPage.Appearance, SettingKey.PartColor, false)]
	public bool UseMaterialColors { get; set; } = false;

	/// <summary>
	/// CustomColors starts as an empty string, not null. Neither of these two properties has an
	/// attribute.
	/// </summary>
	public string CustomColors { get; set; } = string.Empty;
	public bool DrawMachinePlatform { get; set; } = true;

	/// <summary>
	/// The color defaults come from ColorPalette calls when the object is constructed.
	/// LoadColorPropertiesFromIndex may later replace them from the _int values or from same-named
	/// ColorPalette properties.
	/// </summary>
	[LabelledItem("BackgroundColor", null, SettingPage.Appearance, SettingKey.Colors, "")]
	public SkiaSharp.SKColor BackgroundColor { get; set; } = ColorPalette.uys();

	[LabelledItem("BackgroundColorDarkTheme", null, SettingPage.Appearance, SettingKey.Colors, "")]
	public SkiaSharp.SKColor BackgroundColorDarkTheme { get; set; } = ColorPalette.uyu();

	[LabelledItem("GridLineColor", null, SettingPage.Appearance, SettingKey.Colors, "")]
	public SkiaSharp.SKColor GridColor { get; set; } = ColorPalette.uvu();

	[LabelledItem("GridLineColorDarkTheme", null, SettingPage.Appearance, SettingKey.Colors, "")]
	public SkiaSharp.SKColor GridColorDarkTheme { get; set; } = ColorPalette.uvw();

	/// <summary>
	/// PixelGridColor uses the same ColorPalette.uvu() call as GridColor, so both start equal until
	/// one is changed.
	/// </summary>
	[LabelledItem("PixelGridColor", null, SettingPage.Appearance, SettingKey.Colors, "")]
	public SkiaSharp.SKColor PixelGridColor { get; set; } = ColorPalette.uvu();

	[LabelledItem("BuildTableColor", null, SettingPage.Appearance, SettingKey.Colors, "")]
	public SkiaSharp.SKColor BuildTableColor { get; set; } = ColorPalette.uvq();

	[LabelledItem("BuildTableColorDarkTheme", null, SettingPage.Appearance, SettingKey.Colors, "")]
	public SkiaSharp.SKColor BuildTableColorDarkTheme { get; set; } = ColorPalette.uvs();

	/// <summary>
	/// XAxisColor, YAxisColor and ZAxisColor share the label key "AxesColor". Only the last
	/// argument, "X", "Y" or "Z", tells them apart.
	/// </summary>
	[LabelledItem("AxesColor", null, SettingPage.Appearance, SettingKey.Colors, "X")]
	public SkiaSharp.SKColor XAxisColor { get; set; } = ColorPalette.uvy();

	[LabelledItem("AxesColor", null, SettingPage.Appearance, SettingKey.Colors, "Y")]
	public SkiaSharp.SKColor YAxisColor { get; set; } = ColorPalette.uwa();

	[LabelledItem("AxesColor", null, SettingPage.Appearance, SettingKey.Colors, "Z")]
	public SkiaSharp.SKColor ZAxisColor { get; set; } = ColorPalette.uwc();

	/// <summary>
	/// The four gumball colors follow the same pattern with "X", "Y", "Z" and "Plane" as the last
	/// argument.
	/// </summary>
	[LabelledItem("GumballColor", null, SettingPage.Appearance, SettingKey.Colors, "X")]
	public SkiaSharp.SKColor XGumballColor { get; set; } = ColorPalette.uwe();

	[LabelledItem("GumballColor", null, SettingPage.Appearance, SettingKey.Colors, "Y")]
	public SkiaSharp.SKColor YGumballColor { get; set; } = ColorPalette.uwg();

	[LabelledItem("GumballColor", null, SettingPage.Appearance, SettingKey.Colors, "Z")]
	public SkiaSharp.SKColor ZGumballColor { get; set; } = ColorPalette.uwi();

	[LabelledItem("GumballColor", null, SettingPage.Appearance, SettingKey.Colors, "Plane")]
	public SkiaSharp.SKColor PlaneGumballColor { get; set; } = ColorPalette.uwk();

	[LabelledItem("DefaultPartColor", null, SettingPage.Appearance, SettingKey.PartColor, "")]
	public SkiaSharp.SKColor ObjectDefaultColor { get; set; } = ColorPalette.uwm();

	[LabelledItem("SelectionColor", null, SettingPage.Appearance, SettingKey.Colors, "")]
	public SkiaSharp.SKColor SelectionColor { get; set; } = ColorPalette.uwo();

	[LabelledItem("SupportJointColor", null, SettingPage.Appearance, SettingKey.Colors, "")]
	public SkiaSharp.SKColor NodeColor { get; set; } = ColorPalette.uwq();

	[LabelledItem("SupportBodyColor", null, SettingPage.Appearance, SettingKey.Colors, "")]
	public SkiaSharp.SKColor NodeLineColor { get; set; } = ColorPalette.uws();

	[LabelledItem("CrossSectionColor", null, SettingPage.Appearance, SettingKey.Colors, "")]
	public SkiaSharp.SKColor CrossSectionColor { get; set; } = ColorPalette.uwu();

	/// <summary>
	/// This default is a fixed SkiaSharp color rather than a ColorPalette value, and so are several
	/// further down.
	/// </summary>
	[LabelledItem("CrossSectionColorSupports", null, SettingPage.Appearance, SettingKey.Colors, "")]
	public SkiaSharp.SKColor CrossSectionColorSupports { get; set; } = SkiaSharp.SKColors.Yellow;

	[LabelledItem("LinkedCopyColor", "LinkedCopyColorDesc", SettingPage.Appearance, SettingKey.PartColor, "")]
	public SkiaSharp.SKColor LinkedCopyColor { get; set; } = ColorPalette.uxs();

	[LabelledItem("HelperTipColor", "HelperTipColorDesc", SettingPage.Appearance, SettingKey.Colors, "")]
	public SkiaSharp.SKColor HelperTipColor { get; set; } = SkiaSharp.SKColors.LightGray;

	/// <summary>
	/// BuildPlatformColor has no attribute, yet it still round-trips through
	/// BuildPlatformColor_int. The conversion methods pair properties by type and name, not by
	/// attribute.
	/// </summary>
	public SkiaSharp.SKColor BuildPlatformColor { get; set; } = ColorPalette.uzk();

	[LabelledItem("CreaseColor", null, SettingPage.Appearance, SettingKey.Creases, "")]
	public SkiaSharp.SKColor CreaseColor { get; set; } = SkiaSharp.SKColors.Black;

	[LabelledItem("SupportedSurfaceColor", null, SettingPage.Appearance, SettingKey.Colors, "")]
	public SkiaSharp.SKColor SupportedSurfaceColor { get; set; } = SkiaSharp.SKColors.Green;

	[LabelledItem("SupportedCreaseColor", null, SettingPage.Appearance, SettingKey.Colors, "")]
	public SkiaSharp.SKColor SupportedCreaseColor { get; set; } = SkiaSharp.SKColors.DarkGreen;

	[LabelledItem("NoSupportSurfaceColor", null, SettingPage.Appearance, SettingKey.Colors, "")]
	public SkiaSharp.SKColor NoSupportSurfaceColor { get; set; } = SkiaSharp.SKColors.Red;

	[LabelledItem("SupportSurfaceColor", null, SettingPage.Appearance, SettingKey.Colors, "")]
	public SkiaSharp.SKColor SupportSurfaceColor { get; set; } = SkiaSharp.SKColors.Green;

	/// <summary>
	/// This brightens the same palette color that NodeLineColor starts with, by 60, once at
	/// construction. Changing NodeLineColor afterwards does not change this value.
	/// </summary>
	[LabelledItem("SupportPreviewColor", null, SettingPage.Appearance, SettingKey.Colors, "")]
	public SkiaSharp.SKColor SupportPreviewColor { get; set; } = DrawingHelpers.Brighten(ColorPalette.uws(), 60);

	/// <summary>
	/// This is derived the same way from SelectionColor's palette default, brightened by 30.
	/// </summary>
	[LabelledItem("SupportAdjacentSelectionColor", null, SettingPage.Appearance, SettingKey.Colors, "")]
	public SkiaSharp.SKColor SupportAdjacentSelectionColor { get; set; } = DrawingHelpers.Brighten(ColorPalette.uwo(), 30);

	/// <summary>
	/// Each of these ints mirrors the color property whose name matches it with "_int" removed. The
	/// match is an exact, case-sensitive string compare, so renaming either side breaks the pairing
	/// without any error. A value of 0, which is what a never-written int holds, tells
	/// LoadColorPropertiesFromIndex that nothing is stored.
	/// </summary>
	public int SupportAdjacentSelectionColor_int { get; set; }
	public int SupportPreviewColor_int { get; set; }
	public int SupportedSurfaceColor_int { get; set; }
	public int SupportedCreaseColor_int { get; set; }
	public int NoSupportSurfaceColor_int { get; set; }
	public int SupportSurfaceColor_int { get; set; }
	public int BackgroundColor_int { get; set; }
	public int BackgroundColorDarkTheme_int { get; set; }
	public int GridColor_int { get; set; }
	public int GridColorDarkTheme_int { get; set; }
	public int PixelGridColor_int { get; set; }
	public int BuildTableColor_int { get; set; }
	public int BuildTableColorDarkTheme_int { get; set; }
	public int XAxisColor_int { get; set; }
	public int YAxisColor_int { get; set; }
	public int ZAxisColor_int { get; set; }
	public int XGumballColor_int { get; set; }
	public int YGumballColor_int { get; set; }
	public int ZGumballColor_int { get; set; }
	public int PlaneGumballColor_int { get; set; }
	public int ObjectDefaultColor_int { get; set; }
	public int SelectionColor_int { get; set; }
	public int NodeColor_int { get; set; }
	public int NodeLineColor_int { get; set; }
	public int CrossSectionColor_int { get; set; }
	public int CrossSectionColorSupports_int { get; set; }
	public int ZMinimaColor_int { get; set; }
	/// <summary>
	/// CupColor_int and IslandColor_int are the only mirrors with non-zero initializers. On a fresh
	/// object, LoadColorPropertiesFromIndex therefore sets CupColor and IslandColor from
	/// DrawingHelpers.FromArgb of these numbers rather than keeping their ColorPalette
	/// initializers. ConvertColorPropertiesToHex overwrites both with the current colors.
	/// </summary>
	public int CupColor_int { get; set; } = -804533;
	public int IslandColor_int { get; set; } = -32640;
	public int LargeCrossSectionColor_int { get; set; }
	public int BuildPlatformColor_int { get; set; }
	public int CreaseColor_int { get; set; }
	public int IntersectingSupportColor_int { get; set; }
	public int LinkedCopyColor_int { get; set; }
	public int ShallowPartsColor_int { get; set; }

	public int HelperTipColor_int { get; set; }
	public int PrintabilityColor_int { get; set; }
	public int CriticalAreaColor_int { get; set; }
	public int NonCriticalAreaColor_int { get; set; }
	public int FirstLayerColor_int { get; set; }

	/// <summary>
	/// The grid size is a float in millimetres, 5 by default.
	/// </summary>
	[ToolbarHintAttribute("Build platform", CommandCategory.Appearance, "This determines how you would like the buildplatform to be drawn. \r\nA box area clearly indicates you maximum height. The axis system is drawn in the origin of the machine. The grid size helps you place your parts.", 0)]
	[ScaledMeasure("TableGridSize", "TableGridSizeDesc", SettingPage.Appearance, SettingKey.BuildPlatform, 2, 0d, 100d, 1d, "mm")]
	public float GridSizeMm { get; set; } = 5f;

	[ExtraFlagItem("DrawBuildBoxArea", "DrawBuildPlatformDesc", SettingPage.Appearance, SettingKey.BuildPlatform, false)]
	public bool DrawBuildBoxArea { get; set; } = true;

	[ExtraFlagItem("DrawGridOverBuildPlatform", null, SettingPage.Appearance, SettingKey.BuildPlatform, false)]
	public bool DrawGrid { get; set; } = true;

	[ExtraFlagItem("DrawXYZAxis", "DrawXYZAxisDesc", SettingPage.Appearance, SettingKey.BuildPlatform, false)]
	public bool DrawAxis { get; set; } = true;


	/// <summary>
	/// DrawCreases starts off, while the crease thickness and angle below keep their defaults of 1
	/// and 30 either way.
	/// </summary>
	[ToolbarHintAttribute("Creases", CommandCategory.Appearance, "Creases are the sharp 'edges' of your parts. They are drawn only when 1 part is visible for performance reason. \r\nYou can set the angle between 2 faces here that defines a crease. ", 0)]
	[ExtraFlagItem("DrawCreasesWhenInFocus", null, SettingPage.Appearance, SettingKey.Creases, false)]
	public bool DrawCreases { get; set; } = false;

	[ScaledMeasure("CreaseLineThickness", null, SettingPage.Appearance, SettingKey.Creases, 0, 1d, 5d, 1d, "-")]
	public float CreaseLineThickness { get; set; } = 1;

	[ScaledMeasure("CreaseAngle", null, SettingPage.Appearance, SettingKey.Creases, 2, 5d, 90d, 1d, "°")]
	public float CreaseAngle { get; set; } = 30;

	[ExtraFlagItem("DrawObjectOutsideTableGray", null, SettingPage.Appearance, SettingKey.PlatformWarnings, false)]
	public bool DrawOutsideBuildTableWarning { get; set; } = true;

	[ExtraFlagItem("WarningPartBelowBuidPlatform", null, SettingPage.Appearance, SettingKey.PlatformWarnings, false)]
	public bool WarningPartBelowBuidPlatform { get; set; } = true;

	[ExtraFlagItem("WarningPartOutsideXYPlatform", null, SettingPage.Appearance, SettingKey.PlatformWarnings, false)]
	public bool WarningPartOutsideXYPlatform { get; set; } = true;

	[ExtraFlagItem("WarningForBrokenModelsPlatform", null, SettingPage.Appearance, SettingKey.PlatformWarnings, false)]
	public bool WarnForBrokenModelsOnPlatform { get; set; } = true;


	/// <summary>
	/// The overhang display is on by default. The two colors that follow are fixed SkiaSharp colors
	/// and have _int mirrors like the rest.
	/// </summary>
	[ToolbarHintAttribute("Overhang check", CommandCategory.PrintChecks, "The critical overhang that is allowed by your machine and print process defines how flat you can print without\r\nusing any support. The overhang angle is set in the automatic support generation; auto orientation or in general in the support profile. \r\nYou can choose to draw the critical surface or not. The minima in Z direction indicate the vertices where islands might start. Aternatively you could use \r\nthe island warnings to indicate the entire island.", 0)]
	[ExtraFlagItem("DrawCriticalSurface", "DrawCriticalSurfaceDesc", SettingPage.Appearance, SettingKey.Overhang, false)]
	public bool DrawCriticalArea { get; set; } = true;

	[LabelledItem("CriticalAreaColor", null, SettingPage.Appearance, SettingKey.Overhang, "")]
	public SkiaSharp.SKColor CriticalAreaColor { get; set; } = SkiaSharp.SKColors.Red;

	[LabelledItem("NonCriticalAreaColor", null, SettingPage.Appearance, SettingKey.Overhang, "")]
	public SkiaSharp.SKColor NonCriticalAreaColor { get; set; } = SkiaSharp.SKColors.Orange;

	/// <summary>
	/// The Z minima display starts off, but ZMinimaColor still holds a palette default.
	/// </summary>
	[ExtraFlagItem("ZMinima", "ShowZMinimaDesc", SettingPage.Appearance, SettingKey.Overhang, false)]
	public bool ShowZMinima { get; set; } = false;

	[LabelledItem("ZMinimaColor", null, SettingPage.Appearance, SettingKey.Overhang, "")]
	public SkiaSharp.SKColor ZMinimaColor { get; set; } = ColorPalette.uxg();

	[ExtraFlagItem("ShowFirstLayer", "ShowFirstLayerDesc", SettingPage.Appearance, SettingKey.BottomLayer, false)]
	public bool ShowFirstLayerColor { get; set; } = true;

	[LabelledItem("FirstLayerColor", null, SettingPage.Appearance, SettingKey.BottomLayer, "")]
	public SkiaSharp.SKColor FirstLayerColor { get; set; } = SkiaSharp.SKColors.GreenYellow;

	[ExtraFlagItem("PrintabilityCheck", "PrintabilityCheckDesc", SettingPage.Appearance, SettingKey.Printability, false)]
	public bool DrawPrintibility { get; set; } = false;

	[LabelledItem("Color", null, SettingPage.Appearance, SettingKey.Printability, "")]
	public SkiaSharp.SKColor PrintabilityColor { get; set; } = SkiaSharp.SKColors.IndianRed;


	[ToolbarHintAttribute("Island check", CommandCategory.PrintChecks, "Islands are typically unsupported area's of your part where the print will fail. \r\nIf you turn on live island detection it will show with fine lines where the islands arise. You might need to place extra supports there. \r\nOptionally you can set a minimum island size (ignoring small islands when for example printing small letters), accuracy of the calculation and if you would\r\nlike to show the island as 1 bold line or in total. ", 0)]
	[ExtraFlagItem("ShowIslands", "ShowIslandsDesc", SettingPage.Appearance, SettingKey.Islands, false)]
	public bool ShowIslands { get; set; } = true;

	/// <summary>
	/// This is hidden through IsHidden = true and defaults to false.
	/// </summary>
	[ExtraFlagItem("ShowIslandsOnlyFirstLayer", "", SettingPage.Appearance, SettingKey.Islands, false, IsHidden = true)]
	public bool ShowIslandsOnlyFirstLayer { get; set; } = false;

	[LabelledItem("IslandColor", null, SettingPage.Appearance, SettingKey.Islands, "")]
	public SkiaSharp.SKColor IslandColor { get; set; } = ColorPalette.uxi();

	/// <summary>
	/// The island threshold defaults to 1 and the cup threshold below to 100, both in the "mm2"
	/// unit named by their attributes.
	/// </summary>
	[ScaledMeasure("IslandMinimumSize", "IslandMinimumSizeDesc", SettingPage.Appearance, SettingKey.Islands, 2, 0d, 1000000d, 10d, "mm2")]
	public float IslandMinimumSize { get; set; } = 1;

	[ExtraFlagItem("CollisionDetection", "CollisionDetectionDesc", SettingPage.Appearance, SettingKey.Collisions, false)]
	public bool CollisionDetection { get; set; } = false;


	[ToolbarHintAttribute("Island check", CommandCategory.PrintChecks, "Cups create sections of extreme suction from the part to the build platform. This can cause print failure. \r\nIt can be prevented by connecting the inside of the cup to the outside of the model by adding drainage holes. If this is not possible it's best to rotate the part depending on \r\nthe cup size. You can set a minimum cup size (ignoring small cups) with the size variables. \r\n", 0)]
	[ExtraFlagItem("DisplayCups", "DisplayCupsDesc", SettingPage.Appearance, SettingKey.Cups, false)]
	public bool ShowCups { get; set; } = false;

	[LabelledItem("CupColor", null, SettingPage.Appearance, SettingKey.Cups, "")]
	public SkiaSharp.SKColor CupColor { get; set; } = ColorPalette.uxk();

	[ScaledMeasure("CupMinimumSize", "CupMinimumSizeDesc", SettingPage.Appearance, SettingKey.Cups, 2, 0d, 1000000d, 10d, "mm2")]
	public float CupMinimumSize { get; set; } = 100;


	[ToolbarHintAttribute("Large cross section check", CommandCategory.PrintChecks, "Large cross sections can create excessive release forces in 3d printer operation. Forces are usually correlated to \r\nthe circumference of a part and/or the surface area of a part. If one or both are large then the release force will be large. For both a maximum can be set. \r\n", 0)]
	[ExtraFlagItem("ShowLargeCrossSectionWarning", null, SettingPage.Appearance, SettingKey.LargeCrossSection, false)]
	public bool ShowLargeCrossSections { get; set; } = false;

	[LabelledItem("Color", null, SettingPage.Appearance, SettingKey.LargeCrossSection, "")]
	public SkiaSharp.SKColor LargeCrossSectionColor { get; set; } = ColorPalette.uxm();

	/// <summary>
	/// Both large cross-section limits default to 70, with "%" as the unit in their attributes.
	/// </summary>
	[ScaledMeasure("LargeCrossSectionPct", "LargeCrossSectionPctDesc", SettingPage.Appearance, SettingKey.LargeCrossSection, 0, 1d, 10000d, 1d, "%")]
	public float LargeCrossSectionPct { get; set; } = 70;

	[ScaledMeasure("LargeCircumferencePct", "LargeCircumferencePctDesc", SettingPage.Appearance, SettingKey.LargeCrossSection, 0, 1d, 10000d, 1d, "%")]
	public float LargeCircumferencePct { get; set; } = 70;

	[ToolbarHintAttribute("Intersection check part - support", CommandCategory.PrintChecks, "Supports can intersect with the part. The automatic supporting algoritm rearranges the supports\r\nin the best way possible to avoid intersections with the part. If this is not possible an intersection might happen which is still better than an unsupported part. \r\nThe show intersections toggle will calculate live and color the support parts red if they happen to be intersecting with the model. \r\n", 0)]
	[ExtraFlagItem("CalculateExactPartSupportCollision", "CalculateExactPartSupportCollision", SettingPage.Appearance, SettingKey.Intersections, false)]
	public bool CalculateExactPartSupportCollision { get; set; } = false;

	[LabelledItem("ShowIntersectionsPartSupportColor", null, SettingPage.Appearance, SettingKey.Intersections, "")]
	public SkiaSharp.SKColor IntersectingSupportColor { get; set; } = ColorPalette.uxo();

	/// <summary>
	/// This is hidden, with a default factor of 4.0.
	/// </summary>
	[ScaledMeasure("PartSupportCollisionTipMarginFactor", "PartSupportCollisionTipMarginFactorDesc", SettingPage.Appearance, SettingKey.Intersections, 2, 0.01, 30d, 0.1, "-", IsHidden = true)]
	public float ExactPartSupportCollisionTipMarginFactor { get; set; } = 4.0f;

	[ExtraFlagItem("ShallowParts", "ShallowPartsDesc", SettingPage.Appearance, SettingKey.ShallowParts, false)]
	public bool CalculateShallowParts { get; set; } = false;

	[LabelledItem("ShallowPartsColor", null, SettingPage.Appearance, SettingKey.ShallowParts, "")]
	public SkiaSharp.SKColor ShallowPartsColor { get; set; } = ColorPalette.uxq();

	/// <summary>
	/// The shallow-part checks default to a length of 1 mm and an angle of 15 degrees, per the
	/// units in their attributes.
	/// </summary>
	[ScaledMeasure("MinimumLength", null, SettingPage.Appearance, SettingKey.ShallowParts, 1, 0d, 1000000d, 1d, "mm")]
	public float ShallowPartsMinimumLength { get; set; } = 1f;

	[ScaledMeasure("MinimumAngle", null, SettingPage.Appearance, SettingKey.ShallowParts, 1, 0d, 90d, 1d, "°")]
	public float ShallowPartMinimumAngle { get; set; } = 15f;

	[ExtraFlagItem("ShowPixelGrid", "ShowPixelGridDesc", SettingPage.Appearance, SettingKey.BuildPlatform, false)]
	public bool ShowPixelGrid { get; set; } = false;

	[ExtraFlagItem("SaveAutomaticSupportSettingsOnRun", "SaveAutomaticSupportSettingsOnRunDesc", SettingPage.Supporting, SettingKey.Supporting, false)]
	public bool SupportingSaveSettingsOnRun { get; set; } = true;

	[ExtraFlagItem("SupportingSaveManualSettingsToProfileOnChange", "SupportingSaveManualSettingsToProfileOnChangeDesc", SettingPage.Supporting, SettingKey.Supporting, false)]
	public bool SupportingSaveManualSettingsToProfileOnChange { get; set; } = false;

	[ExtraFlagItem("SelectAllPartsByDefault", "SelectAllPartsByDefaultDesc", SettingPage.Supporting, SettingKey.Supporting, false)]
	public bool SupportingSelectAllByDefault { get; set; } = true;

	[ExtraFlagItem("SupportTipColorsByPointType", "SupportTipColorsByPointTypeDesc", SettingPage.Supporting, SettingKey.Supporting, false)]
	public bool SupportTipColorsByPointType { get; set; } = true;

	/// <summary>
	/// This has no attribute. It is off by default and switched on by two branches of
	/// ApplyWhiteLabelDefaults.
	/// </summary>
	public bool UseWindowsMediaImaging { get; set; } = false;

	[ToolbarHintAttribute("Slicing", CommandCategory.Slicing, "This option will warn you if you have models with possible mesh errors before slicing.", 0)]
	[ExtraFlagItem("WarningForBrokenModels", "WarningForBrokenModelsDesc", SettingPage.Slicing, SettingKey.CPUSlicing, false)]
	public bool WarnForBrokenModelsBeforeSlicing { get; set; } = true;

	[ToolbarHintAttribute("Slicing", CommandCategory.Slicing, "When slicing is done on the CPU you have the option to use multiple cores. \r\nThis will speed up the slicing process.", 0)]
	[ExtraFlagItem("UseMultithreadedSlicing", "UseMultithreadedSlicingDesc", SettingPage.Slicing, SettingKey.CPUSlicing, false)]
	public bool CPUSlicingMultiThreaded { get; set; } = true;

	/// <summary>
	/// This defaults to true, so all logical cores are allowed unless the user turns it off.
	/// </summary>
	[ToolbarHintAttribute("Slicing", CommandCategory.Slicing, "By default the CPU slice engine leaves 2 logical cores for the operating system. \r\nYou can override this and allow it to use all available logical CPU cores. This increases speed but might cause the operating system to freeze during slicing.", 0)]
	[ExtraFlagItem("UseMaximumNumberOfCores", "UseMaximumNumberOfCoresDesc", SettingPage.Slicing, SettingKey.CPUSlicing, false)]
	public bool UseMaximumNumberOfCores { get; set; } = true;

	[ToolbarHintAttribute("Slicing", CommandCategory.Slicing, "By default the CPU slice engine slices on multiple cores and keeps run length encoded layers\r\nin memory. When slicing is completed it writes the entire slice job to disk. Overall this is fastest. \r\nIf you have very big slices in terms of memory (i.e. large pixel sizes > 10000x5000 pixels) you might want to opt to force direct writing the slice output to disk during slicing. \r\nThis will reduce memory usage during slicing.", 0)]
	[ExtraFlagItem("WriteSliceDataDirectlyToDisk", "WriteSliceDataDirectlyToDiskDesc", SettingPage.Slicing, SettingKey.CPUSlicing, false)]
	public bool ForceDirectWriteToDisk { get; set; } = false;

	[EnumSettingAttribute("SliceMemoryCleanUp", "SliceMemoryCleanUpDesc", SettingPage.Slicing, SettingKey.CPUSlicing, typeof(FCore.pelleria.SliceMemoryCleanUp))]
	public FCore.pelleria.SliceMemoryCleanUp SliceMemoryCleanUp { get; set; } = FCore.pelleria.SliceMemoryCleanUp.Default;

	/// <summary>
	/// There is no initializer, so this starts at the zero value of SliceDiskCacheMode, whereas
	/// SliceMemoryCleanUp above names its default explicitly.
	/// </summary>
	[EnumSettingAttribute("SliceDiskCacheMode", "SliceDiskCacheModeDesc", SettingPage.Slicing, SettingKey.CPUSlicing, typeof(FCore.pelleria.SliceDiskCacheMode))]
	public FCore.pelleria.SliceDiskCacheMode SliceDiskCacheMode { get; set; }

	[ExtraFlagItem("SliceLog", "SliceLogDesc", SettingPage.Slicing, SettingKey.SliceSetup, false)]
	public bool SliceLog { get; set; } = false;

	/// <summary>
	/// Both slice folder strings are null on a new object. LastUsedSliceFolder carries no
	/// attribute.
	/// </summary>
	[ToolbarHintAttribute("Default slice folder", CommandCategory.Slicing, "Default slicing folder where to place your sliced files. If no default slice folder is set, the last used folder is automatically saved in settings. Leave this empty if you always want to use the latest used folder. If that folder does not exist the desktop is selected.", 0)]
	[LabeledCommand("DefaultSliceFolder", null, SettingPage.Slicing, SettingKey.SliceSetup, "", false)]
	public string DefaultSliceFolder { get; set; }
	public string LastUsedSliceFolder { get; set; }

	[ToolbarHintAttribute("Slice clipping", CommandCategory.Slicing, "With this setting you determine how parts are handled that are fully or partially outside the build table. The clipping can be usefull if you need vector output files (SLC/SVG) that need to be pre clipped. ", 0)]
	[EnumSettingAttribute("SliceClipping", "SliceClippingDesc", SettingPage.Slicing, SettingKey.SliceClipping, typeof(FCore.pelleria.SliceClippingOption))]
	public FCore.pelleria.SliceClippingOption SliceClipping { get; set; } = FCore.pelleria.SliceClippingOption.IgnorePartsFullyOutside;

	/// <summary>
	/// This is a signed offset in millimetres with a default of 0.
	/// </summary>
	[ScaledMeasure("SliceClippingExtraInwardOffset", null, SettingPage.Slicing, SettingKey.SliceClipping, 2, -100d, 100d, 1d, "mm")]
	public float SliceClippingExtraOffset { get; set; } = 0;

	/// <summary>
	/// There is no initializer, so this starts at the zero value of FUnionSupportCurveOperation.
	/// </summary>
	[EnumSettingAttribute("SupportUnionOperation", "SupportUnionOperationDesc", SettingPage.Slicing, SettingKey.SliceClipping, typeof(FCore.pelleria.FUnionSupportCurveOperation))]
	public FCore.pelleria.FUnionSupportCurveOperation SupportUnionType { get; set; }

	/// <summary>
	/// The default accuracy is 0.1 in the unit the attribute names.
	/// </summary>
	[ScaledMeasure("CurveOffsetUnionAccuracy", "CurveOffsetUnionAccuracyDesc", SettingPage.Slicing, SettingKey.CurveClipping, 5, 0.01f, 1d, 0.01f, "μm")]
	public float CurveOffsetUnionAccuracy { get; set; } = 0.1f;

	[EnumSettingAttribute("CurveOffsetType", "CurveOffsetTypeDesc", SettingPage.Slicing, SettingKey.CurveClipping, typeof(FCore.pelleria.CurveOffsetType))]
	public FCore.pelleria.CurveOffsetType CurveOffsetType { get; set; } = FCore.pelleria.CurveOffsetType.Miter;

	/// <summary>
	/// The default miter limit is 2.0.
	/// </summary>
	[ScaledMeasure("CurveOffsetMiterLimit", "CurveOffsetMiterLimitDesc", SettingPage.Slicing, SettingKey.CurveClipping, 2, 1d, 25d, 1d, "-")]
	public float CurveOffsetMiterLimit { get; set; } = 2.0f;

	/// <summary>
	/// The default mesh detail is 0.
	/// </summary>
	[JobSettings("MeshDetail", "MeshDetailDesc", SettingPage.Graphics, SettingKey.Graphics, 0, 3, 1, "Low", "High")]
	public int MeshDetail { get; set; } = 0;

	[ToolbarHintAttribute("Graphics settings", CommandCategory.Graphics, "The graphics settings are available if you would like to optimize\r\nperformance further. Mesh detail determines with how much detail supports are generated. Anti aliasing gives you smooth edges in your \r\n3d view at the cost of more memory usages on the GPU. For points we have a special shader to smooth them which can be turned of for compatibility older GPU's.", 0)]
	[EnumSettingAttribute("AntiAliasing3DView", "AntiAliasing3DViewDesc", SettingPage.Graphics, SettingKey.Graphics, typeof(FCore.pelleria.AntiAliasing))]
	public FCore.pelleria.AntiAliasing AntiAliasingInterface { get; set; } = FCore.pelleria.AntiAliasing.four;

	[ExtraFlagItem("PointShaderOn", null, SettingPage.Graphics, SettingKey.Graphics, false)]
	public bool PointShaderOn { get; set; } = true;

	/// <summary>
	/// Each instance gets its own empty machine list.
	/// </summary>
	[ToolbarHintAttribute("Machines", CommandCategory.Machines, "The machines page gives you an overview of your current loaded machines. \r\nIf you have 'check for updates' enabled the software will automatically check if there are updates for machines. If you haven't you can manually check for updates with the 'Check for updates' button. The software will try to connect to our machine portal and compare your machines to the latest versions. When there are updates found it will highlight your machines with an 'update' label. \r\nYou can choose to update your machine by selecting them and then pressing the 'update selected' button. This will overwrite current settings. Alternatively if you would like to keep your machine's settings you can add the updated machine as a new machine.\r\n<br><br>\r\nFurther more this panel allows you to add a new machine, copy machines, import/export (.xml), make a machine default or edit the machine. To edit a machine double click or, press the machine in the treeview on the left or click the edit button.\r\n", 0)]
	public System.Collections.Generic.List<FCore.pelleria.Machine> Machines2 { get; set; } = [];

	/// <summary>
	/// The recent-files list starts empty. This class neither orders nor caps it.
	/// </summary>
	public System.Collections.Generic.List<string> RecentFiles { get; set; } = [];

	/// <summary>
	/// testcolor has a testcolor_int mirror, so it passes through both color conversion methods
	/// like any other color.
	/// </summary>
	public SkiaSharp.SKColor testcolor { get; set; } = SkiaSharp.SKColors.Red;
	public int testcolor_int { get; set; }
	/// <summary>
	/// The default name is the literal string "PelleRia".
	/// </summary>
	public string Name { get; set; } = "PelleRia";

	public bool UseShader { get; set; } = true;
	public bool TileSlicing { get; set; }
	public bool TileShowBorder { get; set; }
	public bool LogOpenGLErrors { get; set; }
	public bool FinishSupportingShowMeshJoinWarning { get; set; } = true;
	public bool FinishInfillShowTip { get; set; } = true;
	public bool ShownLanguageSelectionFirstTime { get; set; } = false;
	public bool AcceptedEULA { get; set; } = false;
	/// <summary>
	/// The defaults are 8 measure points in X and 6 in Y.
	/// </summary>
	public int NumberMeasurePointsX { get; set; } = 8;
	public int NumberMeasurePointsY { get; set; } = 6;
	/// <summary>
	/// Both defaults hold groups separated by ';', each group made of space-separated tokens.
	/// </summary>
	public string SpacialValues { get; set; } = "x1 y1;x2 y2;x3 y3;x4 y4;z1 z2 z3 z4;z5 z6 z7 z8";
	public string SpacialMeasurements { get; set; } = "x1 x2;x2 x3;x3 x4;x1 y1;y1 y2;y2 y4;   z1 z2;z1 z5;z2 z6";
	public bool ExactIntersectionCalculation { get; set; } = false;
	public bool DrawCrossSection { get; set; } = true;
	public bool DrawGroundshapes { get; set; } = false;
	public bool DrawInkjetSwaths { get; set; } = false;
	public bool DrawSizes { get; set; } = true;
	public bool RotateAroundCenterBuildTable { get; set; } = true;

	public bool RotateAroundLastSelectedObject { get; set; } = false;
	public bool DrawAxisInCenter { get; set; } = false;
	public bool DrawSupportPoints { get; set; } = false;
	public bool DrawSupportNormals { get; set; } = false;
	public bool DisplayObjectNames { get; set; } = false;
	public bool LiveSupportHelp { get; set; } = false;

	/// <summary>
	/// These three obsolete settings are still stored. ApplyWhiteLabelDefaults assigns the first
	/// two for some labels.
	/// </summary>
	[Obsolete()]
	public bool PerspectiveViewEnteringSupportMode { get; set; } = true;

	[Obsolete()]
	public bool MoveToHeightEnteringSupportMode { get; set; } = false;

	[Obsolete()]
	public float MoveToHeightEnteringSupportModeHeight { get; set; } = 10;

	/// <summary>
	/// Copies every SKColor property into its "_int" counterpart as an int from
	/// DrawingHelpers.ToArgb. Despite the name, no hex text is produced. For colors to survive a
	/// round trip through the ints, this has to run before the ints are stored, and
	/// LoadColorPropertiesFromIndex after they are restored.
	/// </summary>
	public void ConvertColorPropertiesToHex()
	{
		// The property array is fetched once and serves both the outer scan and the counterpart
		// lookup.
		var props = GetType().GetProperties();

		foreach (System.Reflection.PropertyInfo prop in props)
		{
			// Only properties of exactly SKColor type are converted. The int mirrors themselves
			// fail this test, so they are never treated as colors.
			if (prop.PropertyType == typeof(SkiaSharp.SKColor))
			{
				SkiaSharp.SKColor val = (SkiaSharp.SKColor)prop.GetValue(this, null);
				// A linear search finds the counterpart by name. Every SKColor property in this
				// class has one, so nothing is skipped at present.
				System.Reflection.PropertyInfo intProp = System.Linq.Enumerable.FirstOrDefault(props, p => p.Name == prop.Name + "_int");
				// A color without a counterpart would simply be left out, not reported.
				if (intProp != null)
				{
					intProp.SetValue(this, DrawingHelpers.ToArgb(val), null);
				}
			}
		}
	}

	/// <summary>
	/// The reverse of ConvertColorPropertiesToHex: for each SKColor property, a non-zero "_int"
	/// value becomes the color. A zero value sends the method to a ColorPalette property with the
	/// same name as the setting. If there is none, or reading it throws, the color keeps its
	/// current value.
	/// </summary>
	public void LoadColorPropertiesFromIndex()
	{
		var props = GetType().GetProperties();

		foreach (System.Reflection.PropertyInfo prop in props)
		{
			if (prop.PropertyType == typeof(SkiaSharp.SKColor))
			{
				System.Reflection.PropertyInfo intProp = System.Linq.Enumerable.FirstOrDefault(props, p => p.Name == prop.Name + "_int");
				if (intProp != null)
				{
					// The cast assumes the counterpart is an int, which holds for every mirror
					// declared above.
					var val = (int)intProp.GetValue(this, null);

					// Non-zero values win. On a fresh object, CupColor_int is -804533, so CupColor
					// becomes FromArgb(-804533). BackgroundColor_int is 0, so the method looks for
					// a ColorPalette property named BackgroundColor instead.
					if (val != 0)
						prop.SetValue(this, DrawingHelpers.FromArgb(val), null);
					else
						try
						{
							Type paletteType = typeof(ColorPalette);
							// The palette is searched by the settings property name exactly, for
							// example "SelectionColor", not by the _int name.
							System.Reflection.PropertyInfo paletteProp = paletteType.GetProperty(prop.Name);
							if (paletteProp != null)
							{
								// The Type object is passed as the target, which reflection
								// ignores for a static property. Any exception raised here lands
								// in the catch below and leaves the color unchanged.
								SkiaSharp.SKColor paletteColor = (SkiaSharp.SKColor)paletteProp.GetValue(paletteType);
								prop.SetValue(this, paletteColor, null);
							}

						}
						catch (System.Exception)
						{
							//No usable default color in the palette; leave the property as it is.
						}
				}
			}
		}
	}

	/// <summary>
	/// Each sprue settings object is created per instance with new(), so two settings objects never
	/// share one.
	/// </summary>
	public FCore.objects.FSprueSingleSettings SprueSingleSettings { get; set; } = new();
	public FCore.objects.FSprueMultiSettings SprueMultiSettings { get; set; } = new();
	public FCore.objects.FSprueMulti2Settings SprueMulti2Settings { get; set; } = new();
	public FCore.objects.FSprueBarSettings SprueBarSettings { get; set; } = new();
	public FCore.objects.FSprueReservoirInternalSettings SprueReservoirInternalSettings { get; set; } = new();
	public FCore.objects.FSprueStarInternalSettings SprueStarInternalSettings { get; set; } = new();
	public FCore.objects.FSprueLongSettings SprueLongSettings { get; set; } = new();
	public FCore.objects.FSprueRingSettings SprueRingSettings { get; set; } = new();

	/// <summary>
	/// This is obsolete but still stored, and one label branch below assigns it.
	/// </summary>
	[Obsolete()]
	public bool CenterImportedObject { get; set; } = true;

	/// <summary>
	/// Imported parts default to ImportPartPlacement.AutoArrange.
	/// </summary>
	[EnumSettingAttribute("ImportPartPlacement", null, SettingPage.Import, SettingKey.ImportOptions, typeof(ImportPartPlacement))]
	public ImportPartPlacement ImportPlacement { get; set; } = ImportPartPlacement.AutoArrange;

	[ExtraFlagItem("AsForScaleOnImport", null, SettingPage.Import, SettingKey.ImportOptions, false)]
	public bool ScaleOnImport { get; set; } = true;

	[ExtraFlagItem("AutoScaleAtStartUp", null, SettingPage.Import, SettingKey.ImportOptions, false)]
	public bool AutoScaleOnImport { get; set; } = false;

	[ExtraFlagItem("ImportMeshReCalculateNormals", null, SettingPage.Import, SettingKey.ImportOptions, false)]
	public bool ImportMeshReCalculateNormals { get; set; } = true;

	[ExtraFlagItem("SelectPartAfterImport", null, SettingPage.Import, SettingKey.ImportOptions, false)]
	public bool SelectImportedObject { get; set; } = true;

	[ExtraFlagItem("LargeFileImportWarning", null, SettingPage.Import, SettingKey.ImportOptions, false)]
	public bool WarnForLargeFile { get; set; } = true;

	/// <summary>
	/// There is no initializer, so the tolerance starts at 0.
	/// </summary>
	[ScaledMeasure("VertexIndexingTolerance", "VertexIndexingToleranceDesc", SettingPage.Import, SettingKey.ImportOptions, 6, 0d, 0.1f, 0.000001f, "mm")]
	public float VertexIndexingTolerance { get; set; }
	/// <summary>
	/// Both last-used identifiers are null until set. Nullable Guid keeps "none" distinct from an
	/// all-zero Guid.
	/// </summary>
	public System.Guid? LastUsedMachine { get; set; } = null;
	public System.Guid? LastUsedMachinePrintProfile { get; set; } = null;
	/// <summary>
	/// Both dialog filter indexes start at 1.
	/// </summary>
	public int OpenDialogFilterIndex { get; set; } = 1;
	public FCore.pelleria.FImportSupportSettings ImportSupportSettings { get; set; } = new();
	public FCore.pelleria.FImportPlySettings ImportPlySettings { get; set; } = new();
	public FCore.pelleria.FImportSlcSettings ImportSlcSettings { get; set; } = new();
	public FCore.pelleria.FImportSvgSettings ImportSvgSettings { get; set; } = new();
	public FCore.pelleria.FImportCliSettings ImportCliSettings { get; set; } = new();

	public FCore.pelleria.FExportStlSettings ExportStlSettings { get; set; } = new();
	public FCore.pelleria.FExportPlySettings ExportPlySettings { get; set; } = new();
	public FCore.pelleria.FExportSlcSettings ExportSlcSettings { get; set; } = new();
	public FCore.pelleria.FExportSvgSettings ExportSvgSettings { get; set; } = new();
	public FCore.pelleria.FExportCliSettings ExportCliSettings { get; set; } = new();
	public int SaveDialogFilterIndex { get; set; } = 1;
	/// <summary>
	/// The UI key/value list starts empty per instance. UIPerspectiveZoom below has no initializer
	/// and starts null.
	/// </summary>
	public System.Collections.Generic.List<FCore.pelleria.PelleRiaKeyValue> UISerialization { get; set; } = [];
	public string UIPerspectiveZoom { get; set; }
	/// <summary>
	/// Both strings start empty rather than null. Only one label branch below gives them a value.
	/// </summary>
	public string lpClassName { get; set; } = string.Empty;
	public string lpWindowName { get; set; } = string.Empty;
	/// <summary>
	/// Walks an if/else chain over WhiteLabel values, calling ColorPalette.uuo() again at each
	/// test. The first matching branch assigns its settings and the rest are skipped. Assignments
	/// are unconditional, so if this runs after saved settings are loaded, the saved values of
	/// these properties are replaced.
	/// </summary>
	public void ApplyWhiteLabelDefaults()
	{
		if (ColorPalette.uuo() == WhiteLabel.Bratelor)
		{
			this.UseWindowsMediaImaging = true;
			this.DrawGrid = false;
			this.UseMaterialColors = true;
		}
		else
		if (ColorPalette.uuo() == WhiteLabel.MicroForm)
		{
			// This sets a 0.5 mm grid snap and a 5 degree rotation snap, and turns grid snapping
			// on.
			this.UseWindowsMediaImaging = true;
			this.DrawAxis = false;
			this.GridSnap = true;
			this.GridSnapDistance = 0.5f;
			this.GridSnapAngle = 5f;
			this.RandomColors = false;
		}
		else if (ColorPalette.uuo() == WhiteLabel.Rensalix)
		{
			// Both obsolete support-mode settings are flipped from their initializer values here.
			this.PerspectiveViewEnteringSupportMode = false;
			this.MoveToHeightEnteringSupportMode = true;
			// Both window strings receive the same literal value.
			this.lpClassName = "dvwp2";
			this.lpWindowName = "dvwp2";
			this.LiveSupportHelp = true;
		}
		else if (ColorPalette.uuo() == WhiteLabel.Ixvetix)
		{
			// CheckForNewlyAddedCommands is already false for this label from its initializer.
			// Here it is forced false again.
			this.PerspectiveViewEnteringSupportMode = false;
			this.MoveToHeightEnteringSupportMode = true;
			this.LiveSupportHelp = true;
			this.CheckForNewlyAddedCommands = false;
		}
		else if (ColorPalette.uuo() == WhiteLabel.FENVATO)
		{
			// Apart from RandomColors, these assignments repeat the initializer values. They only
			// change something when the object already held other values.
			this.RandomColors = true;
			this.CenterImportedObject = true;
			this.SelectImportedObject = true;
			this.ChooseMachineOnStartup = true;
		}
		else if (ColorPalette.uuo() == WhiteLabel.CalveDor || ColorPalette.uuo() == WhiteLabel.AlbeRio || ColorPalette.uuo() == WhiteLabel.CylaTec)
		{
			this.GumballDisplayValues = true;
			this.ShownLanguageSelectionFirstTime = true;
			this.ImportPlacement = ImportPartPlacement.AutoArrange;
			this.SelectImportedObject = true;
			this.ChooseMachineOnStartup = true;
			// Only this branch turns the point shader off, against the default of true.
			this.PointShaderOn=false;
		}
		else
		{
			ColorPalette.uuo();
		}
	}
}
