using System.Collections.Generic;

/// <summary>
/// What a white label sets (MachineProfiles.ApplyProfile): its media and help paths, the colours
/// of parts, supports, pads and fingers in previews, and its feature switches. ResetDefaults
/// clears them before a label is applied.
/// </summary>
internal sealed partial class ColorPalette
{
    private static string _whiteLabelProfileAppendix;
    private static string _whiteLabelIconURLFile;
    private static string _videoPath;
    private static string _tVPath;
    private static string _supp3DPath;
    private static string _modResponsablePath;
    private static string _modNormPath;
    private static string _bkgVideoPath;
    private static SkiaSharp.SKColor _picColorMergedResinNoWhiteLabel;
    private static SkiaSharp.SKColor _picColorTransparentFingersNoWhiteLabel2;
    private static SkiaSharp.SKColor _picColorTransparentFingersNoWhiteLabel;
    private static SkiaSharp.SKColor _picColorNoWhiteLabel;
    private static SkiaSharp.SKColor _picColorTransparentSupportNoWhiteLabel;
    private static SkiaSharp.SKColor _colorMainSupp;
    private static SkiaSharp.SKColor _picColorTransparentSupportNoWhiteLabel3;
    private static SkiaSharp.SKColor _picColorTransparentPadNoWhiteLabel3;
    private static SkiaSharp.SKColor _picColorTransparentSupportNoWhiteLabel4;
    private static SkiaSharp.SKColor _picColorTransparentPadNoWhiteLabel2;
    private static SkiaSharp.SKColor _picColorSupportNoWhiteLabel;
    private static SkiaSharp.SKColor _picColorTransparentSupportNoWhiteLabel2;
    private static SkiaSharp.SKColor _picColorTransparentPadNoWhiteLabel;
    private static SkiaSharp.SKColor _picColorMergedResinExtNoWhiteLabel;
    private static bool _responeChallenge;
    private static SkiaSharp.SKColor _picColorTransparentFrameColor;
    private static SkiaSharp.SKColor _colorSupportsOption;
    private static SkiaSharp.SKColor _colorSideD;
    private static SkiaSharp.SKColor _colorSideC;
    private static SkiaSharp.SKColor _colorSideB;
    private static SkiaSharp.SKColor _colorSideA;
    private static SkiaSharp.SKColor _colorPadOption;
    private static SkiaSharp.SKColor _colorMonoOption;
    private static SkiaSharp.SKColor _colorMainSuppExt;
    private static SkiaSharp.SKColor _colorFingersOption;
    private static string _brandingPath;
    private static bool _suportsColorRandomized;
    private static string _responseChallengeKey;
    private static bool _damageColorRandomized;
    private static bool _usesDiscreteZOptions;
    private static bool _includeWipingInLayerTime;
    private static SkiaSharp.SKColor _picColorTransparentFingersNoWhiteLabel3;
    private static int _colorFingersOClockRandomizedMarginAngle;
    private static bool _supportsPerZ;
    private static bool _showOffsetPool;
    private static string _settingsTooltipTitle;
    private static string _settingsTooltipText;
    private static string _secondaryVideoPath;
    private static string _colorAccordingToZToolbar;
    private static SkiaSharp.SKColor _picColorNoWhiteLabel2;
    private static bool _showParamsEditor;
    private static bool _showAdvSetup;
    private static string _extraResourcePath;
    private static string _deviceModMergeServerKey;
    private static SkiaSharp.SKColor _colorFingers;

    public static void SetWhiteLabelProfileAppendix(string value) => _whiteLabelProfileAppendix = value;
    public static void SetWhiteLabelIconURLFile(string value) => _whiteLabelIconURLFile = value;
    public static void SetVideoPath(string value) => _videoPath = value;
    public static void SetTVPath(string value) => _tVPath = value;
    public static string GetTVPath() => _tVPath;
    public static void SetSupp3DPath(string value) => _supp3DPath = value;
    public static void SetModResponsablePath(string value) => _modResponsablePath = value;
    public static void SetModNormPath(string value) => _modNormPath = value;
    public static void SetBkgVideoPath(string value) => _bkgVideoPath = value;
    public static void SetpicColorMergedResinNoWhiteLabel(SkiaSharp.SKColor value) => _picColorMergedResinNoWhiteLabel = value;
    public static void SetpicColorTransparentFingersNoWhiteLabel2(SkiaSharp.SKColor value) => _picColorTransparentFingersNoWhiteLabel2 = value;
    public static void SetpicColorTransparentFingersNoWhiteLabel(SkiaSharp.SKColor value) => _picColorTransparentFingersNoWhiteLabel = value;
    public static float layerPaddingHeight;

