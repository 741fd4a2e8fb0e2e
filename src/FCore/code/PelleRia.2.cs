/*
 * Holds the application's user preferences as one serializable object. Each preference is a
 * private field behind a get/set property, and many carry setting attributes (aliased above) with
 * a label key, a description key, a settings page, a section and, for numbers, a list of numeric
 * bounds and a unit, so a settings screen can be built by reflecting over the properties. The
 * constructor fills in defaults, mostly colors from ThemeConfig getters, and
 * ApplyWhiteLabelDefaults then overwrites a few of them for the active white label. Every color is
 * kept twice, as an SKColor property and as an int property with a suffixed name. Four reflection
 * methods copy ARGB values between the two: the save direction writes the ints, and the load
 * direction reads them back, treating 0 as unset and falling back to a same-named static color on
 * ThemeConfig or ColorPalette.
 */
using FCore.pelleria;
using FCore.pelleria.workflow;
using FCore.objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SkiaSharp;

namespace FCore.code
{
    // The configuration dialog (StyleGroup, EnumHelper) reads SettingBindingAttribute; these are its setting attributes
    // under the names of the ListItemBase copy (same constructor shapes, the excluded PelleRia.cs tags the same properties with them).
    using CheckOptionAttribute = global::ExtraFlagItem;
    using TitledItem = global::LabelledItem;
    using RangeAttribute = global::ScaledMeasure;
    using EnumAttribute = global::EnumSettingAttribute;
    using ChoiceAttribute2 = global::LabeledItem;
    using NamedSetting = global::LabeledCommand;
    using ListItem = global::JobSettings;
    using SettingOwner = global::SettingPage;
    using SettingSection = global::SettingKey;

    /// <summary>
    /// Marked [Serializable], so runtime formatters that honour this attribute write the private
    /// fields rather than the properties. Renaming a backing field can therefore stop older saved
    /// data from mapping onto it.
    /// </summary>
    [Serializable]
    public sealed class PelleRia
    {
        /// <summary>
        /// No member of this class assigns Version, so a new instance carries 0 until a caller sets
        /// it.
        /// </summary>
        public int Version;

        /// <summary>
        /// In C#, field and auto-property initializers run before this body, so where both give a
        /// value the assignment here wins. For example, backgroundColorDarkTheme starts as (30, 30,
        /// 30) but ends as ThemeConfig.GetDarkGridColor(). Values that only an initializer sets,
        /// such as toolTipDelayMs = 250, survive construction unchanged.
        /// </summary>
        public PelleRia()
        {
            // The && short-circuits, so AppHost.HasWindows is read only when
            // ThemeConfig.GetShowLegend() returns true. If either is false, the dark theme starts
            // off.
            DarkTheme = ThemeConfig.GetShowLegend() && AppHost.HasWindows;
            // This lies inside the 1 to 5 numbers listed on the Mouse3DSpeed attribute, so a
            // settings control built from that attribute can show it without adjusting.
            Mouse3DSpeed = 3;
            Mouse3DCameraMode = false;
            Mouse3DLockHorizon = false;
            // This repeats the bool field's own default of false, so it only makes the starting
            // value explicit.
            HideMachineAndPartListWhenEnteringTool = false;
            // Both dialog filter indexes start at 1, not 0. Their backing fields have no
            // initializer, so without these lines they would be 0.
            OpenDialogFilterIndex = 1;
            SaveDialogFilterIndex = 1;
            // The language starts as en_GB whatever the machine's locale is. The ImageAttribute
            // text on this property says that a change needs a restart.
            fculture = FCore.pelleria.FCulture.en_GB;
            testcolor = SkiaSharp.SKColors.Red;
            // The display name comes from ResourceStrings by numeric id, so its text depends on
            // the loaded resources, not on this class.
            Name = ResourceStrings.GetString(1582505240);
            // machines2 has no initializer, so this assignment is what keeps Machines2 non-null on
            // a freshly built instance. Callers can still replace it with null through the setter.
            Machines2 = new List<FCore.pelleria.Machine>();
            UseShader = true;
            // This matches the field initializer, so the anti-aliasing default stays at the same
            // enum member either way.
            AntiAliasingInterface = FCore.pelleria.AntiAliasing.four;
            MeshDetail = 0;
            TileSlicing = false;
            TileShowBorder = false;
            UseWindowsMediaImaging = false;
            LogOpenGLErrors = false;
            PointShaderOn = true;
            HighLightOnMouseOver = true;
            // The measure-point counts start at 8 along X and 6 along Y. No setting attribute is
            // attached to either, so they are not exposed on the settings screen.
            NumberMeasurePointsX = 8;
            NumberMeasurePointsY = 6;
            // Both spatial strings are read from ResourceStrings by id, like Name above.
            SpacialValues = ResourceStrings.GetString(1582505226);
            SpacialMeasurements = ResourceStrings.GetString(1582505539);
            CenterImportedObject = true;
            SelectImportedObject = true;
            ChooseMachineOnStartup = true;
            SelectLastUsedMachineOnStartUp = true;
            // AutoArrange is also what one group of white labels in ApplyWhiteLabelDefaults sets,
            // so for them the later call leaves this value in place.
            ImportPlacement = ImportPartPlacement.AutoArrange;
            AutoScaleOnImport = false;
            CheckForUpdates = true;
            ImportMeshReCalculateNormals = true;
            // The grid size, snap distance and snap angle start at 5 mm, 5 mm and 45 degrees. One
            // branch of ApplyWhiteLabelDefaults later replaces the snap values with 0.5 mm and 5
            // degrees and turns GridSnap on.
            GridSizeMm = 5;
            GridSnapDistance = 5;
            GridSnapAngle = 45;
            GridSnap = false;
            LiveSupportHelp = false;
            GumballDisplayValues = true;
            DrawSupportNormals = false;
            DrawSupportPoints = false;
            DrawAxis = true;
            RotateAroundCenterBuildTable = true;
            DrawBuildBoxArea = true;
            DrawCrossSection = true;
            DrawGroundshapes = false;
            DrawGrid = true;
            DrawInkjetSwaths = false;
            DrawCriticalArea = true;
            DrawSizes = true;
            DrawSupportNormals = false;
            DrawSupportPoints = false;
            ContextMenuEnabled = true;
            // 200 ms lies within the 150 to 1000 numbers on the RightClickSpeed attribute.
            ContextMenuRightClickSpeedMs = 200;
            SliceTrackBarDouble = false;
            DrawOutsideBuildTableWarning = true;
            DrawMachinePlatform = true;
            // These three assignments target members marked [Obsolete], which makes the compiler
            // warn here. ApplyWhiteLabelDefaults assigns two of them again for some white labels.
            MoveToHeightEnteringSupportMode = false;
            MoveToHeightEnteringSupportModeHeight = 10;
            PerspectiveViewEnteringSupportMode = true;
            // Starts as an empty string rather than null, so string operations on CustomColors in
            // a new instance do not meet a null.
            CustomColors = String.Empty;
            // The theme colors here come from ThemeConfig getter methods. LoadColorsFromInts falls
            // back by property name instead, so for example BackgroundColor is looked up as a
            // ThemeConfig property called BackgroundColor, not through GetCanvasColor.
            BackgroundColor = ThemeConfig.GetCanvasColor();
            // This overwrites the (30, 30, 30) initializer on backgroundColorDarkTheme, so that
            // literal never survives construction.
            BackgroundColorDarkTheme = ThemeConfig.GetDarkGridColor();
            BuildTableColor = ThemeConfig.GetLightTextColor();
            BuildTableColorDarkTheme = ThemeConfig.GetDefaultTextColor();
            GridColor = ThemeConfig.GetDisabledColor();
            GridColorDarkTheme = ThemeConfig.GetLightBackgroundColor();
            PixelGridColor = ThemeConfig.GetDisabledColor();
            XAxisColor = ThemeConfig.GetErrorColor();
            YAxisColor = ThemeConfig.GetOkColor();
            ZAxisColor = ThemeConfig.GetInfoColor();
            XGumballColor = ThemeConfig.GetAlertColor();
            YGumballColor = ThemeConfig.GetHighlightColor();
            ZGumballColor = ThemeConfig.GetLinkColor();
            PlaneGumballColor = ThemeConfig.GetWarnColor();
            ObjectDefaultColor = ThemeConfig.GetAccentColor();
            SelectionColor = ThemeConfig.GetSelectionColor();
            NodeColor = ThemeConfig.GetTableHeaderColor();
            NodeLineColor = ThemeConfig.GetTableBorderColor();
            CrossSectionColor = ThemeConfig.GetTableTextColor();
            // The crease color is fixed to black instead of coming from ThemeConfig, so it does
            // not change with the theme.
            CreaseColor = SkiaSharp.SKColors.Black;
            CreaseLineThickness = 1;
            DrawCreases = false;
            // Creases start at a 30 degree angle and a 1-unit line thickness, and drawing them
            // starts off.
            CreaseAngle = 30;
            BuildPlatformColor = ThemeConfig.GetOutlineColor();
            ZMinimaColor = ThemeConfig.GetToolbarColor();
            CupColor = ThemeConfig.GetToolbarHoverColor();
            LargeCrossSectionColor = ThemeConfig.GetToolbarPressedColor();
            IslandColor = ThemeConfig.GetToolbarTextColor();
            IntersectingSupportColor = ThemeConfig.GetToolbarBorderColor();
            LinkedCopyColor = ThemeConfig.GetPanelColor();
            // This replaces the YellowGreen initializer on shallowPartsColor, so new instances use
            // the theme's scrollbar color instead.
            ShallowPartsColor = ThemeConfig.GetScrollbarColor();
            // Each sprue settings object is created here because none of their backing fields has
            // an initializer. Without these lines every Sprue*Settings property would start as
            // null.
            SprueSingleSettings = new FSprueSingleSettings();
            SprueMultiSettings = new FSprueMultiSettings();
            SprueMulti2Settings = new FSprueMulti2Settings();
            SprueBarSettings = new FSprueBarSettings();
            SprueReservoirInternalSettings = new FSprueReservoirInternalSettings();
            SprueStarInternalSettings = new FSprueStarInternalSettings();
            SprueLongSettings = new FSprueLongSettings();
            SprueRingSettings = new FSprueRingSettings();
            FinishSupportingShowMeshJoinWarning = true;
            ShownLanguageSelectionFirstTime = false;
            FinishInfillShowTip = true;
            // The two window-name strings start empty. Only one branch of ApplyWhiteLabelDefaults
            // fills them.
            lpWindowName = String.Empty;
            lpClassName = String.Empty;

            // GetWhiteLabel() is checked here as well as in ApplyWhiteLabelDefaults, so for this
            // label CheckForNewlyAddedCommands is already false before that method runs. For every
            // other label it keeps the initializer's true.
            if (ThemeConfig.GetWhiteLabel() == WhiteLabel.Ixvetix)
            {
                CheckForNewlyAddedCommands = false;
            }
            
            // The four support-surface colors are fixed SkiaSharp named colors, set last and not
            // taken from the theme. Their *_int mirrors stay 0 until a save-direction color method
            // runs.
            NoSupportSurfaceColor = SkiaSharp.SKColors.Red;
            SupportSurfaceColor = SkiaSharp.SKColors.Green;
            SupportedSurfaceColor = SkiaSharp.SKColors.Green;
            SupportedCreaseColor = SkiaSharp.SKColors.DarkGreen;
        }

        /// <summary>
        /// Keeps its initializer value of 250 ms because the constructor does not assign it.
        /// </summary>
        private int toolTipDelayMs = 250;
        [RangeAttribute("ToolTipDelay", "ToolTipDelayDesc", SettingOwner.Appearance, SettingSection.Tooltips, 0, 250, 1000, 10, "ms", HasCondition = true)]
        public int ToolTipDelayMs
        {
            // Like every property in this class, the accessors are a plain read and write of the
            // backing store: no clamping to the attribute's numbers, no null checks and no change
            // notification.
            get
            {
                return toolTipDelayMs;
            }

            set
            {
                toolTipDelayMs = value;
            }
        }

        /// <summary>
        /// Starts at 10000 ms from the initializer. This is the value the attribute's 0, 5000,
        /// 30000, 100 numbers sit around, but the setter stores any int.
        /// </summary>
        private int toolTipShowTimeMs = 10000;
        [RangeAttribute("ToolTipShowTime", "ToolTipShowTimeDesc", SettingOwner.Appearance, SettingSection.Tooltips, 0, 5000, 30000, 100, "ms", HasCondition = true)]
        public int ToolTipShowTimeMs
        {
            get
            {
                return toolTipShowTimeMs;
            }

            set
            {
                toolTipShowTimeMs = value;
            }
        }

        /// <summary>
        /// Starts true from its initializer, and the constructor leaves it alone.
        /// </summary>
        private bool showToolTipsInMainMenu = true;
        [CheckOptionAttribute("ShowToolTipsInMainMenu", null, SettingOwner.Appearance, SettingSection.Tooltips, false, HasCondition = true)]
        public bool ShowToolTipsInMainMenu
        {
            get
            {
                return showToolTipsInMainMenu;
            }

            set
            {
                showToolTipsInMainMenu = value;
            }
        }

        /// <summary>
        /// This is the backing field behind the lower-case fculture property. The constructor sets
        /// it to en_GB.
        /// </summary>
        private FCore.pelleria.FCulture culture;
        /// <summary>
        /// The property carries two attributes: ImageAttribute holds page text for the General
        /// page, and the enum attribute hands the FCulture type to the settings screen so it can
        /// list the choices.
        /// </summary>
        [ImageAttribute("Language", SettingsPage.General, "Language of the application. Requires a restart if changed.", 0)]
        [EnumAttribute("InterfaceLanguage", null, SettingOwner.General, SettingSection.InterfaceLanguage, typeof(FCore.pelleria.FCulture), HasCondition = true)]
        public FCore.pelleria.FCulture fculture
        {
            get
            {
                return culture;
            }

            set
            {
                culture = value;
            }
        }

        /// <summary>
        /// Starts at UIStyle.Advanced from the initializer. The constructor does not assign it.
        /// </summary>
        private UIStyle uiStyle = UIStyle.Advanced;
        [ImageAttribute("Interface layout", SettingsPage.General, "Interface layout. Basic only contains the necessary tools for normal operation flow. The \r\ntool belt for this can be customized. Advanced mode contains toolbars and more advanced tools.", 0)]
        [EnumAttribute("ChooseInterfaceLayout", "BasicAdvancedInterfaceDesc", SettingOwner.General, SettingSection.Layout, typeof(UIStyle), HasCondition = true)]
        public UIStyle UIStyle
        {
            get
            {
                return uiStyle;
            }

            set
            {
                uiStyle = value;
            }
        }

        /// <summary>
        /// No initializer. The constructor sets it from ThemeConfig.GetShowLegend() and
        /// AppHost.HasWindows.
        /// </summary>
        private bool darkTheme;
        [CheckOptionAttribute("DarkTheme", "DarkThemeDesc", SettingOwner.General, SettingSection.Layout, false, HasCondition = true)]
        public bool DarkTheme
        {
            get
            {
                return darkTheme;
            }

            set
            {
                darkTheme = value;
            }
        }

        /// <summary>
        /// Nothing in this class assigns it, so the toolbar starts with the bool default of false.
        /// </summary>
        private bool toolBarOnLeft;
        /// <summary>
        /// The choice attribute carries two label keys, one for each state of the bool, instead of
        /// a single check-box label.
        /// </summary>
        [ImageAttribute("Toolbar location", SettingsPage.General, "Toolbar location in advanced mode. Left or Top. Left automatically groups the commands.", 0)]
        [ChoiceAttribute2("ToolBarLeft", "ToolBarTop", null, SettingOwner.General, SettingSection.Toolbar, HasCondition = true)]
        public bool ToolBarOnLeft
        {
            get
            {
                return toolBarOnLeft;
            }

            set
            {
                toolBarOnLeft = value;
            }
        }

        /// <summary>
        /// Defaults to false because nothing here assigns it. The ImageAttribute text calls the
        /// right-hand placement the default.
        /// </summary>
        private bool toolPanelsOnLeft;
        [ImageAttribute("Tool panels location", SettingsPage.General, "Tool panels location in advanced mode. The tool panels contain the machine selection, part lists, support profile selection and all command toolpanels. Right (default) or left.", 0)]
        [ChoiceAttribute2("ToolPanelsLeft", "ToolPanelsRight", "ToolPanelsDesc", SettingOwner.General, SettingSection.Layout, HasCondition = true)]
        public bool ToolPanelsOnLeft
        {
            get
            {
                return toolPanelsOnLeft;
            }

            set
            {
                toolPanelsOnLeft = value;
            }
        }

