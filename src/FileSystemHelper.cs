/*
 * Static file and path helpers. They find a root folder by walking up from the executable
 * directory, build and sanitise names and paths with the platform's separator, and quote
 * command-line arguments. Others classify paths and zip files and write or name line endings. The
 * rest delete files or folder contents after a yes/no question through the error logger, which
 * also receives any failure. Separators, patterns and format strings come from EncodedStringTable
 * lookups.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using FCore.pelleria;

internal static class FileSystemHelper
{
    /// <summary>
    /// Climbs parent by parent until a directory holds files matching the looked-up pattern; if
    /// none does, the loop passes the filesystem root and null is returned.
    /// </summary>
    public static DirectoryInfo FindRootDirectory()
    {
        DirectoryInfo directory = new DirectoryInfo(AppStartup.GetExecutableDirectory());
        while (directory != null)
        {
            FileInfo[] files = directory.GetFiles(EncodedStringTable.LookupString(-2032505445));
            if (ArrayChecks.IsNonEmpty(files))
            {
                return directory;
            }
            directory = directory.Parent;
        }
        return directory;
    }

    public static string GetSeparator()
    {
        if (PlatformChecks.IsWindows())
        {
            return EncodedStringTable.LookupString(-2032505361);
        }
        return EncodedStringTable.LookupString(-2032513870);
    }

    public static string EnsureDirectory(string path)
    {
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        return path;
    }

    /// <summary>
    /// Cuts trailing slashes and then trailing backslashes from each part, and appends a separator
    /// after every part, the last included. With a backslash separator, parts a/ and b give a\b\.
    /// Because the slash trim runs first, a part ending in a slash then a backslash keeps its
    /// slash. An empty array gives an empty string.
    /// </summary>
    public static string JoinPaths(string[] parts)
    {
        string ret = string.Empty;
        if (parts.Length == 0)
        {
            return string.Empty;
        }
        for (int i = 0; i < parts.Length; i++)
        {
            string part = parts[i].TrimEnd('/').TrimEnd('\\');
            ret += part + GetSeparator();
        }
        return ret;
    }

    /// <summary>
    /// Quotes for a command line where backslashes escape only quotes. Without force, a non-empty
    /// argument with none of the looked-up characters returns unchanged; an empty one always gets
    /// quotes. num counts a run of backslashes: before a quote the run is doubled plus one, and
    /// before other characters it is kept. At the end it is doubled so the closing quote stays
    /// unescaped. So a\"b becomes "a\\\"b", and c:\d\ becomes "c:\d\\". A null argument throws
    /// ArgumentNullException.
    /// </summary>
    public static string QuoteArgument(string argument, bool force)
    {
        if (argument == null)
        {
            throw new ArgumentNullException(EncodedStringTable.LookupString(-2032505369));
        }
        if (!force && argument.Length > 0 && argument.IndexOfAny(EncodedStringTable.LookupString(-2032505350).ToCharArray()) == -1)
        {
            return argument;
        }
        var builder = new System.Text.StringBuilder();
        builder.Append('"');
        int num = 0;
        char[] array = argument.ToCharArray();
        foreach (char ch in array)
        {
            switch (ch)
            {
                case '"':
                    builder.Append('\\', num * 2 + 1);
                    builder.Append(ch);
                    break;

                case '\\':
                    num++;
                    continue;

                default:
                    builder.Append('\\', num);
                    builder.Append(ch);
                    break;
            }
            // Reached only by quotes and ordinary characters, which end a backslash run;
            // backslashes skip it through continue.
            num = 0;
        }
        builder.Append('\\', num * 2);
        builder.Append('"');
        return builder.ToString();
    }

    /// <summary>
    /// Trims first, then turns every character the platform forbids in file names into a hyphen, so
    /// on Windows a:b becomes a-b.
    /// </summary>
    public static string ToSafeFileName(string name)
    {
        name = name.Trim();
        char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
        foreach (char invalidChar in invalidFileNameChars)
        {
            name = name.Replace(invalidChar, '-');
        }
        return name;
    }

    /// <summary>
    /// Same as ToSafeFileName but with the characters invalid in paths, a set that leaves directory
    /// separators in place.
    /// </summary>
    public static string ToSafePathName(string path)
    {
        path = path.Trim();
        char[] invalidPathChars = Path.GetInvalidPathChars();
        foreach (char invalidChar in invalidPathChars)
        {
            path = path.Replace(invalidChar, '-');
        }
        return path;
    }

    /// <summary>
    /// Leaves name unchanged. Returns each invalid file-name character found in it followed by a
    /// space, in GetInvalidFileNameChars order rather than input order, or an empty string when
    /// none is found.
    /// </summary>
    public static string ReplaceInvalidFileChars(string name)
    {
        string ret = string.Empty;
        char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
        foreach (char invalidChar in invalidFileNameChars)
        {
            if (name.Contains(invalidChar))
            {
                ret = ret + invalidChar + ' ';
            }
        }
        return ret;
    }

    /// <summary>
    /// Path counterpart of ReplaceInvalidFileChars, reporting found characters the same way.
    /// </summary>
    public static string ReplaceInvalidPathChars(string path)
    {
        string ret = string.Empty;
        char[] invalidPathChars = Path.GetInvalidPathChars();
        foreach (char invalidChar in invalidPathChars)
        {
            if (path.Contains(invalidChar))
            {
                ret = ret + invalidChar + ' ';
            }
        }
        return ret;
    }

    /// <summary>
    /// Parent of the parent, so C:\a\b\c.txt gives C:\a.
    /// </summary>
    public static string GetGrandparentDirectory(string path)
    {
        return Directory.GetParent(path).Parent.FullName;
    }

    /// <summary>
    /// True for anything that is not a directory; File.GetAttributes throws when the path does not
    /// exist.
    /// </summary>
    public static bool IsFile(string path)
    {
        FileAttributes attr = File.GetAttributes(path);
        return ((attr & FileAttributes.Directory) == FileAttributes.Directory) ? false : true;
    }

    /// <summary>
    /// An existing folder or file decides at once. Otherwise the form decides: a trailing separator
    /// or a missing extension counts as a directory, so out/layers gives true and out/a.png false.
    /// </summary>
    public static bool IsDirectoryPath(string path)
    {
        if (path == null)
        {
            throw new ArgumentNullException(EncodedStringTable.LookupString(-2032505394));
        }
        path = path.Trim();
        if (Directory.Exists(path))
        {
            return true;
        }
        if (File.Exists(path))
        {
            return false;
        }
        if (new string[] { EncodedStringTable.LookupString(-2032505361), EncodedStringTable.LookupString(-2032513870) }.Any(separator => path.EndsWith(separator)))
        {
            return true;
        }
        return string.IsNullOrWhiteSpace(Path.GetExtension(path));
    }

    /// <summary>
    /// Reading Entries forces the archive's directory to be parsed. Only InvalidDataException
    /// becomes false; other errors propagate, and a missing path throws from IsFile.
    /// </summary>
    public static bool IsValidZip(string path)
    {
        if (!IsFile(path))
        {
            return false;
        }
        try
        {
            using (ZipArchive archive = ZipFile.OpenRead(path))
            {
                _ = archive.Entries;
                return true;
            }
        }
        catch (InvalidDataException)
        {
            return false;
        }
    }

    /// <summary>
    /// Lowercases the extension and removes the looked-up string from it.
    /// </summary>
    public static string GetLowerExtension(string path)
    {
        return Path.GetExtension(path).ToLower().Replace(EncodedStringTable.LookupString(-2032509585), string.Empty);
    }

    /// <summary>
    /// Writes the ASCII bytes 13 and 10 for CRLF, 10 for LF, 13 for CR and 32 for Space; any other
    /// value writes nothing.
    /// </summary>
    public static void WriteLineEnding(BinaryWriter writer, FEndOfLineChar lineEnding)
    {
        if (lineEnding == FEndOfLineChar.CRLF)
        {
            writer.Write((byte)13);
            writer.Write((byte)10);

        }
        else if (lineEnding == FEndOfLineChar.LF)
        {
            writer.Write((byte)10);
        }
        else if (lineEnding == FEndOfLineChar.CR)
        {
            writer.Write((byte)13);
        }
        else if (lineEnding == FEndOfLineChar.Space)
        {
            writer.Write((byte)32);
        }
    }

    /// <summary>
    /// Character version of the method above; the writer's encoding decides the bytes.
    /// </summary>
    public static void WriteLineEnding(StreamWriter writer, FEndOfLineChar lineEnding)
    {
        if (lineEnding == FEndOfLineChar.CRLF)
        {
            writer.Write('\r');
            writer.Write('\n');
        }
        else if (lineEnding == FEndOfLineChar.LF)
        {
            writer.Write('\n');
        }
        else if (lineEnding == FEndOfLineChar.CR)
        {
            writer.Write('\r');
        }
        else if (lineEnding == FEndOfLineChar.Space)
        {
            writer.Write(' ');
        }
    }

    /// <summary>
    /// Unlisted values give an empty string.
    /// </summary>
    public static string GetLineEndingName(FEndOfLineChar lineEnding)
    {
        if (lineEnding == FEndOfLineChar.CRLF)
        {
            return EncodedStringTable.LookupString(-2032505407);
        }
        if (lineEnding == FEndOfLineChar.LF)
        {
            return EncodedStringTable.LookupString(-2032516999);
        }
        if (lineEnding == FEndOfLineChar.CR)
        {
            return EncodedStringTable.LookupString(-2032505382);
        }
        if (lineEnding == FEndOfLineChar.Space)
        {
            return EncodedStringTable.LookupString(-2032513257);
        }
        return string.Empty;
    }

    /// <summary>
    /// Empties the folder but keeps it, deleting files first and then each subfolder with its
    /// contents. An exception stops the work, and earlier deletions stay done.
    /// </summary>
    public static void ClearDirectory(string path)
    {
        DirectoryInfo dir = new DirectoryInfo(path);
        FileInfo[] files = dir.GetFiles();
        for (int i = 0; i < files.Length; ++i)
        {
            FileInfo f = files[i];
            f.Delete();
        }
        DirectoryInfo[] subDirs = dir.GetDirectories();
        for (int i = 0; i < subDirs.Length; ++i)
        {
            DirectoryInfo d = subDirs[i];
            d.Delete(true);
        }
    }

    /// <summary>
    /// True when the file is absent or was deleted. False when the user declines or the delete
    /// throws; a throw is also reported through the logger.
    /// </summary>
    public static bool DeleteFileWithPrompt(string path)
    {
        if (File.Exists(path))
        {
            if (AppStartup.GetErrorLogger().DialogResultQuestion(path + Environment.NewLine + Environment.NewLine + LocalizedStrings.LocalizedText1752(), LocalizedStrings.LocalizedText2032484406()))
            {
                try
                {
                    File.Delete(path);
                    return true;
                }
                catch (Exception e)
                {
                    AppStartup.GetErrorLogger().ExceptionMessage(e, LocalizedStrings.DeleteFileErrorText(), path);
                    return false;
                }
            }
            return false;
        }
        return true;
    }

    public static bool DeleteDirectoryWithPrompt(string path)
    {
        if (Directory.Exists(path))
        {
            // Only top-level files are counted, so a folder holding nothing but subfolders returns
            // true without a question or any clearing.
            if (Directory.GetFiles(path).Length == 0)
            {
                return true;
            }
            if (AppStartup.GetErrorLogger().DialogResultQuestion(LocalizedStrings.LocalizedText2032495921(), LocalizedStrings.ResourceText012()))
            {
                try
                {
                    ClearDirectory(path);
                    return true;
                }
                catch (Exception e)
                {
                    AppStartup.GetErrorLogger().ExceptionMessage(e, LocalizedStrings.DeleteFolderErrorText() + EncodedStringTable.LookupString(-2032513792), path);
                    return false;
                }
            }
            return false;
        }
        return true;
    }

    public static string FormatTimestamp(DateTime time)
    {
        return time.ToString(EncodedStringTable.LookupString(-2032505390));
    }
}