    /// <summary>Device connector types the label does not offer.</summary>
    public static List<FCore.pelleria.FDeviceConnectorType> deviceConnectorTypesToSkip = new List<FCore.pelleria.FDeviceConnectorType>();

    private static FeatureSupportCheck _featureSupportCheck;

    /// <summary>The label's check of which features it supports.</summary>
    public static void SetFeatureSupportCheck(FeatureSupportCheck value) => _featureSupportCheck = value;

    public static FeatureSupportCheck GetFeatureSupportCheck() => _featureSupportCheck;
    public static void SetpicColorNoWhiteLabel(SkiaSharp.SKColor value) => _picColorNoWhiteLabel = value;
    public static void SetpicColorTransparentSupportNoWhiteLabel(SkiaSharp.SKColor value) => _picColorTransparentSupportNoWhiteLabel = value;
    public static void SetColorMainSupp(SkiaSharp.SKColor value) => _colorMainSupp = value;
    public static void SetpicColorTransparentSupportNoWhiteLabel3(SkiaSharp.SKColor value) => _picColorTransparentSupportNoWhiteLabel3 = value;
    public static SkiaSharp.SKColor GetpicColorTransparentSupportNoWhiteLabel3() => _picColorTransparentSupportNoWhiteLabel3;
    public static void SetpicColorTransparentPadNoWhiteLabel3(SkiaSharp.SKColor value) => _picColorTransparentPadNoWhiteLabel3 = value;
    public static void SetpicColorTransparentSupportNoWhiteLabel4(SkiaSharp.SKColor value) => _picColorTransparentSupportNoWhiteLabel4 = value;
    public static SkiaSharp.SKColor GetpicColorTransparentSupportNoWhiteLabel4() => _picColorTransparentSupportNoWhiteLabel4;
    public static void SetpicColorTransparentPadNoWhiteLabel2(SkiaSharp.SKColor value) => _picColorTransparentPadNoWhiteLabel2 = value;
    public static void SetpicColorSupportNoWhiteLabel(SkiaSharp.SKColor value) => _picColorSupportNoWhiteLabel = value;
    public static void SetpicColorTransparentSupportNoWhiteLabel2(SkiaSharp.SKColor value) => _picColorTransparentSupportNoWhiteLabel2 = value;
    public static SkiaSharp.SKColor GetpicColorTransparentSupportNoWhiteLabel2() => _picColorTransparentSupportNoWhiteLabel2;
    public static void SetpicColorTransparentPadNoWhiteLabel(SkiaSharp.SKColor value) => _picColorTransparentPadNoWhiteLabel = value;
    public static void SetpicColorMergedResinExtNoWhiteLabel(SkiaSharp.SKColor value) => _picColorMergedResinExtNoWhiteLabel = value;
    public static void SetResponeChallenge(bool value) => _responeChallenge = value;
    public static bool heightCompensationInfoIsRequired;
    public static void SetpicColorTransparentFrameColor(SkiaSharp.SKColor value) => _picColorTransparentFrameColor = value;
    public static void SetColorSupportsOption(SkiaSharp.SKColor value) => _colorSupportsOption = value;
    public static void SetColorSideD(SkiaSharp.SKColor value) => _colorSideD = value;
    public static void SetColorSideC(SkiaSharp.SKColor value) => _colorSideC = value;
    public static void SetColorSideB(SkiaSharp.SKColor value) => _colorSideB = value;
    public static void SetColorSideA(SkiaSharp.SKColor value) => _colorSideA = value;
    public static void SetColorPadOption(SkiaSharp.SKColor value) => _colorPadOption = value;
    public static void SetColorMonoOption(SkiaSharp.SKColor value) => _colorMonoOption = value;
    public static void SetColorMainSuppExt(SkiaSharp.SKColor value) => _colorMainSuppExt = value;
    public static void SetColorFingersOption(SkiaSharp.SKColor value) => _colorFingersOption = value;
    public static void SetBrandingPath(string value) => _brandingPath = value;
    public static bool colorMainForSupportsRandomized;
    public static void SetSuportsColorRandomized(bool value) => _suportsColorRandomized = value;
    public static void SetResponseChallengeKey(string value) => _responseChallengeKey = value;
    public static void SetDamageColorRandomized(bool value) => _damageColorRandomized = value;
    public static void SetUsesDiscreteZOptions(bool value) => _usesDiscreteZOptions = value;
    public static void SetIncludeWipingInLayerTime(bool value) => _includeWipingInLayerTime = value;
    public static int votPIP;
    public static void SetpicColorTransparentFingersNoWhiteLabel3(SkiaSharp.SKColor value) => _picColorTransparentFingersNoWhiteLabel3 = value;
    public static void SetColorFingersOClockRandomizedMarginAngle(int value) => _colorFingersOClockRandomizedMarginAngle = value;
    public static bool hideReAddLastLayers;
    public static void SetSupportsPerZ(bool value) => _supportsPerZ = value;
    public static void SetShowOffsetPool(bool value) => _showOffsetPool = value;
    public static void SetSettingsTooltipTitle(string value) => _settingsTooltipTitle = value;
    public static void SetSettingsTooltipText(string value) => _settingsTooltipText = value;
    public static void SetSecondaryVideoPath(string value) => _secondaryVideoPath = value;
    public static void SetColorAccordingToZToolbar(string value) => _colorAccordingToZToolbar = value;
    public static void SetpicColorNoWhiteLabel2(SkiaSharp.SKColor value) => _picColorNoWhiteLabel2 = value;
    public static void SetShowParamsEditor(bool value) => _showParamsEditor = value;
    public static void SetShowAdvSetup(bool value) => _showAdvSetup = value;
    public static void SetExtraResourcePath(string value) => _extraResourcePath = value;
    public static void SetDeviceModMergeServerKey(string value) => _deviceModMergeServerKey = value;
    public static void SetColorFingers(SkiaSharp.SKColor value) => _colorFingers = value;

