/// <summary>
/// Groups one printer profile's settings as settable properties. The vendor, direction type and
/// three slice-suffix strings are plain text. Everything else is held in typed setting objects:
/// machine type and name, resolution and build volume, locks, the four display-correction corner
/// coordinates with their enable flag, the build-area offsets with their flag, the print, mirror
/// and slice-format choices, the support-mode lift height, the raft shape and the automatic support
/// mode and type. The property names are used as they stand, in mixed lower-case and snake-case
/// form.
/// </summary>
internal sealed class PrintSettings
{
    public string vendor { get; set; }

    public string direction_type { get; set; }

    public string input_slice_suffixs { get; set; }

    public string output_slice_suffixs { get; set; }

    public string net_send_slice_suffixs { get; set; }

    public FlagSettings netsending { get; set; }

    public TextParameter machinetype { get; set; }

    public TextParameter machinename { get; set; }

    public EnumPointConfig projecttype { get; set; }

    public IntegerSettings resolutionx { get; set; }

    public IntegerSettings resolutiony { get; set; }

    public GaugeConfig machinewidth { get; set; }

    public GaugeConfig machinedepth { get; set; }

    public GaugeConfig machineheight { get; set; }

    public SettingItem blockxysizeRatio { get; set; }

    public FlagSettings resolutionLock { get; set; }

    public ItemSettings sizeLock { get; set; }

    public FlagSettings bdisplaycorrectenable { get; set; }

    public NumericSettingItem displaycorrectlefttopx { get; set; }

    public NumericParameter5 displaycorrectlefttopy { get; set; }

    public ParameterSpec displaycorrectrighttopx { get; set; }

    public ValueSetting2 displaycorrectrighttopy { get; set; }

    public ValueDescriptor displaycorrectleftbottomx { get; set; }

    public ParameterDescriptor3 displaycorrectleftbottomy { get; set; }

    public ParameterDescriptor displaycorrectrightbottomx { get; set; }

    public NumericParameterSpec displaycorrectrightbottomy { get; set; }

    public FlagSettings bbuildareaoffsetenable { get; set; }

    public NumericSetting4 buildareaoffsetleft { get; set; }

    public DoubleSettingItem buildareaoffsetright { get; set; }

    public DoubleSettingItem buildareaoffsettop { get; set; }

    public NumericSetting buildareaoffsetbottom { get; set; }

    public ChoiceParameter2 printtype { get; set; }

    public ChoiceParameter2 mirrortype { get; set; }

    public ChoiceParameter2 sliceformat { get; set; }

    public ParameterSetting zliftheightinsupportmode { get; set; }

    public RaftShapeValue raftshape { get; set; }

    public ChoiceSetting autoSupportMode { get; set; }

    public ChoiceSettingItem autoSupportType { get; set; }
}