        /// <summary>
        /// The initializer calls TypeHelper.GetDefaultIconSize() once per instance, so the starting
        /// size depends on that helper. The attribute lists 8 and 40 among its numbers with
        /// "pixels" as the unit.
        /// </summary>
        private int iconSize = TypeHelper.GetDefaultIconSize();
        [ImageAttribute("Icon size", SettingsPage.Appearance, "The icon size used to display links to all commands in the main window. ", 0)]
        [RangeAttribute("IconSize", null, SettingOwner.General, SettingSection.Layout, 0, 8, 40, 1, "-", HasCondition = true, Unit = "pixels")]
        public int IconSize
        {
            get
            {
                return iconSize;
            }

            set
            {
                iconSize = value;
            }
        }

        /// <summary>
        /// Starts true from its initializer. Unlike many check options here, its attribute has no
        /// HasCondition flag.
        /// </summary>
        private bool viewToolsInBottom3dView = true;
        [ImageAttribute("Location of the view commands", SettingsPage.General, "When true places the toolbar with the name 'view' on the bottom of the 3d view for easier access.", 0)]
        [CheckOptionAttribute("ViewCommandsIn3DViewBottom", null, SettingOwner.General, SettingSection.Toolbar, false)]
        public bool ViewToolsInBottom3dView
        {
            get
            {
                return viewToolsInBottom3dView;
            }

            set
            {
                viewToolsInBottom3dView = value;
            }
        }

        /// <summary>
        /// The constructor also sets this to false, which matches the field default.
        /// </summary>
        private bool hideMachineAndPartListWhenEnteringTool;
        [ImageAttribute("Hide machine and part panel entering tool", SettingsPage.General, "Collapse the machine and parts panel when entering a tool. This can provide more space and focus.", 0)]
        [CheckOptionAttribute("CollapseMachineAndPartListWhenEnteringTool", null, SettingOwner.General, SettingSection.Toolbar, false)]
        public bool HideMachineAndPartListWhenEnteringTool
        {
            get
            {
                return hideMachineAndPartListWhenEnteringTool;
            }

            set
            {
                hideMachineAndPartListWhenEnteringTool = value;
            }
        }

        /// <summary>
        /// No initializer, so it would be false. The constructor turns update checks on.
        /// </summary>
        private bool checkForUpdates;
        [ImageAttribute("Check for updates", SettingsPage.General, "Check for updates on machines or the software at startup. Requires internet connection", 0)]
        [CheckOptionAttribute("CheckForUpdatesOnStartup", null, SettingOwner.General, SettingSection.StartUp, false)]
        public bool CheckForUpdates
        {
            get
            {
                return checkForUpdates;
            }

            set
            {
                checkForUpdates = value;
            }
        }

        /// <summary>
        /// Initialized to true. The constructor and one branch of ApplyWhiteLabelDefaults both set
        /// it to false for the same white label, so it stays false for that label whichever runs
        /// last.
        /// </summary>
        private bool checkForNewlyAddedCommands = true;
        [ImageAttribute("Check for newly added commands", SettingsPage.General, "Check for newly added commands when a new version is installed.", 0)]
        [CheckOptionAttribute("CheckForNewlyAddedCommands", null, SettingOwner.General, SettingSection.StartUp, false)]
        public bool CheckForNewlyAddedCommands
        {
            get
            {
                return checkForNewlyAddedCommands;
            }

            set
            {
                checkForNewlyAddedCommands = value;
            }
        }

        /// <summary>
        /// The constructor sets it true, and two branches of ApplyWhiteLabelDefaults set it true
        /// again.
        /// </summary>
        private bool chooseMachineOnStartup;
        [ImageAttribute("Machine selection at startup", SettingsPage.General, "Show the machine dialog at startup.", 0)]
        [CheckOptionAttribute("MachineSelectionAtStartup", null, SettingOwner.General, SettingSection.StartUp, false)]
        public bool ChooseMachineOnStartup
        {
            get
            {
                return chooseMachineOnStartup;
            }

            set
            {
                chooseMachineOnStartup = value;
            }
        }

        /// <summary>
        /// The constructor sets it true. Its choice attribute is flagged IsReadOnly.
        /// </summary>
        private bool selectLastUsedMachineOnStartUp;
        /// <summary>
        /// The two label keys name the last-used and the default machine, one for each bool state.
        /// </summary>
        [ImageAttribute("Machine selection", SettingsPage.General, "Select the last used machine at startup or the default machine and profile. If no default is set it will take the first.", 0)]
        [ChoiceAttribute2("SelectLastUsedMachineOnStartUp", "SelectDefaultMachineOnStartUp", null, SettingOwner.General, SettingSection.StartUp, IsReadOnly = true)]
        public bool SelectLastUsedMachineOnStartUp
        {
            get
            {
                return selectLastUsedMachineOnStartUp;
            }

            set
            {
                selectLastUsedMachineOnStartUp = value;
            }
        }

        /// <summary>
        /// According to its ImageAttribute text, NumericInputDecimals only applies while this
        /// override is on. Nothing in this class links the two values.
        /// </summary>
        private bool numericInputDecimalsOverride;
        [ImageAttribute("Numeric input boxes decimal digits", SettingsPage.General, "Activate this to override the default amount of decimals in numeric input boxes with your custom value. This will apply to all numeric input boxes that don't expect integer values", 0)]
        [CheckOptionAttribute("NumericInputDecimalsOverride", null, SettingOwner.General, SettingSection.Units, false)]
        public bool NumericInputDecimalsOverride
        {
            get
            {
                return numericInputDecimalsOverride;
            }

            set
            {
                numericInputDecimalsOverride = value;
            }
        }

        /// <summary>
        /// Starts at 2 decimals. Its attribute lists 0 and 5 among its numbers and is flagged
        /// IsReadOnly.
        /// </summary>
        private int numericInputDecimals = 2;
        [RangeAttribute("NumericInputDecimals", "NumericInputDecimalsDesc", SettingOwner.General, SettingSection.Units, 0, 0, 5, 1, "-", IsReadOnly = true)]
        public int NumericInputDecimals
        {
            get
            {
                return numericInputDecimals;
            }

            set
            {
                numericInputDecimals = value;
            }
        }

        /// <summary>
        /// The property name differs from the field name and from the attribute's label key, so a
        /// search for one name will not find the others.
        /// </summary>
        private bool allowMouseWheelScrolls;
        [CheckOptionAttribute("AllowMouseWheelToChangeNumericSelectionBoxes", null, SettingOwner.General, SettingSection.Units, false)]
        public bool AllowMouseWheelScrollsOnNumericInputAndSelectionBoxes
        {
            get
            {
                return allowMouseWheelScrolls;
            }

            set
            {
                allowMouseWheelScrolls = value;
            }
        }

        /// <summary>
        /// Settings-file backups start on from the initializer.
        /// </summary>
        private bool settingsFileBackups = true;
        [CheckOptionAttribute("SettingFileBackup", "SettingFileBackupDesc", SettingOwner.SettingsBackup, SettingSection.SettingsBackup, false)]
        public bool SettingsFileBackups
        {
            get
            {
                return settingsFileBackups;
            }

            set
            {
                settingsFileBackups = value;
            }
        }

        /// <summary>
        /// No initializer and no constructor assignment, so the backup folder starts as null, not
        /// an empty string.
        /// </summary>
        private string settingsBackFolder;
        [NamedSetting("DefaultBackupFolder", null, SettingOwner.SettingsBackup, SettingSection.SettingsBackup, "", false)]
        public string SettingsBackFolder
        {
            get
            {
                return settingsBackFolder;
            }

            set
            {
                settingsBackFolder = value;
            }
        }

        /// <summary>
        /// Starts at the zero value of FPeriod, because nothing assigns it.
        /// </summary>
        private FPeriod settingsBackupPeriod;
        /// <summary>
        /// The description key here is an empty string rather than null, unlike most attributes in
        /// this class.
        /// </summary>
        [EnumAttribute("Period", "", SettingOwner.SettingsBackup, SettingSection.SettingsBackup, typeof(FCore.pelleria.FPeriod))]
        public FCore.pelleria.FPeriod SettingsBackupPeriod
        {
            get
            {
                return settingsBackupPeriod;
            }

            set
            {
                settingsBackupPeriod = value;
            }
        }

        /// <summary>
        /// Keeps up to 10 files by default. The attribute lists 1 and 100 among its bounds.
        /// </summary>
        private int settingsBackupMaxFilesToKeep = 10;
        [RangeAttribute("MaximumFilesToKeep", "MaximumFilesToKeepDesc", SettingOwner.SettingsBackup, SettingSection.SettingsBackup, 0, 1, 100, 10, "")]
        public int SettingsBackupMaxFilesToKeep
        {
            get
            {
                return settingsBackupMaxFilesToKeep;
            }

            set
            {
                settingsBackupMaxFilesToKeep = value;
            }
        }

        /// <summary>
        /// The constructor sets it false. One white-label branch turns it on along with a finer
        /// snap distance and angle.
        /// </summary>
        private bool gridSnap;
        [ImageAttribute("Object manipulator", SettingsPage.Viewport, "The object manipulator is used to move/rotate objects. \r\nYou can activate gridsnap. This will cause parts to be translated/rotated by discrete steps. You can opt as well to display translation amounts when moving objects.\r\nWith the option to drag a part on the XY plane you can move objects over the build platform by holding your mouse down on them. If you activate 'limit drag on platform' \r\nthe parts will not move outside the printable area, including optional dead zone. \r\n", 0)]
        [CheckOptionAttribute("GridSnap", "GridSnapDesc", SettingOwner.Viewport, SettingSection.ObjectManipulator, false)]
        public bool GridSnap
        {
            get
            {
                return gridSnap;
            }

            set
            {
                gridSnap = value;
            }
        }

        /// <summary>
        /// Starts false; nothing in this class assigns it.
        /// </summary>
        private bool pixelSnap;
        [CheckOptionAttribute("PixelSnap", "PixelSnapDesc", SettingOwner.Viewport, SettingSection.ObjectManipulator, false)]
        public bool PixelSnap
        {
            get
            {
                return pixelSnap;
            }

            set
            {
                pixelSnap = value;
            }
        }

        /// <summary>
        /// The constructor sets 5 mm, and one white-label branch sets 0.5 mm. The attribute lists
        /// 0.1 and 1000 with unit mm.
        /// </summary>
        private float gridSnapDistance;
        [RangeAttribute("GridSnapDistance", "GridSnapDistanceDesc", SettingOwner.Viewport, SettingSection.ObjectManipulator, 2, 0.1, 1000, 1, "mm")]
        public float GridSnapDistance
        {
            get
            {
                return gridSnapDistance;
            }

            set
            {
                gridSnapDistance = value;
            }
        }

        /// <summary>
        /// The constructor sets 45 degrees, and one white-label branch sets 5 degrees. The
        /// attribute lists 0.1 and 360.
        /// </summary>
        private float gridSnapAngle;
        [RangeAttribute("RotationalSnap", "RotationalSnapDesc", SettingOwner.Viewport, SettingSection.ObjectManipulator, 2, 0.1, 360, 1, "°")]
        public float GridSnapAngle
        {
            get
            {
                return gridSnapAngle;
            }

            set
            {
                gridSnapAngle = value;
            }
        }

        /// <summary>
        /// The constructor sets it true, and a group of white labels in ApplyWhiteLabelDefaults
        /// sets it true again.
        /// </summary>
        private bool gumballDisplayValues;
        [CheckOptionAttribute("GumballDisplayValues", "GumballDisplayValuesDesc", SettingOwner.Viewport, SettingSection.ObjectManipulator, false)]
        public bool GumballDisplayValues
        {
            get
            {
                return gumballDisplayValues;
            }

            set
            {
                gumballDisplayValues = value;
            }
        }

        /// <summary>
        /// Mouse-over highlighting is switched on by the constructor.
        /// </summary>
        private bool highLightOnMouseOver;
        [CheckOptionAttribute("HighLightOnMouseOver", null, SettingOwner.Viewport, SettingSection.ObjectManipulator, false)]
        public bool HighLightOnMouseOver
        {
            get
            {
                return highLightOnMouseOver;
            }

            set
            {
                highLightOnMouseOver = value;
            }
        }

        /// <summary>
        /// Starts false. The ImageAttribute text on GridSnap describes this option and
        /// LimitDragToBuildPlatform together.
        /// </summary>
        private bool dragPartXYOnMouseDown;
        [CheckOptionAttribute("DragPartOnMouseDown", null, SettingOwner.Viewport, SettingSection.ObjectManipulator, false)]
        public bool DragPartXYOnMouseDown
        {
            get
            {
                return dragPartXYOnMouseDown;
            }

            set
            {
                dragPartXYOnMouseDown = value;
            }
        }

        /// <summary>
        /// Starts false, so dragging is not limited to the platform until the user enables it.
        /// </summary>
        private bool limitDragToBuildPlatform;
        [CheckOptionAttribute("LimitDragToBuildPlatform", null, SettingOwner.Viewport, SettingSection.ObjectManipulator, false)]
        public bool LimitDragToBuildPlatform
        {
            get
            {
                return limitDragToBuildPlatform;
            }

            set
            {
                limitDragToBuildPlatform = value;
            }
        }

        /// <summary>
        /// The constructor enables the right-click menu.
        /// </summary>
        private bool contextMenuEnabled;
        [ImageAttribute("Right click menu", SettingsPage.Viewport, "The right click menu allows you to quickly access commands on parts or supports. \r\nThe right click speed determines how fast you should click for the menu to popup. If you notice unwanted popups of the menu you can lower the speed.", 0)]
        [CheckOptionAttribute("ContextMenuEnabled", null, SettingOwner.Viewport, SettingSection.RightClickMenu, false)]
        public bool ContextMenuEnabled
        {
            get
            {
                return contextMenuEnabled;
            }

            set
            {
                contextMenuEnabled = value;
            }
        }

        /// <summary>
        /// The constructor sets 200 ms.
        /// </summary>
        private int contextMenuRightClickSpeedMs;
        [RangeAttribute("RightClickSpeed", "RightClickSpeedDesc", SettingOwner.Viewport, SettingSection.RightClickMenu, 0, 150, 1000, 10, "ms")]
        public int ContextMenuRightClickSpeedMs
        {
            get
            {
                return contextMenuRightClickSpeedMs;
            }

            set
            {
                contextMenuRightClickSpeedMs = value;
            }
        }

        /// <summary>
        /// Starts false; nothing in this class assigns it.
        /// </summary>
        private bool rightClickLastCommand;
        [ImageAttribute("Last command", SettingsPage.Viewport, "This checkbox enables going into the last applicable command quickly. For example into single support mode when you just exited. This saves you a mouse move and click.", 0)]
        [CheckOptionAttribute("LastCommandOnRightClick", null, SettingOwner.Viewport, SettingSection.LastCommand, false)]
        public bool RightClickLastCommand
        {
            get
            {
                return rightClickLastCommand;
            }

            set
            {
                rightClickLastCommand = value;
            }
        }

        /// <summary>
        /// The three bounding-box performance options all start false.
        /// </summary>
        private bool boundingBoxDuringDrag;
        [ImageAttribute("Performance", SettingsPage.Viewport, "When you are not happy with the display performance you can opt to display just the boundingboxes of meshes in your project. They will be displayed during dragging and viewport manipulation to speed up the drawing.", 0)]
        [CheckOptionAttribute("BoundingBoxDuringDrag", null, SettingOwner.Viewport, SettingSection.Performance, false)]
        public bool BoundingBoxDuringDrag
        {
            get
            {
                return boundingBoxDuringDrag;
            }

            set
            {
                boundingBoxDuringDrag = value;
            }
        }

        private bool boundingBoxDuringRotatePanZoom;
        [CheckOptionAttribute("BoundingBoxDuringRotatePanZoom", null, SettingOwner.Viewport, SettingSection.Performance, false)]
        public bool BoundingBoxDuringRotatePanZoom
        {
            get
            {
                return boundingBoxDuringRotatePanZoom;
            }

            set
            {
                boundingBoxDuringRotatePanZoom = value;
            }
        }

