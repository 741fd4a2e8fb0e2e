/// <summary>Names the drainage plug (DrainagePlug.2.cs) uses for the gumball flags.</summary>
public partial struct GumballFlags
{
    /// <summary>Turns the move handles on or off (the translate flags).</summary>
    public void SetActive(bool value) => SetTranslateFlags(value);

    /// <summary>Whether the item can be picked (it is not hidden from picking).</summary>
    public bool Selectable
    {
        get => !Hidden;
        set => Hidden = !value;
    }
}
