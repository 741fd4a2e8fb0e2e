internal static partial class Launcher
{
    /// <summary>
    /// Runs the main thread in a single-threaded COM apartment, which Windows UI APIs require.
    /// </summary>
    [System.STAThread]
    private static void Main(string[] args)
    {
        Run(args);
    }
}
