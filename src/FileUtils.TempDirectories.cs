using System.Collections.Generic;
using System.IO;

internal static partial class FileUtils
{
    private static readonly List<string> tempDirectories = new List<string>();
    private static bool tempCleanupHooked;

    /// <summary>
    /// Hands a temporary folder to the application: it is deleted with its contents when the
    /// program exits.
    /// </summary>
    public static void RegisterTempDirectory(string path)
    {
        lock (tempDirectories)
        {
            tempDirectories.Add(path);
            if (!tempCleanupHooked)
            {
                tempCleanupHooked = true;
                System.AppDomain.CurrentDomain.ProcessExit += (s, e) => DeleteTempDirectories();
            }
        }
    }

    private static void DeleteTempDirectories()
    {
        lock (tempDirectories)
        {
            foreach (string dir in tempDirectories)
            {
                try
                {
                    if (Directory.Exists(dir))
                    {
                        Directory.Delete(dir, true);
                    }
                }
                catch (IOException)
                {
                }
                catch (System.UnauthorizedAccessException)
                {
                }
            }
            tempDirectories.Clear();
        }
    }
}
