/// <summary>The licence dialog of the key-file licence manager, in the window it is given.</summary>
internal sealed partial class ProcessHost
{
    public ProcessHost(IPrintMachine window, LicenseManager2 manager)
        : base(window, window.GetName())
    {
        licenseManager = manager;
        RunFirstStep();
    }
}
