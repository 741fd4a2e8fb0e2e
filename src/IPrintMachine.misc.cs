/// <summary>Names the crash reporter uses on its window.</summary>
public static class PrintMachineMiscExtensions
{
    /// <summary>Closes the window.</summary>
    public static void __nf25c88b56e2ef12be5193aed(this IPrintMachine window) => window.Remove();
}
