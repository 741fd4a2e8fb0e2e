namespace FCore.pelleria
{
    /// <summary>
    /// Access a white label or machine gives to a setting control, as stored in the machine's
    /// MRights... fields: 0 is not assigned yet, 1 full (granted), 2 read-only (basic), 3 hidden
    /// (denied; an expired right is hidden too).
    /// </summary>
    public enum FRights
    {
        None = 0,
        Full = 1,
        ReadOnly = 2,
        Hidden = 3,
        Granted = Full,
        Basic = ReadOnly,
        Denied = Hidden,
        Expired = Hidden
    }

    /// <summary>The FRights values as the ints the machine's MRights... fields hold.</summary>
    public static class FRightCodes
    {
        public const int None = (int)FRights.None;
        public const int Granted = (int)FRights.Granted;
        public const int Denied = (int)FRights.Denied;
    }
}
