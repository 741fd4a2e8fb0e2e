namespace FCore.fui.Configuration.Panels
{
    /// <summary>
    /// The buttons of the print profile panel. A machine can hide some of them
    /// (Machine.ButtonsPrintProfileRemoved); Unknown (0) is never hidden.
    /// </summary>
    public enum PrintProfileCommand
    {
        Unknown = 0,
        Create,
        Edit,
        Copy,
        CopyToOtherMachine,
        Delete,
        Default,
        Import,
        Export,
    }
}
