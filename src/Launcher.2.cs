internal static class Launcher
{
    /// <summary>
    /// Windows Forms needs the main thread in a single-threaded apartment.
    /// </summary>
    [System.STAThread]
    private static void Main(string[] args)
    {
        AppRunner.Run(args);
    }
}
