//raft
internal sealed class RaftSettings
{
    /// <summary>
    /// None of these auto-properties has an initializer, so visible starts false and each other
    /// property holds its type's default until it is set.
    /// </summary>
    public bool visible { get; set; }
    public OptionItem raftshape { get; set; }
    public DoubleNumericParameter raftarearatio { get; set; }
    public ParameterDescriptor12 raftthickness { get; set; }
    public RaftHeightParameter raftheight { get; set; }
    public NumericSetting3 raftangle { get; set; }
    public NumericSettings raftgridpolylen { get; set; }
    public ParameterDescriptor5 raftgridwidth { get; set; }
}