        private bool boundingBoxLinkedCopies;
        [CheckOptionAttribute("BoundingBoxForLinkedCopies", null, SettingOwner.Viewport, SettingSection.Performance, false)]
        public bool BoundingBoxLinkedCopies
        {
            get
            {
                return boundingBoxLinkedCopies;
            }

            set
            {
                boundingBoxLinkedCopies = value;
            }
        }

        /// <summary>
        /// The constructor sets it false, which matches the field default.
        /// </summary>
        private bool mouse3DLockHorizon;
        [ImageAttribute("3D Mouse", SettingsPage.Viewport, "When using a 3D Mouse there are some user preferences. Object mode emulates your parts like they are in your hand. Camera mode is the exact opposite as if you are controlling the camera. You can lock the horizon if that feels easier. ", 0)]
        [CheckOptionAttribute("Mouse3DLockHorizon", null, SettingOwner.Viewport, SettingSection.Mouse3D, false)]
        public bool Mouse3DLockHorizon
        {
            get
            {
                return mouse3DLockHorizon;
            }

            set
            {
                mouse3DLockHorizon = value;
            }
        }

        /// <summary>
        /// false is the constructor value. The two label keys of the choice attribute name camera
        /// mode and object mode.
        /// </summary>
        private bool mouse3DCameraMode;
        [ChoiceAttribute2("Mouse3DCameraMode", "Mouse3DObjectMode", null, SettingOwner.Viewport, SettingSection.Mouse3D)]
        public bool Mouse3DCameraMode
        {
            get
            {
                return mouse3DCameraMode;
            }

            set
            {
                mouse3DCameraMode = value;
            }
        }

        /// <summary>
        /// The constructor sets 3. The list attribute gives 1 and 5 along with two label keys for
        /// the ends of the scale.
        /// </summary>
        private int mouse3DSpeed;
        [ListItem("Mouse3DSpeed", null, SettingOwner.Viewport, SettingSection.Mouse3D, 1, 5, 1, "Mouse3DSpeedMin", "Mouse3DSpeedMax")]
        public int Mouse3DSpeed
        {
            get
            {
                return mouse3DSpeed;
            }

            set
            {
                mouse3DSpeed = value;
            }
        }

        /// <summary>
        /// The constructor sets a single trackbar (false).
        /// </summary>
        private bool sliceTrackBarDouble;
        [ImageAttribute("Slice trackbar", SettingsPage.Viewport, "By default the trackbar in the view is a single trackbar. With this settings you can make it a double trackbar to clip your models from the bottom as well.", 0)]
        [CheckOptionAttribute("SliceTrackBarDouble", null, SettingOwner.Viewport, SettingSection.SliceTrackBar, false, HasCondition = true)]
        public bool SliceTrackBarDouble
        {
            get
            {
                return sliceTrackBarDouble;
            }

            set
            {
                sliceTrackBarDouble = value;
            }
        }

        /// <summary>
        /// Starts as an empty list from the initializer. It carries only an ImageAttribute and no
        /// setting attribute, so the settings screen treats it as page text rather than a control.
        /// </summary>
        private List<FCore.pelleria.FToolbar> toolBars = new List<FCore.pelleria.FToolbar>();
        [ImageAttribute("Toolsets", SettingsPage.ToolBelt, "The tool sets is where you setup the toolbars, toolbelt and menu commands of the application. \r\nEach tool set contains a set of commands. In the top you select the active tool set which then loads in the left list. \r\nThe list on the right shows all available commands. You can also create new menu's/toolbars this way. \r\nThe 'file' and 'tool belt' tool sets are required and can't be deleted. \r\nYou can use the left/right buttons to add/remove tools from the tool set. You can use the Up/Down buttons to change the order of commands.\r\nFor changes a program restart is required.\r\n", 0)]
        public List<FCore.pelleria.FToolbar> ToolBars
        {
            get
            {
                return toolBars;
            }

            set
            {
                toolBars = value;
            }
        }

        /// <summary>
        /// No attribute and no assignment here, so it starts false until a caller records that the
        /// toolbars are set up.
        /// </summary>
        private bool toolBarIsSetup;
        public bool ToolBarIsSetup
        {
            get
            {
                return toolBarIsSetup;
            }

            set
            {
                toolBarIsSetup = value;
            }
        }

        /// <summary>
        /// Starts as an empty list. Like the other list properties, the setter accepts null.
        /// </summary>
        private List<FWorkFlow> workFlows = new List<FWorkFlow>();
        public List<FWorkFlow> WorkFlows
        {
            get
            {
                return workFlows;
            }

            set
            {
                workFlows = value;
            }
        }

        /// <summary>
        /// Starts false. Two white-label branches set it, one to false and one to true.
        /// </summary>
        private bool randomColors;
        [CheckOptionAttribute("RandomColors", "RandomColorsDesc", SettingOwner.Appearance, SettingSection.PartColor, false)]
        [ImageAttribute("Colors", SettingsPage.Appearance, "These colors set the look and feel of your viewport. \r\nFor parts you can use a random part color or opt to use the material colors set in the print profiles. Drawing objects gray outside the build \r\nplatform helps you to identify parts that might not be printed.", 0)]
        public bool RandomColors
        {
            get
            {
                return randomColors;
            }

            set
            {
                randomColors = value;
            }
        }

        /// <summary>
        /// Starts false; one white-label branch turns material colors on.
        /// </summary>
        private bool useMaterialColors;
        [CheckOptionAttribute("UseMaterialColors", "UseMaterialColorsDesc", SettingOwner.Appearance, SettingSection.PartColor, false)]
        public bool UseMaterialColors
        {
            get
            {
                return useMaterialColors;
            }

            set
            {
                useMaterialColors = value;
            }
        }

        /// <summary>
        /// The constructor sets an empty string. It has no setting attribute.
        /// </summary>
        private string customColors;
        public string CustomColors
        {
            get
            {
                return customColors;
            }

            set
            {
                customColors = value;
            }
        }

        /// <summary>
        /// The constructor sets it true. It has no setting attribute, so it is not on the settings
        /// screen.
        /// </summary>
        private bool drawMachinePlatform;
        public bool DrawMachinePlatform
        {
            get
            {
                return drawMachinePlatform;
            }

            set
            {
                drawMachinePlatform = value;
            }
        }

        /// <summary>
        /// Set from ThemeConfig.GetCanvasColor() in the constructor. BackgroundColor_int is its
        /// integer mirror for the reflection-based color methods.
        /// </summary>
        private SkiaSharp.SKColor backgroundColor;
        [TitledItem("BackgroundColor", null, SettingOwner.Appearance, SettingSection.Colors, "")]
        public SkiaSharp.SKColor BackgroundColor
        {
            get
            {
                return backgroundColor;
            }

            set
            {
                backgroundColor = value;
            }
        }
        /// <summary>
        /// The constructor replaces this initializer with ThemeConfig.GetDarkGridColor().
        /// </summary>
        private SkiaSharp.SKColor backgroundColorDarkTheme = new SkiaSharp.SKColor(30, 30, 30);
        [TitledItem("BackgroundColorDarkTheme", null, SettingOwner.Appearance, SettingSection.Colors, "")]
        public SkiaSharp.SKColor BackgroundColorDarkTheme
        {
            get
            {
                return backgroundColorDarkTheme;
            }

            set
            {
                backgroundColorDarkTheme = value;
            }
        }

        /// <summary>
        /// Set from ThemeConfig.GetDisabledColor() in the constructor, the same getter used for
        /// PixelGridColor, so both start equal.
        /// </summary>
        private SkiaSharp.SKColor gridColor;
        [TitledItem("GridLineColor", null, SettingOwner.Appearance, SettingSection.Colors, "")]
        public SkiaSharp.SKColor GridColor
        {
            get
            {
                return gridColor;
            }

            set
            {
                gridColor = value;
            }
        }
        /// <summary>
        /// Set from ThemeConfig.GetLightBackgroundColor() in the constructor.
        /// </summary>
        private SkiaSharp.SKColor gridColorDarkTheme;
        [TitledItem("GridLineColorDarkTheme", null, SettingOwner.Appearance, SettingSection.Colors, "")]
        public SkiaSharp.SKColor GridColorDarkTheme
        {
            get
            {
                return gridColorDarkTheme;
            }

            set
            {
                gridColorDarkTheme = value;
            }
        }

        /// <summary>
        /// Starts equal to GridColor because both take ThemeConfig.GetDisabledColor().
        /// </summary>
        private SkiaSharp.SKColor pixelGridColor;
        [TitledItem("PixelGridColor", null, SettingOwner.Appearance, SettingSection.Colors, "")]
        public SkiaSharp.SKColor PixelGridColor
        {
            get
            {
                return pixelGridColor;
            }

            set
            {
                pixelGridColor = value;
            }
        }

        /// <summary>
        /// Set from ThemeConfig.GetLightTextColor() in the constructor.
        /// </summary>
        private SkiaSharp.SKColor buildTableColor;
        [TitledItem("BuildTableColor", null, SettingOwner.Appearance, SettingSection.Colors, "")]
        public SkiaSharp.SKColor BuildTableColor
        {
            get
            {
                return buildTableColor;
            }

            set
            {
                buildTableColor = value;
            }
        }
        /// <summary>
        /// Set from ThemeConfig.GetDefaultTextColor() in the constructor.
        /// </summary>
        private SkiaSharp.SKColor buildTableColorDarkTheme;
        [TitledItem("BuildTableColorDarkTheme", null, SettingOwner.Appearance, SettingSection.Colors, "")]
        public SkiaSharp.SKColor BuildTableColorDarkTheme
        {
            get
            {
                return buildTableColorDarkTheme;
            }

            set
            {
                buildTableColorDarkTheme = value;
            }
        }

        /// <summary>
        /// The three axis colors share the label key AxesColor and differ only in the last
        /// attribute string: X, Y or Z.
        /// </summary>
        private SkiaSharp.SKColor xAxisColor;
        [TitledItem("AxesColor", null, SettingOwner.Appearance, SettingSection.Colors, "X")]
        public SkiaSharp.SKColor XAxisColor
        {
            get
            {
                return xAxisColor;
            }

            set
            {
                xAxisColor = value;
            }
        }

        /// <summary>
        /// Set from ThemeConfig.GetOkColor() in the constructor.
        /// </summary>
        private SkiaSharp.SKColor yAxisColor;
        [TitledItem("AxesColor", null, SettingOwner.Appearance, SettingSection.Colors, "Y")]
        public SkiaSharp.SKColor YAxisColor
        {
            get
            {
                return yAxisColor;
            }

            set
            {
                yAxisColor = value;
            }
        }

        /// <summary>
        /// Set from ThemeConfig.GetInfoColor() in the constructor.
        /// </summary>
        private SkiaSharp.SKColor zAxisColor;
        [TitledItem("AxesColor", null, SettingOwner.Appearance, SettingSection.Colors, "Z")]
        public SkiaSharp.SKColor ZAxisColor
        {
            get
            {
                return zAxisColor;
            }

            set
            {
                zAxisColor = value;
            }
        }

        /// <summary>
        /// The four gumball colors share the label key GumballColor and are told apart by the last
        /// attribute string: X, Y, Z or Plane.
        /// </summary>
        private SkiaSharp.SKColor xGumballColor;
        [TitledItem("GumballColor", null, SettingOwner.Appearance, SettingSection.Colors, "X")]
        public SkiaSharp.SKColor XGumballColor
        {
            get
            {
                return xGumballColor;
            }

            set
            {
                xGumballColor = value;
            }
        }

        /// <summary>
        /// Set from ThemeConfig.GetHighlightColor() in the constructor.
        /// </summary>
        private SkiaSharp.SKColor yGumballColor;
        [TitledItem("GumballColor", null, SettingOwner.Appearance, SettingSection.Colors, "Y")]
        public SkiaSharp.SKColor YGumballColor
        {
            get
            {
                return yGumballColor;
            }

            set
            {
                yGumballColor = value;
            }
        }

        /// <summary>
        /// Set from ThemeConfig.GetLinkColor() in the constructor.
        /// </summary>
        private SkiaSharp.SKColor zGumballColor;
        [TitledItem("GumballColor", null, SettingOwner.Appearance, SettingSection.Colors, "Z")]
        public SkiaSharp.SKColor ZGumballColor
        {
            get
            {
                return zGumballColor;
            }

            set
            {
                zGumballColor = value;
            }
        }

        /// <summary>
        /// Set from ThemeConfig.GetWarnColor() in the constructor.
        /// </summary>
        private SkiaSharp.SKColor planeGumballColor;
        [TitledItem("GumballColor", null, SettingOwner.Appearance, SettingSection.Colors, "Plane")]
        public SkiaSharp.SKColor PlaneGumballColor
        {
            get
            {
                return planeGumballColor;
            }

            set
            {
                planeGumballColor = value;
            }
        }

        /// <summary>
        /// This is listed under the PartColor section, not Colors, so it appears next to
        /// RandomColors and UseMaterialColors.
        /// </summary>
        private SkiaSharp.SKColor objectDefaultColor;
        [TitledItem("DefaultPartColor", null, SettingOwner.Appearance, SettingSection.PartColor, "")]
        public SkiaSharp.SKColor ObjectDefaultColor
        {
            get
            {
                return objectDefaultColor;
            }

            set
            {
                objectDefaultColor = value;
            }
        }

        /// <summary>
        /// Set from ThemeConfig.GetSelectionColor(). SupportAdjacentSelectionColor's initializer
        /// also reads that getter and brightens it.
        /// </summary>
        private SkiaSharp.SKColor selectionColor;
        [TitledItem("SelectionColor", null, SettingOwner.Appearance, SettingSection.Colors, "")]
        public SkiaSharp.SKColor SelectionColor
        {
            get
            {
                return selectionColor;
            }

            set
            {
                selectionColor = value;
            }
        }

        /// <summary>
        /// Set from ThemeConfig.GetTableHeaderColor() in the constructor.
        /// </summary>
        private SkiaSharp.SKColor nodeColor;
        [TitledItem("SupportJointColor", null, SettingOwner.Appearance, SettingSection.Colors, "")]
        public SkiaSharp.SKColor NodeColor
        {
            get
            {
                return nodeColor;
            }

            set
            {
                nodeColor = value;
            }
        }

        /// <summary>
        /// Set from ThemeConfig.GetTableBorderColor(). SupportPreviewColor's initializer brightens
        /// the same getter's value.
        /// </summary>
        private SkiaSharp.SKColor nodeLineColor;
        [TitledItem("SupportBodyColor", null, SettingOwner.Appearance, SettingSection.Colors, "")]
        public SkiaSharp.SKColor NodeLineColor
        {
            get
            {
                return nodeLineColor;
            }

            set
            {
                nodeLineColor = value;
            }
        }

        /// <summary>
        /// Set from ThemeConfig.GetTableTextColor() in the constructor.
        /// </summary>
        private SkiaSharp.SKColor crossSectionColor;
        [TitledItem("CrossSectionColor", null, SettingOwner.Appearance, SettingSection.Colors, "")]
        public SkiaSharp.SKColor CrossSectionColor
        {
            get
            {
                return crossSectionColor;
            }

            set
            {
                crossSectionColor = value;
            }
        }
        /// <summary>
        /// The constructor does not assign this, so the Yellow initializer is the starting value.
        /// </summary>
        private SkiaSharp.SKColor crossSectionColorSupports = SkiaSharp.SKColors.Yellow;
        [TitledItem("CrossSectionColorSupports", null, SettingOwner.Appearance, SettingSection.Colors, "")]
        public SkiaSharp.SKColor CrossSectionColorSupports
        {
            get
            {
                return crossSectionColorSupports;
            }

            set
            {
                crossSectionColorSupports = value;
            }
        }

        /// <summary>
        /// Set from ThemeConfig.GetPanelColor(), and listed under PartColor with its own
        /// description key.
        /// </summary>
        private SkiaSharp.SKColor linkedCopyColor;
        [TitledItem("LinkedCopyColor", "LinkedCopyColorDesc", SettingOwner.Appearance, SettingSection.PartColor, "")]
        public SkiaSharp.SKColor LinkedCopyColor
        {
            get
            {
                return linkedCopyColor;
            }

            set
            {
                linkedCopyColor = value;
            }
        }

        /// <summary>
        /// The constructor leaves this alone, so LightGray from the initializer is the starting
        /// value.
        /// </summary>
        private SkiaSharp.SKColor helperTipColor = SkiaSharp.SKColors.LightGray;
        [TitledItem("HelperTipColor", "HelperTipColorDesc", SettingOwner.Appearance, SettingSection.Colors, "")]
        public SkiaSharp.SKColor HelperTipColor
        {
            get
            {
                return helperTipColor;
            }

            set
            {
                helperTipColor = value;
            }
        }

