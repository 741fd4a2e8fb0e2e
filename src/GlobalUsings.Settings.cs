// Settings, attributes and serialization: names the callers use for types that exist under another name.

// [ImageAttribute(SettingsPage.X, "help", 0)] has exactly the constructor shapes of [ToolbarHint(CommandCategory.X, "help", 0)]:
// one attribute under two names (HelpGenerator reads Image/Name/Tag, ManualViewer reads Icon/Title/Shortcut).
global using ImageAttribute = ZalvaRa.ToolbarHintAttribute;
// ToolbarHint's category enum is the help/settings page enum of bad.cs.
global using CommandCategory = SettingsPage;

// [CriticalFeature(FTypes.X)] and [ObjectType(FTypes.X)] are the FileTypeAttribute that SerializationHelper reads
// to map FTypes ids to types.
global using CriticalFeatureAttribute = FileTypeAttribute;
global using ObjectTypeAttribute = FileTypeAttribute;

// The sprue/support settings classes (FSprueBarSettings, FSupportInternalSettings, ...) derive from
// FAttachedObjectSettings, an ISerializableSettings, and call its write/read methods with their
// ObjectWriter/ObjectReader: the same interface, writer and reader under other names.
global using IPersistentSettings = ISerializableSettings;
global using ObjectWriter = SettingsWriter;
global using ObjectReader = IValueReader;
// Same static helper (ApplyDepth, LoadDepth, the skip-base flags).
global using SettingsSerializationHelper = SerializationHelper;

// PrintProfile.2.cs marks with [BinarySerializableAttribute] exactly the properties PrintProfile.cs marks with [ItemName].
global using BinarySerializableAttribute = ItemNameAttribute;

// EnumHelper's enum entry (text, fallback text, icon) is ChoiceItem (title, subtitle, thumbnail) of ChoiceItemFactory.
global using EnumEntry = ChoiceItem;

// The job-folder project file (models, printParameters, materialParameters, placementParameters) ActiveWork reads is ProjectManifest.
global using ProjectConfig = ProjectManifest;
// PrinterProfile.advanced holds the lowercase JSON fields (antialiaslevel, compensation_x, ...) of PrintConfig.
global using AdvancedSettings = PrintConfig;

// Descriptor objects of the support/raft/print JSON settings (currentvalue, defaultvalue, min/max, tooltip, ...).
// The two copies of the support settings (SupportSettings.cs, SupportSettings2.cs) give the same field different
// descriptor names; the missing names point at the descriptor of the same field in the other copy (or of the same shape).
global using TouchTipDistanceParameter = ParameterEntry2;
global using LiftHeightParameter = ParameterDescriptor10;
global using CrossSpacingParameter = DecimalSettings;
global using BossHeightParameter = SettingDescriptor2;
global using ForkDistanceParameter = NumericParameter8;
global using AdsorptionRadiusParameter = ParameterDescriptor10;
global using BottomDensityParameter = MonitoredParameter;
global using GaugeSettings2 = NumericParameterInfo2;
global using ContactOffsetParameter = ParameterSpec2;
global using EnhancedAutoOption = ToggleSetting2;
global using SlimAttachOption = BoolSetting;
global using CrossEnableSetting = BoolSetting2;
global using HeightValue = ParameterDescriptor12;
global using PrintingSecondValue = PrintingMinuteValue;
global using SettingValue = ParameterDescriptor6;
global using SettingChoice = SettingOption;
global using SettingParameter = SettingOption;

// The layout items of one layer anchor with Theme, the other's with AnchorPosition: the same anchor values
// (Theme.EdgeLeft/EdgeRight are AnchorPosition.LeftTop/RightTop for the tool panel toggle).
global using Theme = AnchorPosition;

// The support command's console options (SupportProfileId, parts to support) are the SupportProfileSettings PowerLatticeCommand parses.
global using CommandOptions = SupportProfileSettings;
