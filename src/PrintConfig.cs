/// <summary>
/// 打印参数配置
/// </summary>
internal sealed class PrintConfig
{
    /// <summary>
    /// 子参数的显隐
    /// </summary>
    public bool visible { get; set; } = false;
    #region 光强参数
    /// <summary>
    /// Apart from visible, which starts as false, no property here has an initializer, so each
    /// keeps its type's default value until it is set. Each light intensity value, bottom and
    /// normal, has its own companion show-mode property, and every one of these uses a separate
    /// type.
    /// </summary>
    public PwmValue bottomlightintensitypwm { get; set; }
    public IntSettingRecord bottomlightintensitypwmshowmode { get; set; }
    public NumericParameter2 normallightintensitypwm { get; set; }
    public NumericParameter6 normallightintensitypwmshowmode { get; set; }
    #endregion

    #region 抗锯齿参数 antialiasparam
    /// <summary>
    /// 是否启用抗锯齿模式
    /// </summary>
    public AntiAliasingOption bantialiasing { get; set; }
    /// <summary>
    /// 边缘模糊类型
    /// </summary>
    public EdgeBlurKind edgeblurtype { get; set; }
    /// <summary>
    /// 抗锯齿等级
    /// </summary>
    public AntiAliasLevelValue antialiaslevel { get; set; }
    /// <summary>
    /// The minimum, middle and maximum grey levels are independent properties. This class does not
    /// enforce any ordering between them.
    /// </summary>
    public IntParameterSettings midgreylevel { get; set; }
    public IntParameter2 mingreylevel { get; set; }
    public IntegerSettings2 maxgreylevel { get; set; }
    /// <summary>
    /// The image blur flag and its pixel value are set separately, and nothing here links the pixel
    /// value to the flag.
    /// </summary>
    public BooleanParameterSpec bimageblur { get; set; }
    public ImageBlurPixelValue imageblurpixel { get; set; }
    #endregion

    #region 内外轮廓偏移
    /// <summary>
    /// Enable flags sit next to the offsets they name, but this class never ties a flag to its
    /// values. Whoever reads the configuration has to check each flag on its own.
    /// </summary>
    public BoolParameterSettings binnerouttercircleoffsetenable { get; set; }
    public BoolSettingItem bprinttimecompensationenable { get; set; }
    public ValueDescriptor2 innercircleoffset { get; set; }
    public SettingItemInfo outtercircleoffset { get; set; }
    public ControlSpec circleparitydifference { get; set; }
    /// <summary>
    /// The bottom offsets have their own enable flag, which is separate from the general inner and
    /// outer offset flag above.
    /// </summary>
    public ItemOptions bbottominnerouttercircleoffsetenable { get; set; }
    public BottomInnerCircleOffsetValue bottominnercircleoffset { get; set; }
    public BottomOuterCircleOffsetValue bottomouttercircleoffset { get; set; }
    #endregion

    #region 整层掩膜参数
    /// <summary>
    /// The whole-layer mask flag and the mask file are stored separately, so a file can be present
    /// while the flag is off.
    /// </summary>
    public ImageMaskSetting bimagemask { get; set; }
    public ImageMaskFileValue imagemaskfile { get; set; }

    #endregion

    #region 表面粗糙增强
    /// <summary>
    /// 表面粗糙增强是否可编辑
    /// </summary>
    public ParameterInfo bsurfacerougheditable { get; set; }
    /// <summary>
    /// 表面粗糙增强等级
    /// </summary>
    public IntParameter surfaceroughlevel { get; set; }
    /// <summary>
    /// 遮罩图片的灰度信息映射单位
    /// </summary>
    public MaskGrayscaleValue maskgrayscaleunit { get; set; }
    #endregion



    #region 支撑添加
    /// <summary>
    /// 支撑添加耗时
    /// </summary>
    public ModelSupportTimeValue modelsupporttimesub { get; set; }
    #endregion


    #region 模型打印耗时统计
    /// <summary>
    /// 本次切片耗时--时
    /// </summary>
    public ParameterSettings softwareprintingtimehour { get; set; }
    /// <summary>
    /// 本次切片耗时--分
    /// </summary>
    public PrintingMinuteValue softwareprintingtimeminute { get; set; }
    /// <summary>
    /// 本次切片耗时--秒
    /// </summary>
    public PrintingSecondValue softwareprintingtimesecond { get; set; }
    /// <summary>
    /// 实际打印耗时--时
    /// </summary>
    public NumericSetting2 actualprintingtimehour { get; set; }
    /// <summary>
    /// 实际打印耗时--分
    /// </summary>
    public IntegerParameter actualprintingtimeminute { get; set; }
    /// <summary>
    /// 实际打印耗时--秒
    /// </summary>
    public ActualSecondValue actualprintingtimesecond { get; set; }
    /// <summary>
    /// 打印层
    /// </summary>
    public PrintingLayerValue printinglayer { get; set; }
    /// <summary>
    /// 模型的每层切片打印时间
    /// </summary>
    public SensorSpec layerprinttime { get; set; }
    #endregion

    #region 模糊
    /// <summary>
    /// The obscure level is kept even when its toggle is off.
    /// </summary>
    public ObscureToggle enable_obscure { get; set; }
    public SettingDescriptor obscure_level { get; set; }
    #endregion

    #region scale
    /// <summary>
    /// Scale compensation keeps one value per axis, each with a distinct type, and all three share
    /// a single enable toggle.
    /// </summary>
    public ScaleCompensationToggle enable_scale_compensation { get; set; }
    public CompensationXValue compensation_x { get; set; }
    public NumericParameterInfo compensation_y { get; set; }
    public NumericSetting3 compensation_z { get; set; }
    #endregion

    #region 中心放大
    /// <summary>
    /// The matrix counts, centre offsets, centre count and radius are plain properties. No relation
    /// between them is checked here.
    /// </summary>
    public NumericParameter4 matrixXCount { get; set; }
    public MatrixRowValue matrixYCount { get; set; }
    public CenterXValue centerOffsetX { get; set; }
    public NumericSettings centerOffsetY { get; set; }
    public CenterCountValue centerCount { get; set; }
    public CenterRadiusValue centerRadius { get; set; }
    #endregion
}
