/// <summary>
/// The other names the gumball's callers use for these flags (GumballTool.ulr and adof hand out
/// the tool's HandleVisibility by reference).
/// </summary>
public partial struct GumballFlags
{
    public void fol(bool value) => SetTranslateFlags(value);

    public void foq(bool value) => SetRotateFlags(value);

    public bool fof { get => Reversed; set => Reversed = value; }

    public bool fog { get => Hidden; set => Hidden = value; }

    public void qir(bool value) => SetTranslateFlags(value);

    public void qiw(bool value) => SetRotateFlags(value);

    public bool qil { get => Reversed; set => Reversed = value; }

    public bool qim { get => Hidden; set => Hidden = value; }
}
