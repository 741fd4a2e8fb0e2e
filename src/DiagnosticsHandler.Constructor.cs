/// <summary>The licence dialog of the online licence manager, in the window it is given.</summary>
internal sealed partial class DiagnosticsHandler
{
    public DiagnosticsHandler(IPrintMachine window, LicenseManager manager)
        : base(window, window.GetName())
    {
        licenseManager = manager;
        InitializeControls();
    }
}