        /// <summary>
        /// Set from ThemeConfig.GetOutlineColor() in the constructor. It has no setting attribute,
        /// yet it still takes part in the color-to-int copying because that code matches by type
        /// and name.
        /// </summary>
        private SkiaSharp.SKColor buildPlatformColor;
        public SkiaSharp.SKColor BuildPlatformColor
        {
            get
            {
                return buildPlatformColor;
            }

            set
            {
                buildPlatformColor = value;
            }
        }

        /// <summary>
        /// The constructor fixes this to black. It is listed in the Creases section with
        /// DrawCreases, CreaseLineThickness and CreaseAngle.
        /// </summary>
        private SkiaSharp.SKColor creaseColor;
        [TitledItem("CreaseColor", null, SettingOwner.Appearance, SettingSection.Creases, "")]
        public SkiaSharp.SKColor CreaseColor
        {
            get
            {
                return creaseColor;
            }

            set
            {
                creaseColor = value;
            }
        }

        /// <summary>
        /// Set to Green at the end of the constructor, the same as SupportSurfaceColor.
        /// </summary>
        private SkiaSharp.SKColor supportedSurfaceColor;
        [TitledItem("SupportedSurfaceColor", null, SettingOwner.Appearance, SettingSection.Colors, "")]
        public SkiaSharp.SKColor SupportedSurfaceColor
        {
            get
            {
                return supportedSurfaceColor;
            }

            set
            {
                supportedSurfaceColor = value;
            }
        }

        /// <summary>
        /// Set to DarkGreen at the end of the constructor.
        /// </summary>
        private SkiaSharp.SKColor supportedCreaseColor;
        [TitledItem("SupportedCreaseColor", null, SettingOwner.Appearance, SettingSection.Colors, "")]
        public SkiaSharp.SKColor SupportedCreaseColor
        {
            get
            {
                return supportedCreaseColor;
            }

            set
            {
                supportedCreaseColor = value;
            }
        }

        /// <summary>
        /// Set to Red at the end of the constructor.
        /// </summary>
        private SkiaSharp.SKColor noSupportSurfaceColor;
        [TitledItem("NoSupportSurfaceColor", null, SettingOwner.Appearance, SettingSection.Colors, "")]
        public SkiaSharp.SKColor NoSupportSurfaceColor
        {
            get
            {
                return noSupportSurfaceColor;
            }

            set
            {
                noSupportSurfaceColor = value;
            }
        }

        /// <summary>
        /// Set to Green at the end of the constructor, so it starts equal to SupportedSurfaceColor.
        /// </summary>
        private SkiaSharp.SKColor supportSurfaceColor;
        [TitledItem("SupportSurfaceColor", null, SettingOwner.Appearance, SettingSection.Colors, "")]
        public SkiaSharp.SKColor SupportSurfaceColor
        {
            get
            {
                return supportSurfaceColor;
            }

            set
            {
                supportSurfaceColor = value;
            }
        }

