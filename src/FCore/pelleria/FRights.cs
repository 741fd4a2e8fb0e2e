namespace FCore.pelleria
{
    /// <summary>
    /// Access a white label or machine gives to a setting control: full (locked to the profile
    /// value and usable), read-only (shown, not usable) or hidden.
    /// </summary>
    public enum FRights
    {
        Full = 0,
        ReadOnly = 1,
        Hidden = 2
    }
}
