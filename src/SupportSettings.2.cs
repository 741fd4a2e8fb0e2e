/// <summary>
/// Holds a group of support settings, each as a public property that reads and writes its own
/// private field with no checks or side effects. Nothing in the class assigns a value, so every
/// property returns its type's default until a caller sets it.
/// </summary>
internal sealed class SupportSettings
{
    private bool supportvisible;

    /// <summary>
    /// Reads false until it is set, since no constructor assigns it.
    /// </summary>
    public bool visible
    {
        get { return supportvisible; }
        set { supportvisible = value; }
    }

    private SettingOption supportbottomshapeenum;

    public SettingOption supportbottomshape
    {
        get { return supportbottomshapeenum; }
        set { supportbottomshapeenum = value; }
    }

    private SettingValue supportbottomdiameterf;

    public SettingValue supportbottomdiameter
    {
        get { return supportbottomdiameterf; }
        set { supportbottomdiameterf = value; }
    }

    private ParameterDescriptor6 supportbottomthicknessf;

    public ParameterDescriptor6 supportbottomthickness
    {
        get { return supportbottomthicknessf; }
        set { supportbottomthicknessf = value; }
    }

    private SettingItem3 supporttouchtailshapeenum;

    public SettingItem3 supporttouchtailshape
    {
        get { return supporttouchtailshapeenum; }
        set { supporttouchtailshapeenum = value; }
    }

    private SettingChoice supporttouchtailpointenum;

    public SettingChoice supporttouchtailpoint
    {
        get { return supporttouchtailpointenum; }
        set { supporttouchtailpointenum = value; }
    }

    private SettingEntry supporttouchtaildiameterf;

    public SettingEntry supporttouchtaildiameter
    {
        get { return supporttouchtaildiameterf; }
        set { supporttouchtaildiameterf = value; }
    }

    private SettingParameter supporttailtouchdepthenum;

    public SettingParameter supporttailtouchdepth
    {
        get { return supporttailtouchdepthenum; }
        set { supporttailtouchdepthenum = value; }
    }
}