        /// <summary>
        /// This and the following *_int properties hold ARGB integers that the save and load color
        /// methods copy to and from the same-named SKColor property. Each starts at 0 unless it has
        /// an initializer, and the load methods read 0 as "no stored color".
        /// </summary>
        private int supportedSurfaceColorInt;
        public int SupportedSurfaceColor_int
        {
            get
            {
                return supportedSurfaceColorInt;
            }

            set
            {
                supportedSurfaceColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of SupportedCreaseColor. It stays 0 until a save-direction method copies
        /// the color in.
        /// </summary>
        private int supportedCreaseColorInt;
        public int SupportedCreaseColor_int
        {
            get
            {
                return supportedCreaseColorInt;
            }

            set
            {
                supportedCreaseColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of NoSupportSurfaceColor. While it is 0, a load call replaces the color
        /// with the ThemeConfig or ColorPalette property of the same name, if there is one.
        /// </summary>
        private int noSupportSurfaceColorInt;
        public int NoSupportSurfaceColor_int
        {
            get
            {
                return noSupportSurfaceColorInt;
            }

            set
            {
                noSupportSurfaceColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of SupportSurfaceColor.
        /// </summary>
        private int supportSurfaceColorInt;
        public int SupportSurfaceColor_int
        {
            get
            {
                return supportSurfaceColorInt;
            }

            set
            {
                supportSurfaceColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of BackgroundColor. On a fresh instance it is 0, so a load call tries a
        /// static BackgroundColor property on ThemeConfig or ColorPalette instead of decoding an
        /// integer.
        /// </summary>
        private int backgroundColorInt;
        public int BackgroundColor_int
        {
            get
            {
                return backgroundColorInt;
            }

            set
            {
                backgroundColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of BackgroundColorDarkTheme.
        /// </summary>
        private int backgroundColorDarkThemeInt;
        public int BackgroundColorDarkTheme_int
        {
            get
            {
                return backgroundColorDarkThemeInt;
            }

            set
            {
                backgroundColorDarkThemeInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of GridColor.
        /// </summary>
        private int gridColorInt;
        public int GridColor_int
        {
            get
            {
                return gridColorInt;
            }

            set
            {
                gridColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of GridColorDarkTheme.
        /// </summary>
        private int gridColorDarkThemeInt;
        public int GridColorDarkTheme_int
        {
            get
            {
                return gridColorDarkThemeInt;
            }

            set
            {
                gridColorDarkThemeInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of PixelGridColor.
        /// </summary>
        private int pixelGridColorInt;
        public int PixelGridColor_int
        {
            get
            {
                return pixelGridColorInt;
            }

            set
            {
                pixelGridColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of BuildTableColor.
        /// </summary>
        private int buildTableColorInt;
        public int BuildTableColor_int
        {
            get
            {
                return buildTableColorInt;
            }

            set
            {
                buildTableColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of BuildTableColorDarkTheme.
        /// </summary>
        private int buildTableColorDarkThemeInt;
        public int BuildTableColorDarkTheme_int
        {
            get
            {
                return buildTableColorDarkThemeInt;
            }

            set
            {
                buildTableColorDarkThemeInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of XAxisColor. The pairing rests only on the names, so renaming either
        /// property without the other breaks the copy for this color.
        /// </summary>
        private int xAxisColorInt;
        public int XAxisColor_int
        {
            get
            {
                return xAxisColorInt;
            }

            set
            {
                xAxisColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of YAxisColor.
        /// </summary>
        private int yAxisColorInt;
        public int YAxisColor_int
        {
            get
            {
                return yAxisColorInt;
            }

            set
            {
                yAxisColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of ZAxisColor.
        /// </summary>
        private int zAxisColorInt;
        public int ZAxisColor_int
        {
            get
            {
                return zAxisColorInt;
            }

            set
            {
                zAxisColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of XGumballColor.
        /// </summary>
        private int xGumballColorInt;
        public int XGumballColor_int
        {
            get
            {
                return xGumballColorInt;
            }

            set
            {
                xGumballColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of YGumballColor.
        /// </summary>
        private int yGumballColorInt;
        public int YGumballColor_int
        {
            get
            {
                return yGumballColorInt;
            }

            set
            {
                yGumballColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of ZGumballColor.
        /// </summary>
        private int zGumballColorInt;
        public int ZGumballColor_int
        {
            get
            {
                return zGumballColorInt;
            }

            set
            {
                zGumballColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of PlaneGumballColor.
        /// </summary>
        private int planeGumballColorInt;
        public int PlaneGumballColor_int
        {
            get
            {
                return planeGumballColorInt;
            }

            set
            {
                planeGumballColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of ObjectDefaultColor.
        /// </summary>
        private int objectDefaultColorInt;
        public int ObjectDefaultColor_int
        {
            get
            {
                return objectDefaultColorInt;
            }

            set
            {
                objectDefaultColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of SelectionColor.
        /// </summary>
        private int selectionColorInt;
        public int SelectionColor_int
        {
            get
            {
                return selectionColorInt;
            }

            set
            {
                selectionColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of NodeColor.
        /// </summary>
        private int nodeColorInt;
        public int NodeColor_int
        {
            get
            {
                return nodeColorInt;
            }

            set
            {
                nodeColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of NodeLineColor.
        /// </summary>
        private int nodeLineColorInt;
        public int NodeLineColor_int
        {
            get
            {
                return nodeLineColorInt;
            }

            set
            {
                nodeLineColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of CrossSectionColor.
        /// </summary>
        private int crossSectionColorInt;
        public int CrossSectionColor_int
        {
            get
            {
                return crossSectionColorInt;
            }

            set
            {
                crossSectionColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of CrossSectionColorSupports. While it is 0, a load call may replace the
        /// Yellow initializer with a same-named palette color if one exists.
        /// </summary>
        private int crossSectionColorSupportsInt;
        public int CrossSectionColorSupports_int
        {
            get
            {
                return crossSectionColorSupportsInt;
            }

            set
            {
                crossSectionColorSupportsInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of ZMinimaColor.
        /// </summary>
        private int zMinimaColorInt;
        public int ZMinimaColor_int
        {
            get
            {
                return zMinimaColorInt;
            }

            set
            {
                zMinimaColorInt = value;
            }
        }

        /// <summary>
        /// Unlike the other mirrors this one has a nonzero initializer. A load call made before any
        /// save therefore decodes it with FromArgb instead of taking the fallback, and CupColor is
        /// overwritten with this integer's color rather than the theme value set in the
        /// constructor.
        /// </summary>
        private int cupColorInt = -804533;
        public int CupColor_int
        {
            get
            {
                return cupColorInt;
            }

            set
            {
                cupColorInt = value;
            }
        }

        /// <summary>
        /// Also nonzero from its initializer, so a load before any save sets IslandColor from this
        /// integer instead of keeping the constructor's theme color.
        /// </summary>
        private int islandColorInt = -32640;
        public int IslandColor_int
        {
            get
            {
                return islandColorInt;
            }

            set
            {
                islandColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of LargeCrossSectionColor.
        /// </summary>
        private int largeCrossSectionColorInt;
        public int LargeCrossSectionColor_int
        {
            get
            {
                return largeCrossSectionColorInt;
            }

            set
            {
                largeCrossSectionColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of BuildPlatformColor.
        /// </summary>
        private int buildPlatformColorInt;
        public int BuildPlatformColor_int
        {
            get
            {
                return buildPlatformColorInt;
            }

            set
            {
                buildPlatformColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of CreaseColor.
        /// </summary>
        private int creaseColorInt;
        public int CreaseColor_int
        {
            get
            {
                return creaseColorInt;
            }

            set
            {
                creaseColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of IntersectingSupportColor.
        /// </summary>
        private int intersectingSupportColorInt;
        public int IntersectingSupportColor_int
        {
            get
            {
                return intersectingSupportColorInt;
            }

            set
            {
                intersectingSupportColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of LinkedCopyColor.
        /// </summary>
        private int linkedCopyColorInt;
        public int LinkedCopyColor_int
        {
            get
            {
                return linkedCopyColorInt;
            }

            set
            {
                linkedCopyColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of ShallowPartsColor.
        /// </summary>
        private int shallowPartsColorInt;
        public int ShallowPartsColor_int
        {
            get
            {
                return shallowPartsColorInt;
            }

            set
            {
                shallowPartsColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of HelperTipColor.
        /// </summary>
        private int helperTipColorInt;
        public int HelperTipColor_int
        {
            get
            {
                return helperTipColorInt;
            }

            set
            {
                helperTipColorInt = value;
            }
        }

        /// <summary>
        /// Integer mirror of PrintabilityColor.
        /// </summary>
        private int printabilityColorInt;
        public int PrintabilityColor_int
        {
            get
            {
                return printabilityColorInt;
            }

            set
            {
                printabilityColorInt = value;
            }
        }

        /// <summary>
        /// The constructor sets 5 mm. The attribute lists 0 and 100 with unit mm.
        /// </summary>
        private float gridSizeMm;
        [RangeAttribute("TableGridSize", "TableGridSizeDesc", SettingOwner.Appearance, SettingSection.BuildPlatform, 2, 0, 100, 1, "mm")]
        [ImageAttribute("Build platform", SettingsPage.Appearance, "This determines how you would like the buildplatform to be drawn. \r\nA box area clearly indicates you maximum height. The axis system is drawn in the origin of the machine. The grid size helps you place your parts.", 0)]
        public float GridSizeMm
        {
            get
            {
                return gridSizeMm;
            }

            set
            {
                gridSizeMm = value;
            }
        }

        /// <summary>
        /// The constructor sets it true. The description key, DrawBuildPlatformDesc, does not match
        /// the label key.
        /// </summary>
        private bool drawBuildBoxArea;
        [CheckOptionAttribute("DrawBuildBoxArea", "DrawBuildPlatformDesc", SettingOwner.Appearance, SettingSection.BuildPlatform, false)]
        public bool DrawBuildBoxArea
        {
            get
            {
                return drawBuildBoxArea;
            }

            set
            {
                drawBuildBoxArea = value;
            }
        }

        /// <summary>
        /// The constructor sets it true, and one white-label branch turns it off.
        /// </summary>
        private bool drawGrid;
        [CheckOptionAttribute("DrawGridOverBuildPlatform", null, SettingOwner.Appearance, SettingSection.BuildPlatform, false)]
        public bool DrawGrid
        {
            get
            {
                return drawGrid;
            }

            set
            {
                drawGrid = value;
            }
        }

        /// <summary>
        /// The constructor sets it true, and one white-label branch turns it off.
        /// </summary>
        private bool drawAxis;
        [CheckOptionAttribute("DrawXYZAxis", "DrawXYZAxisDesc", SettingOwner.Appearance, SettingSection.BuildPlatform, false)]
        public bool DrawAxis
        {
            get
            {
                return drawAxis;
            }

            set
            {
                drawAxis = value;
            }
        }

        /// <summary>
        /// The constructor leaves creases off. The ImageAttribute on this property carries the page
        /// text for the whole Creases section.
        /// </summary>
        private bool drawCreases;
        [CheckOptionAttribute("DrawCreasesWhenInFocus", null, SettingOwner.Appearance, SettingSection.Creases, false)]
        [ImageAttribute("Creases", SettingsPage.Appearance, "Creases are the sharp 'edges' of your parts. They are drawn only when 1 part is visible for performance reason. \r\nYou can set the angle between 2 faces here that defines a crease. ", 0)]
        public bool DrawCreases
        {
            get
            {
                return drawCreases;
            }

            set
            {
                drawCreases = value;
            }
        }

        /// <summary>
        /// The constructor sets a thickness of 1. The attribute lists 1 and 5, so the value is
        /// whole-number-like even though it is a float.
        /// </summary>
        private float creaseLineThickness;
        [RangeAttribute("CreaseLineThickness", null, SettingOwner.Appearance, SettingSection.Creases, 0, 1, 5, 1, "-")]
        public float CreaseLineThickness
        {
            get
            {
                return creaseLineThickness;
            }

            set
            {
                creaseLineThickness = value;
            }
        }

        /// <summary>
        /// The constructor sets 30. The attribute lists 5 and 90 with unit degrees.
        /// </summary>
        private float creaseAngle;
        [RangeAttribute("CreaseAngle", null, SettingOwner.Appearance, SettingSection.Creases, 2, 5, 90, 1, "°")]
        public float CreaseAngle
        {
            get
            {
                return creaseAngle;
            }

            set
            {
                creaseAngle = value;
            }
        }

        /// <summary>
        /// The constructor enables it.
        /// </summary>
        private bool drawOutsideBuildTableWarning;
        [CheckOptionAttribute("DrawObjectOutsideTableGray", null, SettingOwner.Appearance, SettingSection.PlatformWarnings, false)]
        public bool DrawOutsideBuildTableWarning
        {
            get
            {
                return drawOutsideBuildTableWarning;
            }

            set
            {
                drawOutsideBuildTableWarning = value;
            }
        }

        /// <summary>
        /// The three platform warnings below start true from their initializers. The constructor
        /// does not touch them.
        /// </summary>
        private bool warningPartBelowBuildPlatform = true;
        [CheckOptionAttribute("WarningPartBelowBuidPlatform", null, SettingOwner.Appearance, SettingSection.PlatformWarnings, false)]
        public bool WarningPartBelowBuidPlatform
        {
            get
            {
                return warningPartBelowBuildPlatform;
            }

            set
            {
                warningPartBelowBuildPlatform = value;
            }
        }

        /// <summary>
        /// Starts true from its initializer.
        /// </summary>
        private bool warningPartOutsideXYPlatform = true;
        [CheckOptionAttribute("WarningPartOutsideXYPlatform", null, SettingOwner.Appearance, SettingSection.PlatformWarnings, false)]
        public bool WarningPartOutsideXYPlatform
        {
            get
            {
                return warningPartOutsideXYPlatform;
            }

            set
            {
                warningPartOutsideXYPlatform = value;
            }
        }

        /// <summary>
        /// Starts true from its initializer.
        /// </summary>
        private bool warnForBrokenModelsOnPlatform = true;
        [CheckOptionAttribute("WarningForBrokenModelsPlatform", null, SettingOwner.Appearance, SettingSection.PlatformWarnings, false)]
        public bool WarnForBrokenModelsOnPlatform
        {
            get
            {
                return warnForBrokenModelsOnPlatform;
            }

            set
            {
                warnForBrokenModelsOnPlatform = value;
            }
        }

        /// <summary>
        /// The constructor sets it true. The ImageAttribute here opens the overhang section of the
        /// PrintChecks page.
        /// </summary>
        private bool drawCriticalArea;
        [CheckOptionAttribute("DrawCriticalSurface", "DrawCriticalSurfaceDesc", SettingOwner.Appearance, SettingSection.Overhang, false)]
        [ImageAttribute("Overhang check", SettingsPage.PrintChecks, "The critical overhang that is allowed by your machine and print process defines how flat you can print without\r\nusing any support. The overhang angle is set in the automatic support generation; auto orientation or in general in the support profile. \r\nYou can choose to draw the critical surface or not. The minima in Z direction indicate the vertices where islands might start. Aternatively you could use \r\nthe island warnings to indicate the entire island.", 0)]
        public bool DrawCriticalArea
        {
            get
            {
                return drawCriticalArea;
            }

            set
            {
                drawCriticalArea = value;
            }
        }

        /// <summary>
        /// Starts false; nothing in this class assigns it.
        /// </summary>
        private bool showZMinima;
        [CheckOptionAttribute("ZMinima", "ShowZMinimaDesc", SettingOwner.Appearance, SettingSection.Overhang, false)]
        public bool ShowZMinima
        {
            get
            {
                return showZMinima;
            }

            set
            {
                showZMinima = value;
            }
        }

        /// <summary>
        /// Set from ThemeConfig.GetToolbarColor() in the constructor.
        /// </summary>
        private SkiaSharp.SKColor zMinimaColor;
        [TitledItem("ZMinimaColor", null, SettingOwner.Appearance, SettingSection.Overhang, "")]
        public SkiaSharp.SKColor ZMinimaColor
        {
            get
            {
                return zMinimaColor;
            }

            set
            {
                zMinimaColor = value;
            }
        }

        /// <summary>
        /// The property name spelling differs from the field and label key, so searching by either
        /// name misses the other.
        /// </summary>
        private bool drawPrintability;
        [CheckOptionAttribute("PrintabilityCheck", "PrintabilityCheckDesc", SettingOwner.Appearance, SettingSection.Printability, false)]
        public bool DrawPrintibility
        {
            get
            {
                return drawPrintability;
            }

            set
            {
                drawPrintability = value;
            }
        }

        /// <summary>
        /// The constructor does not set this, so IndianRed from the initializer is the default.
        /// </summary>
        private SkiaSharp.SKColor printabilityColor = SkiaSharp.SKColors.IndianRed;
        [TitledItem("Color", null, SettingOwner.Appearance, SettingSection.Printability, "")]
        public SkiaSharp.SKColor PrintabilityColor
        {
            get
            {
                return printabilityColor;
            }

            set
            {
                printabilityColor = value;
            }
        }

        /// <summary>
        /// Island display starts on from the initializer.
        /// </summary>
        private bool showIslands = true;
        [CheckOptionAttribute("ShowIslands", "ShowIslandsDesc", SettingOwner.Appearance, SettingSection.Islands, false)]
        [ImageAttribute("Island check", SettingsPage.PrintChecks, "Islands are typically unsupported area's of your part where the print will fail. \r\nIf you turn on live island detection it will show with fine lines where the islands arise. You might need to place extra supports there. \r\nOptionally you can set a minimum island size (ignoring small islands when for example printing small letters), accuracy of the calculation and if you would\r\nlike to show the island as 1 bold line or in total. ", 0)]
        public bool ShowIslands
        {
            get
            {
                return showIslands;
            }

            set
            {
                showIslands = value;
            }
        }
        /// <summary>
        /// Starts false. Its check option is flagged IsReadOnly and has an empty description key.
        /// </summary>
        private bool showIslandsOnlyFirstLayer;
        [CheckOptionAttribute("ShowIslandsOnlyFirstLayer", "", SettingOwner.Appearance, SettingSection.Islands, false, IsReadOnly = true)]
        public bool ShowIslandsOnlyFirstLayer
        {
            get
            {
                return showIslandsOnlyFirstLayer;
            }

            set
            {
                showIslandsOnlyFirstLayer = value;
            }
        }

        /// <summary>
        /// Set from ThemeConfig.GetToolbarTextColor() in the constructor, unless a load call
        /// replaces it from the nonzero IslandColor_int.
        /// </summary>
        private SkiaSharp.SKColor islandColor;
        [TitledItem("IslandColor", null, SettingOwner.Appearance, SettingSection.Islands, "")]
        public SkiaSharp.SKColor IslandColor
        {
            get
            {
                return islandColor;
            }

            set
            {
                islandColor = value;
            }
        }

        /// <summary>
        /// Starts at 1 (unit mm2). The attribute's bounds reach 1000000.
        /// </summary>
        private float islandMinimumSize = 1;
        [RangeAttribute("IslandMinimumSize", "IslandMinimumSizeDesc", SettingOwner.Appearance, SettingSection.Islands, 2, 0, 1000000, 10, "mm2")]
        public float IslandMinimumSize
        {
            get
            {
                return islandMinimumSize;
            }

            set
            {
                islandMinimumSize = value;
            }
        }

        /// <summary>
        /// Starts false. This ImageAttribute reuses the "Island check" title while describing cups.
        /// </summary>
        private bool showCups;
        [ImageAttribute("Island check", SettingsPage.PrintChecks, "Cups create sections of extreme suction from the part to the build platform. This can cause print failure. \r\nIt can be prevented by connecting the inside of the cup to the outside of the model by adding drainage holes. If this is not possible it's best to rotate the part depending on \r\nthe cup size. You can set a minimum cup size (ignoring small cups) with the size variables. \r\n", 0)]
        [CheckOptionAttribute("DisplayCups", "DisplayCupsDesc", SettingOwner.Appearance, SettingSection.Cups, false)]
        public bool ShowCups
        {
            get
            {
                return showCups;
            }

            set
            {
                showCups = value;
            }
        }

        /// <summary>
        /// Set from ThemeConfig.GetToolbarHoverColor() in the constructor, unless a load call
        /// replaces it from the nonzero CupColor_int.
        /// </summary>
        private SkiaSharp.SKColor cupColor;
        [TitledItem("CupColor", null, SettingOwner.Appearance, SettingSection.Cups, "")]
        public SkiaSharp.SKColor CupColor
        {
            get
            {
                return cupColor;
            }

            set
            {
                cupColor = value;
            }
        }

        /// <summary>
        /// Starts at 100 (unit mm2).
        /// </summary>
        private float cupMinimumSize = 100;
        [RangeAttribute("CupMinimumSize", "CupMinimumSizeDesc", SettingOwner.Appearance, SettingSection.Cups, 2, 0, 1000000, 10, "mm2")]
        public float CupMinimumSize
        {
            get
            {
                return cupMinimumSize;
            }

            set
            {
                cupMinimumSize = value;
            }
        }

        /// <summary>
        /// Starts true from the initializer.
        /// </summary>
        private bool showLargeCrossSections = true;
        [ImageAttribute("Large cross section check", SettingsPage.PrintChecks, "Large cross sections can create excessive release forces in 3d printer operation. Forces are usually correlated to \r\nthe circumference of a part and/or the surface area of a part. If one or both are large then the release force will be large. For both a maximum can be set. \r\n", 0)]
        [CheckOptionAttribute("ShowLargeCrossSectionWarning", null, SettingOwner.Appearance, SettingSection.LargeCrossSection, false)]
        public bool ShowLargeCrossSections
        {
            get
            {
                return showLargeCrossSections;
            }

            set
            {
                showLargeCrossSections = value;
            }
        }

        /// <summary>
        /// Set from ThemeConfig.GetToolbarPressedColor(). It shares the label key Color with
        /// PrintabilityColor and is told apart by section.
        /// </summary>
        private SkiaSharp.SKColor largeCrossSectionColor;
        [TitledItem("Color", null, SettingOwner.Appearance, SettingSection.LargeCrossSection, "")]
        public SkiaSharp.SKColor LargeCrossSectionColor
        {
            get
            {
                return largeCrossSectionColor;
            }

            set
            {
                largeCrossSectionColor = value;
            }
        }

        /// <summary>
        /// Both thresholds start at 70 percent. The attribute bounds reach 10000, so values above
        /// 100 percent are allowed.
        /// </summary>
        private float largeCrossSectionPct = 70;
        [RangeAttribute("LargeCrossSectionPct", "LargeCrossSectionPctDesc", SettingOwner.Appearance, SettingSection.LargeCrossSection, 0, 1, 10000, 1, "%")]
        public float LargeCrossSectionPct
        {
            get
            {
                return largeCrossSectionPct;
            }

            set
            {
                largeCrossSectionPct = value;
            }
        }

        /// <summary>
        /// Starts at 70 percent, the same as LargeCrossSectionPct.
        /// </summary>
        private float largeCircumferencePct = 70;
        [RangeAttribute("LargeCircumferencePct", "LargeCircumferencePctDesc", SettingOwner.Appearance, SettingSection.LargeCrossSection, 0, 1, 10000, 1, "%")]
        public float LargeCircumferencePct
        {
            get
            {
                return largeCircumferencePct;
            }

            set
            {
                largeCircumferencePct = value;
            }
        }

        /// <summary>
        /// Starts true from the initializer.
        /// </summary>
        private bool calculateIntersectionsSupports = true;
        [ImageAttribute("Intersection check part - support", SettingsPage.PrintChecks, "Supports can intersect with the part. The automatic supporting algoritm rearranges the supports\r\nin the best way possible to avoid intersections with the part. If this is not possible an intersection might happen which is still better than an unsupported part. \r\nThe show intersections toggle will calculate live and color the support parts red if they happen to be intersecting with the model. \r\n", 0)]
        [CheckOptionAttribute("ShowIntersectionsPartSupport", "ShowIntersectionsPartSupportDesc", SettingOwner.Appearance, SettingSection.Intersections, false)]
        public bool CalculateIntersectionsSupports
        {
            get
            {
                return calculateIntersectionsSupports;
            }

            set
            {
                calculateIntersectionsSupports = value;
            }
        }

        /// <summary>
        /// Set from ThemeConfig.GetToolbarBorderColor() in the constructor.
        /// </summary>
        private SkiaSharp.SKColor intersectingSupportColor;
        [TitledItem("ShowIntersectionsPartSupportColor", null, SettingOwner.Appearance, SettingSection.Intersections, "")]
        public SkiaSharp.SKColor IntersectingSupportColor
        {
            get
            {
                return intersectingSupportColor;
            }

            set
            {
                intersectingSupportColor = value;
            }
        }

        /// <summary>
        /// Starts false. Its attribute uses the same key for both label and description.
        /// </summary>
        private bool calculateExactPartSupportCollision;
        [CheckOptionAttribute("CalculateExactPartSupportCollision", "CalculateExactPartSupportCollision", SettingOwner.Appearance, SettingSection.Intersections, false)]
        public bool CalculateExactPartSupportCollision
        {
            get
            {
                return calculateExactPartSupportCollision;
            }

            set
            {
                calculateExactPartSupportCollision = value;
            }
        }

        /// <summary>
        /// Starts at 4. The attribute lists 0.01 and 30 and is flagged IsReadOnly.
        /// </summary>
        private float exactPartSupportCollisionTipMarginFactor = 4;
        [RangeAttribute("PartSupportCollisionTipMarginFactor", "PartSupportCollisionTipMarginFactorDesc", SettingOwner.Appearance, SettingSection.Intersections, 2, 0.01, 30, 0.1, "-", IsReadOnly = true)]
        public float ExactPartSupportCollisionTipMarginFactor
        {
            get
            {
                return exactPartSupportCollisionTipMarginFactor;
            }

            set
            {
                exactPartSupportCollisionTipMarginFactor = value;
            }
        }

        /// <summary>
        /// Shallow-part calculation starts off.
        /// </summary>
        private bool calculateShallowParts;
        [CheckOptionAttribute("ShallowParts", "ShallowPartsDesc", SettingOwner.Appearance, SettingSection.ShallowParts, false)]
        public bool CalculateShallowParts
        {
            get
            {
                return calculateShallowParts;
            }

            set
            {
                calculateShallowParts = value;
            }
        }

        /// <summary>
        /// The constructor overwrites this initializer with ThemeConfig.GetScrollbarColor().
        /// </summary>
        private SkiaSharp.SKColor shallowPartsColor = SkiaSharp.SKColors.YellowGreen;
        [TitledItem("ShallowPartsColor", null, SettingOwner.Appearance, SettingSection.ShallowParts, "")]
        public SkiaSharp.SKColor ShallowPartsColor
        {
            get
            {
                return shallowPartsColor;
            }

            set
            {
                shallowPartsColor = value;
            }
        }

        /// <summary>
        /// Starts at 1 mm.
        /// </summary>
        private float shallowPartsMinimumLength = 1;
        [RangeAttribute("MinimumLength", null, SettingOwner.Appearance, SettingSection.ShallowParts, 1, 0, 1000000, 1, "mm")]
        public float ShallowPartsMinimumLength
        {
            get
            {
                return shallowPartsMinimumLength;
            }

            set
            {
                shallowPartsMinimumLength = value;
            }
        }

        /// <summary>
        /// Starts at 15 degrees. The attribute lists 0 and 90.
        /// </summary>
        private float shallowPartMinimumAngle = 15;
        [RangeAttribute("MinimumAngle", null, SettingOwner.Appearance, SettingSection.ShallowParts, 1, 0, 90, 1, "°")]
        public float ShallowPartMinimumAngle
        {
            get
            {
                return shallowPartMinimumAngle;
            }

            set
            {
                shallowPartMinimumAngle = value;
            }
        }

        /// <summary>
        /// Starts false. It is listed in the BuildPlatform section although its color lives in the
        /// Colors section.
        /// </summary>
        private bool showPixelGrid;
        [CheckOptionAttribute("ShowPixelGrid", "ShowPixelGridDesc", SettingOwner.Appearance, SettingSection.BuildPlatform, false)]
        public bool ShowPixelGrid
        {
            get
            {
                return showPixelGrid;
            }

            set
            {
                showPixelGrid = value;
            }
        }

        /// <summary>
        /// The three supporting options start true, false and true respectively.
        /// </summary>
        private bool supportingSaveSettingsOnRun = true;
        [CheckOptionAttribute("SaveAutomaticSupportSettingsOnRun", "SaveAutomaticSupportSettingsOnRunDesc", SettingOwner.Supporting, SettingSection.Supporting, false)]
        public bool SupportingSaveSettingsOnRun
        {
            get
            {
                return supportingSaveSettingsOnRun;
            }

            set
            {
                supportingSaveSettingsOnRun = value;
            }
        }

        /// <summary>
        /// Starts false; nothing in this class assigns it.
        /// </summary>
        private bool supportingSaveManualSettingsToProfileOnChange;
        [CheckOptionAttribute("SupportingSaveManualSettingsToProfileOnChange", "SupportingSaveManualSettingsToProfileOnChangeDesc", SettingOwner.Supporting, SettingSection.Supporting, false)]
        public bool SupportingSaveManualSettingsToProfileOnChange
        {
            get
            {
                return supportingSaveManualSettingsToProfileOnChange;
            }

            set
            {
                supportingSaveManualSettingsToProfileOnChange = value;
            }
        }

        /// <summary>
        /// Starts true from the initializer.
        /// </summary>
        private bool supportingSelectAllByDefault = true;
        [CheckOptionAttribute("SelectAllPartsByDefault", "SelectAllPartsByDefaultDesc", SettingOwner.Supporting, SettingSection.Supporting, false)]
        public bool SupportingSelectAllByDefault
        {
            get
            {
                return supportingSelectAllByDefault;
            }

            set
            {
                supportingSelectAllByDefault = value;
            }
        }

        /// <summary>
        /// The constructor sets it false, and two white-label branches set it true. It has no
        /// setting attribute.
        /// </summary>
        private bool useWindowsMediaImaging;
        public bool UseWindowsMediaImaging
        {
            get
            {
                return useWindowsMediaImaging;
            }

            set
            {
                useWindowsMediaImaging = value;
            }
        }

        /// <summary>
        /// Starts true from the initializer.
        /// </summary>
        private bool warnForBrokenModelsBeforeSlicing = true;
        [ImageAttribute("Slicing", SettingsPage.Slicing, "This option will warn you if you have models with possible mesh errors before slicing.", 0)]
        [CheckOptionAttribute("WarningForBrokenModels", "WarningForBrokenModelsDesc", SettingOwner.Slicing, SettingSection.CPUSlicing, false)]
        public bool WarnForBrokenModelsBeforeSlicing
        {
            get
            {
                return warnForBrokenModelsBeforeSlicing;
            }

            set
            {
                warnForBrokenModelsBeforeSlicing = value;
            }
        }

        /// <summary>
        /// Multithreaded CPU slicing starts on.
        /// </summary>
        private bool cpuSlicingMultiThreaded = true;
        [ImageAttribute("Slicing", SettingsPage.Slicing, "When slicing is done on the CPU you have the option to use multiple cores. \r\nThis will speed up the slicing process.", 0)]
        [CheckOptionAttribute("UseMultithreadedSlicing", "UseMultithreadedSlicingDesc", SettingOwner.Slicing, SettingSection.CPUSlicing, false)]
        public bool CPUSlicingMultiThreaded
        {
            get
            {
                return cpuSlicingMultiThreaded;
            }

            set
            {
                cpuSlicingMultiThreaded = value;
            }
        }

        /// <summary>
        /// Starts true. According to the ImageAttribute text, this lets slicing use every logical
        /// core instead of leaving two free.
        /// </summary>
        private bool useMaximumNumberOfCores = true;
        [ImageAttribute("Slicing", SettingsPage.Slicing, "By default the CPU slice engine leaves 2 logical cores for the operating system. \r\nYou can override this and allow it to use all available logical CPU cores. This increases speed but might cause the operating system to freeze during slicing.", 0)]
        [CheckOptionAttribute("UseMaximumNumberOfCores", "UseMaximumNumberOfCoresDesc", SettingOwner.Slicing, SettingSection.CPUSlicing, false)]
        public bool UseMaximumNumberOfCores
        {
            get
            {
                return useMaximumNumberOfCores;
            }

            set
            {
                useMaximumNumberOfCores = value;
            }
        }

        /// <summary>
        /// Starts false, so slice output is not written straight to disk unless enabled.
        /// </summary>
        private bool forceDirectWriteToDisk;
        [CheckOptionAttribute("WriteSliceDataDirectlyToDisk", "WriteSliceDataDirectlyToDiskDesc", SettingOwner.Slicing, SettingSection.CPUSlicing, false)]
        [ImageAttribute("Slicing", SettingsPage.Slicing, "By default the CPU slice engine slices on multiple cores and keeps run length encoded layers\r\nin memory. When slicing is completed it writes the entire slice job to disk. Overall this is fastest. \r\nIf you have very big slices in terms of memory (i.e. large pixel sizes > 10000x5000 pixels) you might want to opt to force direct writing the slice output to disk during slicing. \r\nThis will reduce memory usage during slicing.", 0)]
        public bool ForceDirectWriteToDisk
        {
            get
            {
                return forceDirectWriteToDisk;
            }

            set
            {
                forceDirectWriteToDisk = value;
            }
        }

        /// <summary>
        /// Starts at SliceMemoryCleanUp.Default.
        /// </summary>
        private SliceMemoryCleanUp sliceMemoryCleanUp = FCore.pelleria.SliceMemoryCleanUp.Default;
        [EnumAttribute("SliceMemoryCleanUp", "SliceMemoryCleanUpDesc", SettingOwner.Slicing, SettingSection.CPUSlicing, typeof(FCore.pelleria.SliceMemoryCleanUp))]
        public FCore.pelleria.SliceMemoryCleanUp SliceMemoryCleanUp
        {
            get
            {
                return sliceMemoryCleanUp;
            }

            set
            {
                sliceMemoryCleanUp = value;
            }
        }

        /// <summary>
        /// Starts at the zero value of SliceDiskCacheMode, because nothing assigns it.
        /// </summary>
        private FCore.pelleria.SliceDiskCacheMode sliceDiskCacheMode;
        [EnumAttribute("SliceDiskCacheMode", "SliceDiskCacheModeDesc", SettingOwner.Slicing, SettingSection.CPUSlicing, typeof(FCore.pelleria.SliceDiskCacheMode))]
        public FCore.pelleria.SliceDiskCacheMode SliceDiskCacheMode
        {
            get
            {
                return sliceDiskCacheMode;
            }

            set
            {
                sliceDiskCacheMode = value;
            }
        }

        /// <summary>
        /// Slice logging starts off.
        /// </summary>
        private bool sliceLog;
        [CheckOptionAttribute("SliceLog", "SliceLogDesc", SettingOwner.Slicing, SettingSection.SliceSetup, false)]
        public bool SliceLog
        {
            get
            {
                return sliceLog;
            }

            set
            {
                sliceLog = value;
            }
        }

        /// <summary>
        /// Starts null. The ImageAttribute text says that when it is empty, LastUsedSliceFolder is
        /// the folder remembered between slices.
        /// </summary>
        private string defaultSliceFolder;
        [ImageAttribute("Default slice folder", SettingsPage.Slicing, "Default slicing folder where to place your sliced files. If no default slice folder is set, the last used folder is automatically saved in settings. Leave this empty if you always want to use the latest used folder. If that folder does not exist the desktop is selected.", 0)]
        [NamedSetting("DefaultSliceFolder", null, SettingOwner.Slicing, SettingSection.SliceSetup, "", false)]
        public string DefaultSliceFolder
        {
            get
            {
                return defaultSliceFolder;
            }

            set
            {
                defaultSliceFolder = value;
            }
        }

        /// <summary>
        /// No attribute and no default, so it stays null until a caller records a folder.
        /// </summary>
        private string lastUsedSliceFolder;
        public string LastUsedSliceFolder
        {
            get
            {
                return lastUsedSliceFolder;
            }

            set
            {
                lastUsedSliceFolder = value;
            }
        }

        /// <summary>
        /// Starts at IgnorePartsFullyOutside from the initializer.
        /// </summary>
        private SliceClippingOption sliceClipping = FCore.pelleria.SliceClippingOption.IgnorePartsFullyOutside;
        [ImageAttribute("Slice clipping", SettingsPage.Slicing, "With this setting you determine how parts are handled that are fully or partially outside the build table. The clipping can be usefull if you need vector output files (SLC/SVG) that need to be pre clipped. ", 0)]
        [EnumAttribute("SliceClipping", "SliceClippingDesc", SettingOwner.Slicing, SettingSection.SliceClipping, typeof(SliceClippingOption))]
        public SliceClippingOption SliceClipping
        {
            get
            {
                return sliceClipping;
            }

            set
            {
                sliceClipping = value;
            }
        }

        /// <summary>
        /// Starts at 0 mm. The attribute allows negative values down to -100.
        /// </summary>
        private float sliceClippingExtraOffset;
        [RangeAttribute("SliceClippingExtraInwardOffset", null, SettingOwner.Slicing, SettingSection.SliceClipping, 2, -100, 100, 1, "mm")]
        public float SliceClippingExtraOffset
        {
            get
            {
                return sliceClippingExtraOffset;
            }

            set
            {
                sliceClippingExtraOffset = value;
            }
        }

        /// <summary>
        /// Starts at 0.1. The attribute lists 0.01, 1 and 0.01 with unit μm, and 5 as its first
        /// number.
        /// </summary>
        private float curveOffsetUnionAccuracy = 0.1f;
        [RangeAttribute("CurveOffsetUnionAccuracy", "CurveOffsetUnionAccuracyDesc", SettingOwner.Slicing, SettingSection.CurveClipping, 5, 0.01f, 1, 0.01f, "μm")]
        public float CurveOffsetUnionAccuracy
        {
            get
            {
                return curveOffsetUnionAccuracy;
            }

            set
            {
                curveOffsetUnionAccuracy = value;
            }
        }

        /// <summary>
        /// Starts at Miter. CurveOffsetMiterLimit below starts at 2 with bounds 1 and 25.
        /// </summary>
        private FCore.pelleria.CurveOffsetType curveOffsetType = FCore.pelleria.CurveOffsetType.Miter;
        [EnumAttribute("CurveOffsetType", "CurveOffsetTypeDesc", SettingOwner.Slicing, SettingSection.CurveClipping, typeof(FCore.pelleria.CurveOffsetType))]
        public FCore.pelleria.CurveOffsetType CurveOffsetType
        {
            get
            {
                return curveOffsetType;
            }

            set
            {
                curveOffsetType = value;
            }
        }

        /// <summary>
        /// Starts at 2.
        /// </summary>
        private float curveOffsetMiterLimit = 2;
        [RangeAttribute("CurveOffsetMiterLimit", "CurveOffsetMiterLimitDesc", SettingOwner.Slicing, SettingSection.CurveClipping, 2, 1, 25, 1, "-")]
        public float CurveOffsetMiterLimit
        {
            get
            {
                return curveOffsetMiterLimit;
            }

            set
            {
                curveOffsetMiterLimit = value;
            }
        }

        /// <summary>
        /// The constructor sets 0. The list attribute gives 0 and 3 with Low and High as end
        /// labels.
        /// </summary>
        private int meshDetail;
        [ListItem("MeshDetail", "MeshDetailDesc", SettingOwner.Graphics, SettingSection.Graphics, 0, 3, 1, "Low", "High")]
        public int MeshDetail
        {
            get
            {
                return meshDetail;
            }

            set
            {
                meshDetail = value;
            }
        }

        /// <summary>
        /// Both the initializer and the constructor choose AntiAliasing.four.
        /// </summary>
        private FCore.pelleria.AntiAliasing antiAliasingInterface = FCore.pelleria.AntiAliasing.four;
        [ImageAttribute("Graphics settings", SettingsPage.Graphics, "The graphics settings are available if you would like to optimize\r\nperformance further. Mesh detail determines with how much detail supports are generated. Anti aliasing gives you smooth edges in your \r\n3d view at the cost of more memory usages on the GPU. For points we have a special shader to smooth them which can be turned of for compatibility older GPU's.", 0)]
        [EnumAttribute("AntiAliasing3DView", "AntiAliasing3DViewDesc", SettingOwner.Graphics, SettingSection.Graphics, typeof(FCore.pelleria.AntiAliasing))]
        public FCore.pelleria.AntiAliasing AntiAliasingInterface
        {
            get
            {
                return antiAliasingInterface;
            }

            set
            {
                antiAliasingInterface = value;
            }
        }

        /// <summary>
        /// The constructor turns the point shader on, and a group of white labels turns it off
        /// again.
        /// </summary>
        private bool pointShaderOn;
        [CheckOptionAttribute("PointShaderOn", null, SettingOwner.Graphics, SettingSection.Graphics, false)]
        public bool PointShaderOn
        {
            get
            {
                return pointShaderOn;
            }

            set
            {
                pointShaderOn = value;
            }
        }

        /// <summary>
        /// Starts true from the initializer.
        /// </summary>
        private bool selectionBufferDirectUpdated = true;
        [CheckOptionAttribute("SelectionBufferDirectUpdated", "SelectionBufferDirectUpdatedDesc", SettingOwner.Graphics, SettingSection.Graphics, false)]
        [ImageAttribute("Selection buffer", SettingsPage.Graphics, "The selection buffer is used to select parts or supports. It's a buffer maintained by OpenFApp.GL. Turned ON \r\nfancy effects like hover are possible at a slight performance cost. Turned OFF navigation in 3d is more optimized in 3d but selection of parts has to wait for the buffer to update and a slight delay might be noticed.", 0)]
        public bool SelectionBufferDirectUpdated
        {
            get
            {
                return selectionBufferDirectUpdated;
            }

            set
            {
                selectionBufferDirectUpdated = value;
            }
        }

        /// <summary>
        /// No initializer. The constructor supplies an empty list, and the ImageAttribute carries
        /// the Machines page text.
        /// </summary>
        private List<FCore.pelleria.Machine> machines2;
        [ImageAttribute("Machines", SettingsPage.Machines, "The machines page gives you an overview of your current loaded machines. \r\nIf you have 'check for updates' enabled the software will automatically check if there are updates for machines. If you haven't you can manually check for updates with the 'Check for updates' button. The software will try to connect to our machine portal and compare your machines to the latest versions. When there are updates found it will highlight your machines with an 'update' label. \r\nYou can choose to update your machine by selecting them and then pressing the 'update selected' button. This will overwrite current settings. Alternatively if you would like to keep your machine's settings you can add the updated machine as a new machine.\r\n<br><br>\r\nFurther more this panel allows you to add a new machine, copy machines, import/export (.xml), make a machine default or edit the machine. To edit a machine double click or, press the machine in the treeview on the left or click the edit button.\r\n", 0)]
        public List<FCore.pelleria.Machine> Machines2
        {
            get
            {
                return machines2;
            }

            set
            {
                machines2 = value;
            }
        }

        /// <summary>
        /// Starts as an empty list. The setter accepts any list, including null.
        /// </summary>
        private List<string> recentFiles = new List<string>();
        public List<string> RecentFiles
        {
            get
            {
                return recentFiles;
            }

            set
            {
                recentFiles = value;
            }
        }

        /// <summary>
        /// The constructor sets Red. Because its type is SKColor, the reflection color methods copy
        /// it to and from testcolor_int like any other color.
        /// </summary>
        private SkiaSharp.SKColor testColor;
        public SkiaSharp.SKColor testcolor
        {
            get
            {
                return testColor;
            }

            set
            {
                testColor = value;
            }
        }

        /// <summary>
        /// Integer mirror of testcolor.
        /// </summary>
        private int testColorInt;
        public int testcolor_int
        {
            get
            {
                return testColorInt;
            }

            set
            {
                testColorInt = value;
            }
        }

        /// <summary>
        /// The constructor fills this from ResourceStrings.
        /// </summary>
        private string name;
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        /// <summary>
        /// The constructor sets UseShader true and TileSlicing, TileShowBorder and LogOpenGLErrors
        /// false. None of them has a setting attribute.
        /// </summary>
        private bool useShader;
        public bool UseShader
        {
            get
            {
                return useShader;
            }

            set
            {
                useShader = value;
            }
        }

        private bool tileSlicing;
        public bool TileSlicing
        {
            get
            {
                return tileSlicing;
            }

            set
            {
                tileSlicing = value;
            }
        }

        private bool tileShowBorder;
        public bool TileShowBorder
        {
            get
            {
                return tileShowBorder;
            }

            set
            {
                tileShowBorder = value;
            }
        }

        private bool logOpenGLErrors;
        public bool LogOpenGLErrors
        {
            get
            {
                return logOpenGLErrors;
            }

            set
            {
                logOpenGLErrors = value;
            }
        }

        /// <summary>
        /// The constructor sets this to true.
        /// </summary>
        private bool finishSupportingShowMeshJoinWarning;
        public bool FinishSupportingShowMeshJoinWarning
        {
            get
            {
                return finishSupportingShowMeshJoinWarning;
            }

            set
            {
                finishSupportingShowMeshJoinWarning = value;
            }
        }

        /// <summary>
        /// The constructor sets this to true.
        /// </summary>
        private bool finishInfillShowTip;
        public bool FinishInfillShowTip
        {
            get
            {
                return finishInfillShowTip;
            }

            set
            {
                finishInfillShowTip = value;
            }
        }

        /// <summary>
        /// The constructor sets it false, and a group of white labels sets it true.
        /// </summary>
        private bool shownLanguageSelectionFirstTime;
        public bool ShownLanguageSelectionFirstTime
        {
            get
            {
                return shownLanguageSelectionFirstTime;
            }

            set
            {
                shownLanguageSelectionFirstTime = value;
            }
        }

        /// <summary>
        /// Nothing in this class sets it, so it starts false.
        /// </summary>
        private bool acceptedEula;
        public bool AcceptedEULA
        {
            get
            {
                return acceptedEula;
            }

            set
            {
                acceptedEula = value;
            }
        }

        /// <summary>
        /// The constructor sets 8.
        /// </summary>
        private int numberMeasurePointsX;
        public int NumberMeasurePointsX
        {
            get
            {
                return numberMeasurePointsX;
            }

            set
            {
                numberMeasurePointsX = value;
            }
        }

        /// <summary>
        /// The constructor sets 6.
        /// </summary>
        private int numberMeasurePointsY;
        public int NumberMeasurePointsY
        {
            get
            {
                return numberMeasurePointsY;
            }

            set
            {
                numberMeasurePointsY = value;
            }
        }

        /// <summary>
        /// Filled from ResourceStrings in the constructor.
        /// </summary>
        private string spacialValues;
        public string SpacialValues
        {
            get
            {
                return spacialValues;
            }

            set
            {
                spacialValues = value;
            }
        }

        /// <summary>
        /// Filled from ResourceStrings in the constructor.
        /// </summary>
        private string spacialMeasurements;
        public string SpacialMeasurements
        {
            get
            {
                return spacialMeasurements;
            }

            set
            {
                spacialMeasurements = value;
            }
        }

        /// <summary>
        /// Starts false; nothing in this class assigns it.
        /// </summary>
        private bool exactIntersectionCalculation;
        public bool ExactIntersectionCalculation
        {
            get
            {
                return exactIntersectionCalculation;
            }

            set
            {
                exactIntersectionCalculation = value;
            }
        }

        /// <summary>
        /// The constructor sets it true.
        /// </summary>
        private bool drawCrossSection;
        public bool DrawCrossSection
        {
            get
            {
                return drawCrossSection;
            }

            set
            {
                drawCrossSection = value;
            }
        }

        /// <summary>
        /// The constructor sets it false.
        /// </summary>
        private bool drawGroundshapes;
        public bool DrawGroundshapes
        {
            get
            {
                return drawGroundshapes;
            }

            set
            {
                drawGroundshapes = value;
            }
        }

        /// <summary>
        /// The constructor sets it false.
        /// </summary>
        private bool drawInkjetSwaths;
        public bool DrawInkjetSwaths
        {
            get
            {
                return drawInkjetSwaths;
            }

            set
            {
                drawInkjetSwaths = value;
            }
        }

        /// <summary>
        /// The constructor sets it true.
        /// </summary>
        private bool drawSizes;
        public bool DrawSizes
        {
            get
            {
                return drawSizes;
            }

            set
            {
                drawSizes = value;
            }
        }

        /// <summary>
        /// The constructor sets it true. RotateAroundLastSelectedObject below starts false, and
        /// nothing here keeps the two exclusive.
        /// </summary>
        private bool rotateAroundCenterBuildTable;
        public bool RotateAroundCenterBuildTable
        {
            get
            {
                return rotateAroundCenterBuildTable;
            }

            set
            {
                rotateAroundCenterBuildTable = value;
            }
        }

        /// <summary>
        /// Starts false; nothing in this class assigns it.
        /// </summary>
        private bool rotateAroundLastSelectedObject;
        public bool RotateAroundLastSelectedObject
        {
            get
            {
                return rotateAroundLastSelectedObject;
            }

            set
            {
                rotateAroundLastSelectedObject = value;
            }
        }

        /// <summary>
        /// Starts false; nothing in this class assigns it.
        /// </summary>
        private bool drawAxisInCenter;
        public bool DrawAxisInCenter
        {
            get
            {
                return drawAxisInCenter;
            }

            set
            {
                drawAxisInCenter = value;
            }
        }

        /// <summary>
        /// The constructor sets it false.
        /// </summary>
        private bool drawSupportPoints;
        public bool DrawSupportPoints
        {
            get
            {
                return drawSupportPoints;
            }

            set
            {
                drawSupportPoints = value;
            }
        }

        /// <summary>
        /// The constructor sets it false.
        /// </summary>
        private bool drawSupportNormals;
        public bool DrawSupportNormals
        {
            get
            {
                return drawSupportNormals;
            }

            set
            {
                drawSupportNormals = value;
            }
        }

        /// <summary>
        /// Starts false; nothing in this class assigns it.
        /// </summary>
        private bool displayObjectNames;
        public bool DisplayObjectNames
        {
            get
            {
                return displayObjectNames;
            }

            set
            {
                displayObjectNames = value;
            }
        }

        /// <summary>
        /// The constructor sets it false, and two white-label branches set it true.
        /// </summary>
        private bool liveSupportHelp;
        public bool LiveSupportHelp
        {
            get
            {
                return liveSupportHelp;
            }

            set
            {
                liveSupportHelp = value;
            }
        }

        /// <summary>
        /// Marked [Obsolete], yet the constructor sets it true and two white-label branches set it
        /// false, so it still carries a value.
        /// </summary>
        private bool perspectiveViewEnteringSupportMode;
        [Obsolete]
        public bool PerspectiveViewEnteringSupportMode
        {
            get
            {
                return perspectiveViewEnteringSupportMode;
            }

            set
            {
                perspectiveViewEnteringSupportMode = value;
            }
        }

        /// <summary>
        /// Marked [Obsolete]. The constructor sets it false and two white-label branches set it
        /// true.
        /// </summary>
        private bool moveToHeightEnteringSupportMode;
        [Obsolete]
        public bool MoveToHeightEnteringSupportMode
        {
            get
            {
                return moveToHeightEnteringSupportMode;
            }

            set
            {
                moveToHeightEnteringSupportMode = value;
            }
        }

        /// <summary>
        /// Marked [Obsolete]. The constructor sets it to 10.
        /// </summary>
        private float moveToHeightEnteringSupportModeHeight;
        [Obsolete]
        public float MoveToHeightEnteringSupportModeHeight
        {
            get
            {
                return moveToHeightEnteringSupportModeHeight;
            }

            set
            {
                moveToHeightEnteringSupportModeHeight = value;
            }
        }

        /// <summary>
        /// Copies each SKColor property into its integer partner as ARGB. The partner is the public
        /// property whose name is the color's name followed by a suffix string from
        /// ResourceStrings. Call it before anything reads the *_int side; otherwise those ints keep
        /// old values or 0.
        /// </summary>
        public void SaveColorsAsInts()
        {
            // Type.GetProperties() returns the class's public properties, including the
            // auto-properties at the end of the class.
            PropertyInfo[] prop = GetType().GetProperties();
            foreach (var prop2 in prop)
            {
                // The type must match SKColor exactly. Int, bool and list properties are skipped
                // here, and the ints are only reached as partners.
                if (prop2.PropertyType == typeof(SkiaSharp.SKColor))
                {
                    // color
                    SkiaSharp.SKColor setColor = (SkiaSharp.SKColor)prop2.GetValue(this, null);

                    // Every color rescans the whole array, so the work grows with the square of
                    // the property count. The name match is ordinal and case-sensitive.
                    PropertyInfo retrunPropery = prop.Where(a => a.Name == prop2.Name + ResourceStrings.GetString(1582505319)).FirstOrDefault();

                    // A color whose suffixed name matches nothing is skipped without error.
                    if (retrunPropery != null)
                    {
                        // BitmapHelpers.ToArgb does the packing. Any color whose result is 0 will
                        // read as unset on the way back.
                        retrunPropery.SetValue(this, BitmapHelpers.ToArgb(setColor), null);
                    }
                }
            }
        }

        /// <summary>
        /// Reverse of SaveColorsAsInts. Each SKColor property is set from its suffixed int partner,
        /// and a partner of 0 makes it try a same-named static color on ThemeConfig instead. Run it
        /// after the ints have been filled, for example by a deserializer; on a fresh instance most
        /// ints are 0.
        /// </summary>
        public void LoadColorsFromInts()
        {
            PropertyInfo[] prop = GetType().GetProperties();
            foreach (var prop2 in prop)
            {
                if (prop2.PropertyType == typeof(SkiaSharp.SKColor))
                {
                    // The partner is found the same way as in SaveColorsAsInts, so both methods
                    // must agree on the ResourceStrings suffix.
                    PropertyInfo retrunPropery = prop.Where(a => a.Name == prop2.Name + ResourceStrings.GetString(1582505319)).FirstOrDefault();

                    if (retrunPropery != null)
                    {
                        // The unboxing cast requires the partner to be an int property; any other
                        // type would throw here, outside the try block.
                        int indexInt = (int)retrunPropery.GetValue(this, null);

                        // Nonzero means a stored color. Example: CupColor_int starts at its
                        // nonzero initializer, so CupColor is set from it even though nothing was
                        // saved.
                        if (indexInt != 0)
                        {
                            prop2.SetValue(this, BitmapHelpers.FromArgb(indexInt), null);
                        }
                        else
                        {
                            // Zero means unset. Only this fallback is wrapped in try, so its
                            // failures leave the color unchanged.
                            try
                            {
                                Type thisType = typeof(ThemeConfig);
                                // This looks up a property, not a method, so getter methods like
                                // GetCanvasColor are not found. Example: BackgroundColor finds
                                // nothing unless ThemeConfig has a BackgroundColor property, and
                                // the color then keeps its constructor value.
                                PropertyInfo retrunPrperyThemen = thisType.GetProperty(prop2.Name);

                                if (retrunPrperyThemen != null)
                                {
                                    // For a static property the target argument is ignored. For an
                                    // instance property the Type object is the wrong target and
                                    // the call throws, which the catch absorbs.
                                    SkiaSharp.SKColor skiaColorTemp = (SkiaSharp.SKColor)retrunPrperyThemen.GetValue(thisType);
                                    prop2.SetValue(this, skiaColorTemp, null);
                                }
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each sprue settings property starts with a new instance from the constructor. The
        /// setters accept null.
        /// </summary>
        private FSprueSingleSettings sprueSingleSettings;
        public FSprueSingleSettings SprueSingleSettings
        {
            get
            {
                return sprueSingleSettings;
            }

            set
            {
                sprueSingleSettings = value;
            }
        }

        private FSprueMultiSettings sprueMultiSettings;
        public FSprueMultiSettings SprueMultiSettings
        {
            get
            {
                return sprueMultiSettings;
            }

            set
            {
                sprueMultiSettings = value;
            }
        }

        private FSprueMulti2Settings sprueMulti2Settings;
        public FSprueMulti2Settings SprueMulti2Settings
        {
            get
            {
                return sprueMulti2Settings;
            }

            set
            {
                sprueMulti2Settings = value;
            }
        }

        private FSprueBarSettings sprueBarSettings;
        public FSprueBarSettings SprueBarSettings
        {
            get
            {
                return sprueBarSettings;
            }

            set
            {
                sprueBarSettings = value;
            }
        }

        private FSprueReservoirInternalSettings sprueReservoirInternalSettings;
        public FSprueReservoirInternalSettings SprueReservoirInternalSettings
        {
            get
            {
                return sprueReservoirInternalSettings;
            }

            set
            {
                sprueReservoirInternalSettings = value;
            }
        }

        private FSprueStarInternalSettings sprueStarInternalSettings;
        public FSprueStarInternalSettings SprueStarInternalSettings
        {
            get
            {
                return sprueStarInternalSettings;
            }

            set
            {
                sprueStarInternalSettings = value;
            }
        }

        private FSprueLongSettings sprueLongSettings;
        public FSprueLongSettings SprueLongSettings
        {
            get
            {
                return sprueLongSettings;
            }

            set
            {
                sprueLongSettings = value;
            }
        }

        private FSprueRingSettings sprueRingSettings;
        public FSprueRingSettings SprueRingSettings
        {
            get
            {
                return sprueRingSettings;
            }

            set
            {
                sprueRingSettings = value;
            }
        }

        /// <summary>
        /// Marked [Obsolete]. The constructor sets it true, and one white-label branch sets it true
        /// again.
        /// </summary>
        private bool centerImportedObject;
        [System.Obsolete()]
        public bool CenterImportedObject
        {
            get
            {
                return centerImportedObject;
            }

            set
            {
                centerImportedObject = value;
            }
        }

        /// <summary>
        /// The constructor sets AutoArrange.
        /// </summary>
        private ImportPartPlacement importPlacement;
        [EnumAttribute("ImportPartPlacement", null, SettingOwner.ImportOptions, SettingSection.ImportOptions, typeof(ImportPartPlacement))]
        public ImportPartPlacement ImportPlacement
        {
            get
            {
                return importPlacement;
            }

            set
            {
                importPlacement = value;
            }
        }

        /// <summary>
        /// Starts true from the initializer. AutoScaleOnImport below is a separate flag that the
        /// constructor sets false.
        /// </summary>
        private bool scaleOnImport = true;
        [CheckOptionAttribute("AsForScaleOnImport", null, SettingOwner.ImportOptions, SettingSection.ImportOptions, false)]
        public bool ScaleOnImport
        {
            get
            {
                return scaleOnImport;
            }

            set
            {
                scaleOnImport = value;
            }
        }

        /// <summary>
        /// The constructor sets it false. Its label key speaks of startup while the property speaks
        /// of import.
        /// </summary>
        private bool autoScaleOnImport;
        [CheckOptionAttribute("AutoScaleAtStartUp", null, SettingOwner.ImportOptions, SettingSection.ImportOptions, false)]
        public bool AutoScaleOnImport
        {
            get
            {
                return autoScaleOnImport;
            }

            set
            {
                autoScaleOnImport = value;
            }
        }

        /// <summary>
        /// The constructor turns normal recalculation on.
        /// </summary>
        private bool importMeshReCalculateNormals;
        [CheckOptionAttribute("ImportMeshReCalculateNormals", null, SettingOwner.ImportOptions, SettingSection.ImportOptions, false)]
        public bool ImportMeshReCalculateNormals
        {
            get
            {
                return importMeshReCalculateNormals;
            }

            set
            {
                importMeshReCalculateNormals = value;
            }
        }

        /// <summary>
        /// The constructor sets it true, and two white-label branches set it true again.
        /// </summary>
        private bool selectImportedObject;
        [CheckOptionAttribute("SelectPartAfterImport", null, SettingOwner.ImportOptions, SettingSection.ImportOptions, false)]
        public bool SelectImportedObject
        {
            get
            {
                return selectImportedObject;
            }

            set
            {
                selectImportedObject = value;
            }
        }

        /// <summary>
        /// Starts true from the initializer.
        /// </summary>
        private bool warnForLargeFile = true;
        [CheckOptionAttribute("LargeFileImportWarning", null, SettingOwner.ImportOptions, SettingSection.ImportOptions, false)]
        public bool WarnForLargeFile
        {
            get
            {
                return warnForLargeFile;
            }

            set
            {
                warnForLargeFile = value;
            }
        }

        /// <summary>
        /// Starts at 0, the lowest value listed in its attribute. The attribute's first number is 6
        /// and its step is 0.000001, with unit mm.
        /// </summary>
        private float vertexIndexingTolerance;
        [RangeAttribute("VertexIndexingTolerance", "VertexIndexingToleranceDesc", SettingOwner.ImportOptions, SettingSection.ImportOptions, 6, 0, 0.1f, 0.000001f, "mm")]
        public float VertexIndexingTolerance
        {
            get
            {
                return vertexIndexingTolerance;
            }

            set
            {
                vertexIndexingTolerance = value;
            }
        }

        /// <summary>
        /// A nullable Guid that stays null until a machine has been used. Callers must handle the
        /// no-value case.
        /// </summary>
        private Guid? lastUsedMachine;
        public Guid? LastUsedMachine
        {
            get
            {
                return lastUsedMachine;
            }

            set
            {
                lastUsedMachine = value;
            }
        }

        /// <summary>
        /// Null until a print profile has been used.
        /// </summary>
        private Guid? lastUsedMachinePrintProfile;
        public Guid? LastUsedMachinePrintProfile
        {
            get
            {
                return lastUsedMachinePrintProfile;
            }

            set
            {
                lastUsedMachinePrintProfile = value;
            }
        }

        /// <summary>
        /// The constructor sets 1.
        /// </summary>
        private int openDialogFilterIndex;
        public int OpenDialogFilterIndex
        {
            get
            {
                return openDialogFilterIndex;
            }

            set
            {
                openDialogFilterIndex = value;
            }
        }

        /// <summary>
        /// The import and export settings objects below all come from initializers, so none is null
        /// on a new instance unless a setter stores null.
        /// </summary>
        private FImportSupportSettings importSupportSettings = new FImportSupportSettings();
        public FImportSupportSettings ImportSupportSettings
        {
            get
            {
                return importSupportSettings;
            }

            set
            {
                importSupportSettings = value;
            }
        }

        /// <summary>
        /// Created by the initializer.
        /// </summary>
        private FImportPlySettings importPlySettings = new FImportPlySettings();
        public FImportPlySettings ImportPlySettings
        {
            get
            {
                return importPlySettings;
            }

            set
            {
                importPlySettings = value;
            }
        }

        /// <summary>
        /// Created by the initializer.
        /// </summary>
        private FImportSlcSettings importSlcSettings = new FImportSlcSettings();
        public FImportSlcSettings ImportSlcSettings
        {
            get
            {
                return importSlcSettings;
            }

            set
            {
                importSlcSettings = value;
            }
        }

        /// <summary>
        /// Created by the initializer.
        /// </summary>
        private FImportSvgSettings importSvgSettings = new FImportSvgSettings();
        public FImportSvgSettings ImportSvgSettings
        {
            get
            {
                return importSvgSettings;
            }

            set
            {
                importSvgSettings = value;
            }
        }

        /// <summary>
        /// Created by the initializer.
        /// </summary>
        private FImportCliSettings importCliSettings = new FImportCliSettings();
        public FImportCliSettings ImportCliSettings
        {
            get
            {
                return importCliSettings;
            }

            set
            {
                importCliSettings = value;
            }
        }

        /// <summary>
        /// Created by the initializer.
        /// </summary>
        private FExportStlSettings exportStlSettings = new FExportStlSettings();
        public FExportStlSettings ExportStlSettings
        {
            get
            {
                return exportStlSettings;
            }

            set
            {
                exportStlSettings = value;
            }
        }

        /// <summary>
        /// Created by the initializer.
        /// </summary>
        private FExportPlySettings exportPlySettings = new FExportPlySettings();
        public FExportPlySettings ExportPlySettings
        {
            get
            {
                return exportPlySettings;
            }

            set
            {
                exportPlySettings = value;
            }
        }

        /// <summary>
        /// Created by the initializer.
        /// </summary>
        private FExportSlcSettings exportSlcSettings = new FExportSlcSettings();
        public FExportSlcSettings ExportSlcSettings
        {
            get
            {
                return exportSlcSettings;
            }

            set
            {
                exportSlcSettings = value;
            }
        }

        /// <summary>
        /// Created by the initializer.
        /// </summary>
        private FExportSvgSettings exportSvgSettings = new FExportSvgSettings();
        public FExportSvgSettings ExportSvgSettings
        {
            get
            {
                return exportSvgSettings;
            }

            set
            {
                exportSvgSettings = value;
            }
        }

        /// <summary>
        /// Created by the initializer.
        /// </summary>
        private FExportCliSettings exportCliSettings = new FExportCliSettings();
        public FExportCliSettings ExportCliSettings
        {
            get
            {
                return exportCliSettings;
            }

            set
            {
                exportCliSettings = value;
            }
        }

        /// <summary>
        /// The constructor sets 1.
        /// </summary>
        private int saveDialogFilterIndex;
        public int SaveDialogFilterIndex
        {
            get
            {
                return saveDialogFilterIndex;
            }

            set
            {
                saveDialogFilterIndex = value;
            }
        }

        /// <summary>
        /// Starts as an empty list of PelleRiaKeyValue entries.
        /// </summary>
        private List<PelleRiaKeyValue> uiSerialization = new List<PelleRiaKeyValue>();
        public List<PelleRiaKeyValue> UISerialization
        {
            get
            {
                return uiSerialization;
            }

            set
            {
                uiSerialization = value;
            }
        }

        /// <summary>
        /// Null until a caller stores a value.
        /// </summary>
        private string uiPerspectiveZoom;
        public string UIPerspectiveZoom
        {
            get
            {
                return uiPerspectiveZoom;
            }

            set
            {
                uiPerspectiveZoom = value;
            }
        }

        /// <summary>
        /// The constructor sets an empty string, and one white-label branch fills it from
        /// ResourceStrings.
        /// </summary>
        private string lpClassNameValue;
        public string lpClassName
        {
            get
            {
                return lpClassNameValue;
            }

            set
            {
                lpClassNameValue = value;
            }
        }

        /// <summary>
        /// The constructor sets an empty string. The same white-label branch that fills lpClassName
        /// gives it the same resource id.
        /// </summary>
        private string lpWindowNameValue;
        public string lpWindowName
        {
            get
            {
                return lpWindowNameValue;
            }

            set
            {
                lpWindowNameValue = value;
            }
        }

        /// <summary>
        /// Overwrites a few settings according to ThemeConfig.GetWhiteLabel(). The assignments are
        /// unconditional, so calling this after user settings are loaded replaces the user's values
        /// for the touched properties. Labels with no branch leave everything as it is.
        /// </summary>
        public void ApplyWhiteLabelDefaults()
        {
            // GetWhiteLabel() is called again for each else-if test. The first matching branch is
            // the only one applied.
            if (ThemeConfig.GetWhiteLabel() == WhiteLabel.Bratelor)
            {
                // This branch switches on Windows media imaging, hides the grid and uses material
                // colors.
                UseWindowsMediaImaging = true;
                DrawGrid = false;
                UseMaterialColors = true;
            }
            else if (ThemeConfig.GetWhiteLabel() == WhiteLabel.MicroForm)
            {
                // This branch hides the axes and switches on grid snap. It overrides the
                // constructor's 5 mm and 45 degrees with 0.5 mm and 5 degrees.
                UseWindowsMediaImaging = true;
                DrawAxis = false;
                GridSnap = true;
                GridSnapDistance = 0.5f;
                GridSnapAngle = 5;
                RandomColors = false;
            }
            else if (ThemeConfig.GetWhiteLabel() == WhiteLabel.Rensalix)
            {
                // This branch sets the two obsolete support-mode flags, both window-name strings
                // from the same resource id, and live support help.
                PerspectiveViewEnteringSupportMode = false;
                MoveToHeightEnteringSupportMode = true;
                lpClassName = ResourceStrings.GetString(1582505649);
                lpWindowName = ResourceStrings.GetString(1582505649);
                LiveSupportHelp = true;
            }
            else if (ThemeConfig.GetWhiteLabel() == WhiteLabel.Ixvetix)
            {
                // Same support-mode and live-help values as the branch above, without the window
                // names.
                PerspectiveViewEnteringSupportMode = false;
                MoveToHeightEnteringSupportMode = true;
                LiveSupportHelp = true;
                
                // The constructor already set this to false for the same label, so the second
                // assignment repeats it.
                CheckForNewlyAddedCommands = false;
            }
            else if (ThemeConfig.GetWhiteLabel() == WhiteLabel.FENVATO)
            {
                // Random part colors on; the other three assignments repeat values the constructor
                // already set.
                RandomColors = true;
                CenterImportedObject = true;
                SelectImportedObject = true;
                ChooseMachineOnStartup = true;
            }
            else if (ThemeConfig.GetWhiteLabel() == WhiteLabel.CalveDor ||
                ThemeConfig.GetWhiteLabel() == WhiteLabel.AlbeRio  ||
                ThemeConfig.GetWhiteLabel() == WhiteLabel.CylaTec)
            {
                // One branch serves three labels. Apart from marking the language selection as
                // already shown and turning the point shader off, it restates constructor
                // defaults.
                GumballDisplayValues = true;
                ShownLanguageSelectionFirstTime = true;
                ImportPlacement = ImportPartPlacement.AutoArrange;
                SelectImportedObject = true;
                ChooseMachineOnStartup = true;
                PointShaderOn = false;
            }
            else if (ThemeConfig.GetWhiteLabel() == WhiteLabel.DalriTra)
            {
                //default so nothing
            }
        }

        // Settings the other copy (PelleRia.cs, now left out) also held; callers use them.
        [ExtraFlagItem("AutoSave", "AutoSaveDesc", SettingPage.Backup, SettingKey.AutoSave, false)]
        public bool AutoSave { get; set; } = false;

        /// <summary>
        /// These auto-properties use the attribute type names directly instead of the aliases
        /// declared above, which point to the same types. The save interval starts at 5 minutes,
        /// and the attribute lists 1 and 20 with unit min.
        /// </summary>
        [ScaledMeasure("AutoSaveMinutes", null, SettingPage.Backup, SettingKey.AutoSave, 0, 1d, 20d, 1d, "min")]
        public int AutoSaveEveryMinutes { get; set; } = 5;

        /// <summary>
        /// Starts null, because the auto-property has no initializer.
        /// </summary>
        [LabeledCommand("AutoSaveFolder", "AutoSaveFolderDesc", SettingPage.Backup, SettingKey.AutoSave, "", false)]
        public string AutoSaveFolder { get; set; }

        /// <summary>
        /// Collision detection starts off.
        /// </summary>
        [ExtraFlagItem("CollisionDetection", "CollisionDetectionDesc", SettingPage.Appearance, SettingKey.Collisions, false)]
        public bool CollisionDetection { get; set; } = false;

        /// <summary>
        /// Performs the same copy as SaveColorsAsInts. The differences are that the partner name
        /// uses the literal "_int" suffix and the packing uses DrawingHelpers.ToArgb. The result is
        /// an ARGB int, not a hex string.
        /// </summary>
        public void ConvertColorPropertiesToHex()
        {
            // The array is fetched once and searched again for every color, as in
            // SaveColorsAsInts.
            var props = GetType().GetProperties();

            foreach (System.Reflection.PropertyInfo prop in props)
            {
                if (prop.PropertyType == typeof(SkiaSharp.SKColor))
                {
                    SkiaSharp.SKColor val = (SkiaSharp.SKColor)prop.GetValue(this, null);
                    // An exact, case-sensitive match on name plus "_int". Example:
                    // CriticalAreaColor pairs with CriticalAreaColor_int, and testcolor pairs with
                    // testcolor_int.
                    System.Reflection.PropertyInfo intProp = System.Linq.Enumerable.FirstOrDefault(props, p => p.Name == prop.Name + "_int");
                    if (intProp != null)
                    {
                        // A color with no "_int" partner is skipped without error.
                        intProp.SetValue(this, DrawingHelpers.ToArgb(val), null);
                    }
                }
            }
        }

        /// <summary>
        /// Red from the initializer. The constructor does not reassign it.
        /// </summary>
        [LabelledItem("CriticalAreaColor", null, SettingPage.Appearance, SettingKey.Overhang, "")]
        public SkiaSharp.SKColor CriticalAreaColor { get; set; } = SkiaSharp.SKColors.Red;

        /// <summary>
        /// Integer mirror of CriticalAreaColor. It is 0 until a save-direction call fills it.
        /// </summary>
        public int CriticalAreaColor_int { get; set; }

        /// <summary>
        /// GreenYellow from the initializer.
        /// </summary>
        [LabelledItem("FirstLayerColor", null, SettingPage.Appearance, SettingKey.BottomLayer, "")]
        public SkiaSharp.SKColor FirstLayerColor { get; set; } = SkiaSharp.SKColors.GreenYellow;

        /// <summary>
        /// Integer mirror of FirstLayerColor.
        /// </summary>
        public int FirstLayerColor_int { get; set; }

        /// <summary>
        /// Starts true.
        /// </summary>
        [ExtraFlagItem("LimitRotationToBuildPlatform", "LimitRotationToBuildPlatformDesc", SettingPage.Viewport, SettingKey.ObjectManipulator, false)]
        public bool LimitRotationToBuildPlatform { get; set; } = true;

        /// <summary>
        /// Reverse of ConvertColorPropertiesToHex. Each color is set from its "_int" partner
        /// through DrawingHelpers.FromArgb. A partner of 0 makes it look for a same-named static
        /// color property on ColorPalette, whereas LoadColorsFromInts uses ThemeConfig.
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
                        // The unboxing cast runs outside the try, so a partner that is not an int
                        // throws out of the method.
                        var val = (int)intProp.GetValue(this, null);

                        // Nonzero means a stored color. Example: IslandColor_int holds its nonzero
                        // initializer, so IslandColor is decoded from it.
                        if (val != 0)
                            prop.SetValue(this, DrawingHelpers.FromArgb(val), null);
                        else
                            try
                            {
                                // The fallback looks up a ColorPalette property named exactly like
                                // the color property. If none exists, nothing changes.
                                Type paletteType = typeof(ColorPalette);
                                System.Reflection.PropertyInfo paletteProp = paletteType.GetProperty(prop.Name);
                                if (paletteProp != null)
                                {
                                    // The Type argument is ignored for a static property. For
                                    // anything else the call throws, and the catch below keeps the
                                    // current color.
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
        /// Starts at NavigatorType.ViewCube.
        /// </summary>
        [EnumSettingAttribute("NavigatorType", "NavigatorTypeDesc", SettingPage.Viewport, SettingKey.Navigator, typeof(NavigatorType))]
        public NavigatorType NavigatorType { get; set; } = NavigatorType.ViewCube;

        /// <summary>
        /// Orange from the initializer.
        /// </summary>
        [LabelledItem("NonCriticalAreaColor", null, SettingPage.Appearance, SettingKey.Overhang, "")]
        public SkiaSharp.SKColor NonCriticalAreaColor { get; set; } = SkiaSharp.SKColors.Orange;

        /// <summary>
        /// Integer mirror of NonCriticalAreaColor.
        /// </summary>
        public int NonCriticalAreaColor_int { get; set; }

        /// <summary>
        /// Starts true.
        /// </summary>
        [ExtraFlagItem("ShowFirstLayer", "ShowFirstLayerDesc", SettingPage.Appearance, SettingKey.BottomLayer, false)]
        public bool ShowFirstLayerColor { get; set; } = true;

        /// <summary>
        /// Starts at 0 mm. The attribute lists -1000 and 1000, so heights below the platform are
        /// allowed.
        /// </summary>
        [ScaledMeasure("SnapPartsToPlatformOnXYRotationHeight", "SnapPartsToPlatformOnXYRotationHeightDesc", SettingPage.Viewport, SettingKey.ObjectManipulator, 2, -1000d, 1000d, 1d, "mm")]
        public float SnapPartsToHeightValue { get; set; } = 0;

        /// <summary>
        /// Starts true.
        /// </summary>
        [ExtraFlagItem("SnapPartsToPlatformOnXYRotation", "SnapPartsToPlatformOnXYRotationDesc", SettingPage.Viewport, SettingKey.ObjectManipulator, false)]
        public bool SnapPartsToPlatformOnXYRotation { get; set; } = true;

        /// <summary>
        /// Brightened by 30 from the theme's selection color once, when the instance is created.
        /// Later theme changes do not update it unless it is set again.
        /// </summary>
        [LabelledItem("SupportAdjacentSelectionColor", null, SettingPage.Appearance, SettingKey.Colors, "")]
        public SkiaSharp.SKColor SupportAdjacentSelectionColor { get; set; } = DrawingHelpers.Brighten(ThemeConfig.GetSelectionColor(), 30);

        /// <summary>
        /// Integer mirror of SupportAdjacentSelectionColor.
        /// </summary>
        public int SupportAdjacentSelectionColor_int { get; set; }

        /// <summary>
        /// Brightened by 60 from ThemeConfig.GetTableBorderColor() at construction, the same source
        /// as NodeLineColor.
        /// </summary>
        [LabelledItem("SupportPreviewColor", null, SettingPage.Appearance, SettingKey.Colors, "")]
        public SkiaSharp.SKColor SupportPreviewColor { get; set; } = DrawingHelpers.Brighten(ThemeConfig.GetTableBorderColor(), 60);

        /// <summary>
        /// Integer mirror of SupportPreviewColor.
        /// </summary>
        public int SupportPreviewColor_int { get; set; }

        /// <summary>
        /// Starts true.
        /// </summary>
        [ExtraFlagItem("SupportTipColorsByPointType", "SupportTipColorsByPointTypeDesc", SettingPage.Supporting, SettingKey.Supporting, false)]
        public bool SupportTipColorsByPointType { get; set; } = true;

        /// <summary>
        /// No initializer, so it starts at the zero value of FUnionSupportCurveOperation. The
        /// property name differs from the attribute's label key.
        /// </summary>
        [EnumSettingAttribute("SupportUnionOperation", "SupportUnionOperationDesc", SettingPage.Slicing, SettingKey.SliceClipping, typeof(FCore.pelleria.FUnionSupportCurveOperation))]
        public FCore.pelleria.FUnionSupportCurveOperation SupportUnionType { get; set; }

    }
}
