/// <summary>
/// The other names the gumball's callers use for these flags (GumballTool.HandleFlags and VisibleHandles hand out
/// the tool's HandleVisibility by reference).
/// </summary>
public partial struct GumballFlags
{
    public bool IsReversed { get => Reversed; set => Reversed = value; }

    public bool IsHidden { get => Hidden; set => Hidden = value; }

    public bool ReversedFlag { get => Reversed; set => Reversed = value; }

    public bool HiddenFlag { get => Hidden; set => Hidden = value; }
}
