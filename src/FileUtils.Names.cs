using System.IO;

/// <summary>
/// Names used by callers for the existing path helpers.
/// </summary>
internal static partial class FileUtils
{
    public static string GetSeparator()
    {
        return GetDirectorySeparator();
    }

    public static string PathSeparator()
    {
        return GetDirectorySeparator();
    }

    public static string DirectorySeparator()
    {
        return GetDirectorySeparator();
    }

    public static string QuotePath(string value, bool force)
    {
        return QuoteArgument(value, force);
    }

    public static string CreateDirectory(string path)
    {
        return EnsureDirectory(path);
    }

    /// <summary>A random file or folder name, without a path.</summary>
    public static string GetRandomFileName()
    {
        return Path.GetRandomFileName();
    }
}
