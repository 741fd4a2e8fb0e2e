/// <summary>Names the crash reporter uses on its window.</summary>
public static class PrintMachineWindowExtensions
{
    /// <summary>Closes the window.</summary>
    public static void CloseWindow(this IPrintMachine window) => window.Remove();
}
