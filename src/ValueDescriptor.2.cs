/// <summary>
/// Describes one adjustable value: its range, alarm limits, step, number of decimals and how it is
/// shown. The setters do not check that min is at most max, or that current lies within the range.
/// </summary>
internal sealed class ValueDescriptor
{
    /// <summary>
    /// 值类型
    /// </summary>
    public string type { get; set; }
    /// <summary>
    /// 可调值的现时值
    /// </summary>
    public double currentvalue { get; set; }
    /// <summary>
    /// 可调值的出厂默认值
    /// </summary>
    public double defaultvalue { get; set; }
    /// <summary>
    /// 可调值最大值
    /// </summary>
    public double maxvalue { get; set; }
    /// <summary>
    /// 可调值最小值
    /// </summary>
    public double minvalue { get; set; }
    /// <summary>
    /// 可调值最大报警值
    /// </summary>
    public double maxalarmvalue { get; set; }
    /// <summary>
    /// 可调值最小报警值
    /// </summary>
    public double minalarmvalue { get; set; }
    /// <summary>
    /// 调节步长
    /// </summary>
    public double stepvalue { get; set; }
    /// <summary>
    /// 精度
    /// </summary>
    public int @decimal { get; set; }
    /// <summary>
    /// 快速提示，当鼠标放上去时给予提示
    /// </summary>
    public string tooltip { get; set; }
    /// <summary>
    /// 显示的名称
    /// </summary>
    public string showname { get; set; }
    /// <summary>
    /// 单位
    /// </summary>
    public string unit { get; set; }
    /// <summary>
    /// 可见性
    /// </summary>
    public bool visible { get; set; }
    /// <summary>
    /// 可操作性
    /// </summary>
    public bool enable { get; set; }
}