    /// <summary>Clears every value a label sets, so the next label starts from the defaults.</summary>
    public static void ResetDefaults()
    {
        deviceConnectorTypesToSkip = new List<FCore.pelleria.FDeviceConnectorType>();
        _featureSupportCheck = null;
        _whiteLabelProfileAppendix = default;
        _whiteLabelIconURLFile = default;
        _videoPath = default;
        _tVPath = default;
        _supp3DPath = default;
        _modResponsablePath = default;
        _modNormPath = default;
        _bkgVideoPath = default;
        _picColorMergedResinNoWhiteLabel = default;
        _picColorTransparentFingersNoWhiteLabel2 = default;
        _picColorTransparentFingersNoWhiteLabel = default;
        _picColorNoWhiteLabel = default;
        _picColorTransparentSupportNoWhiteLabel = default;
        _colorMainSupp = default;
        _picColorTransparentSupportNoWhiteLabel3 = default;
        _picColorTransparentPadNoWhiteLabel3 = default;
        _picColorTransparentSupportNoWhiteLabel4 = default;
        _picColorTransparentPadNoWhiteLabel2 = default;
        _picColorSupportNoWhiteLabel = default;
        _picColorTransparentSupportNoWhiteLabel2 = default;
        _picColorTransparentPadNoWhiteLabel = default;
        _picColorMergedResinExtNoWhiteLabel = default;
        _responeChallenge = default;
        _picColorTransparentFrameColor = default;
        _colorSupportsOption = default;
        _colorSideD = default;
        _colorSideC = default;
        _colorSideB = default;
        _colorSideA = default;
        _colorPadOption = default;
        _colorMonoOption = default;
        _colorMainSuppExt = default;
        _colorFingersOption = default;
        _brandingPath = default;
        _suportsColorRandomized = default;
        _responseChallengeKey = default;
        _damageColorRandomized = default;
        _usesDiscreteZOptions = default;
        _includeWipingInLayerTime = default;
        _picColorTransparentFingersNoWhiteLabel3 = default;
        _colorFingersOClockRandomizedMarginAngle = default;
        _supportsPerZ = default;
        _showOffsetPool = default;
        _settingsTooltipTitle = default;
        _settingsTooltipText = default;
        _secondaryVideoPath = default;
        _colorAccordingToZToolbar = default;
        _picColorNoWhiteLabel2 = default;
        _showParamsEditor = default;
        _showAdvSetup = default;
        _extraResourcePath = default;
        _deviceModMergeServerKey = default;
        _colorFingers = default;
        layerPaddingHeight = default;
        heightCompensationInfoIsRequired = default;
        colorMainForSupportsRandomized = default;
        votPIP = default;
        hideReAddLastLayers = default;
    }
}
