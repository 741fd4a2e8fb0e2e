/*
 * Static file-system and text helpers. They locate a root directory by walking up from the
 * application folder, build and classify paths, quote command-line arguments, sanitise or list
 * invalid characters, probe zip archives and write end-of-line markers. They also delete files or
 * directory contents after asking the user through the main form. GetDirectorySeparator, JoinPaths
 * and IsDirectoryPath share the same two resource-defined separator strings, and
 * ClearDirectoryIfConfirmed delegates the actual deletion to ClearDirectory.
 */
using FCore;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

internal static partial class FileUtils {

    /// <summary>
    /// Walks up the parent chain until a directory contains a file matching the resource-defined
    /// search pattern; returns null once the filesystem root has been passed without a match.
    /// </summary>
    public static DirectoryInfo FindRootDirectory() {
        DirectoryInfo kRootDir = new(AppHost.GetApplicationDirectory());
        while (kRootDir != null && !kRootDir.GetFiles(ResourceStrings.GetString(1582508717)).Any()) {
            kRootDir = kRootDir.Parent;
        }
        return kRootDir;
    }

    /// <summary>
    /// Picks one of two resource-defined separator strings depending on the Windows platform check.
    /// </summary>
    public static string GetDirectorySeparator() {
        if (PlatformChecks.IsWindows()) {
            return ResourceStrings.GetString(1582508705);
        }
        return ResourceStrings.GetString(1582503838);
    }

    /// <summary>
    /// Creates the directory and any missing parents only when absent, then returns the input
    /// unchanged so calls can be chained.
    /// </summary>
    public static string EnsureDirectory(string _Path) {
        if (!Directory.Exists(_Path)) {
            var kDir = Directory.CreateDirectory(_Path);
        }
        return _Path;
    }

    /// <summary>
    /// Trailing slashes are trimmed first, then trailing backslashes, and a separator is appended
    /// to each element, so the result always ends with a separator; for example {"a/", "b"} gives
    /// "a" + sep + "b" + sep.
    /// </summary>
    public static string JoinPaths(string[] _Folders) {
        var kFolderPath = string.Empty;
        if (_Folders.Length == 0) {
            return string.Empty;
        }
        for (var a = 0; a < _Folders.Length; ++a) {
            var k = _Folders[a].TrimEnd('/').TrimEnd('\\');
            kFolderPath = kFolderPath + k + GetDirectorySeparator();
        }
        return kFolderPath;
    }

    /// <summary>
    /// Quotes a value for Windows-style argument parsing; a null value throws. The value is
    /// returned as-is only when not forced, non-empty and free of the resource-defined special
    /// characters.
    /// </summary>
    public static string QuoteArgument(string value, bool _Force) {
        if (value == null) {
            throw new ArgumentNullException(ResourceStrings.GetString(1582508889));
        }
        if (!_Force && value.Length > 0 && value.IndexOfAny(ResourceStrings.GetString(1582508882).ToCharArray()) == -1) {
            return value;
        }
        var sb = new StringBuilder();
        _ = sb.Append('"');
        // Backslashes are counted rather than written, because how they must be escaped depends on
        // the character that follows them.
        var slashes = 0;
        foreach (var ch in value) {
            if (ch != '"') {
                if (ch != '\\') {
                    _ = sb.Append('\\', slashes);
                    _ = sb.Append(ch);
                } else {
                    ++slashes;
                    continue;
                }
            } else {
                // Backslashes before a quote are doubled and one more escapes the quote itself, so
                // a\"b becomes "a\\\"b".
                _ = sb.Append('\\', slashes * 2 + 1);
                _ = sb.Append(ch);
            }
            slashes = 0;
        }
        // Pending trailing backslashes are doubled so the closing quote stays unescaped, so
        // C:\dir\ becomes "C:\dir\\".
        _ = sb.Append('\\', slashes * 2);
        _ = sb.Append('"');
        return sb.ToString();
    }

    /// <summary>
    /// Trims the name, then replaces every character the platform forbids in file names with a
    /// hyphen.
    /// </summary>
    public static string SanitizeFileName(string _Name) {
        _Name = _Name.Trim();
        foreach (var a in Path.GetInvalidFileNameChars()) {
            _Name = _Name.Replace(a, '-');
        }
        return _Name;
    }

    /// <summary>
    /// Same as SanitizeFileName but uses the platform's invalid path characters, which exclude
    /// directory separators, so separators survive.
    /// </summary>
    public static string SanitizePath(string _Path) {
        _Path = _Path.Trim();
        foreach (var a in Path.GetInvalidPathChars()) {
            _Path = _Path.Replace(a, '-');
        }
        return _Path;
    }

    /// <summary>
    /// Nothing is replaced here: each invalid file-name character found in the input is returned
    /// followed by a space, or an empty string when none occur.
    /// </summary>
    public static string ReplaceInvalidFileNameChars(string _Name) {
        var kErr = string.Empty;
        foreach (var v in Path.GetInvalidFileNameChars()) {
            if (_Name.Contains(v)) {
                kErr += v + " ";
            }
        }
        return kErr;
    }

    /// <summary>
    /// Same reporting for invalid path characters.
    /// </summary>
    public static string ReplaceInvalidPathChars(string _Path) {
        var kErr = string.Empty;
        foreach (var v in Path.GetInvalidPathChars()) {
            if (_Path.Contains(v)) {
                kErr += v + " ";
            }
        }
        return kErr;
    }

    /// <summary>
    /// For C:\a\b\import.xml, GetParent yields C:\a\b and its Parent yields C:\a; a path without a
    /// grandparent throws a NullReferenceException.
    /// </summary>
    public static string GetGrandparentDirectory(string _ImportXmlPath) {
        var parentDirPath = Directory.GetParent(_ImportXmlPath).Parent.FullName;
        return parentDirPath;
    }

    /// <summary>
    /// File.GetAttributes throws for a nonexistent path; any entry lacking the Directory flag
    /// counts as a file.
    /// </summary>
    public static bool IsFile(string _Path) {
        var attributes = File.GetAttributes(_Path);
        return (attributes & FileAttributes.Directory) != FileAttributes.Directory;
    }

    /// <summary>
    /// Checks run in order: existing directory, existing file, trailing separator, then no
    /// extension. So a nonexistent "build" counts as a directory while "report.txt" does not; a
    /// null path throws.
    /// </summary>
    public static bool IsDirectoryPath(string _Path) {
        if (_Path == null) {
            throw new ArgumentNullException(ResourceStrings.GetString(1582508870));
        }
        _Path = _Path.Trim();
        if (Directory.Exists(_Path)) {
            return true;
        }
        if (File.Exists(_Path)) {
            return false;
        }
        if (new string[2] { ResourceStrings.GetString(1582508705), ResourceStrings.GetString(1582503838) }.Any((t) => _Path.EndsWith(t))) {
            return true;
        }
        return string.IsNullOrWhiteSpace(Path.GetExtension(_Path));
    }

    /// <summary>
    /// IsFile runs first and throws for a missing path. Reading Entries forces the archive's
    /// central directory to be parsed, and only InvalidDataException maps to false; other IO errors
    /// propagate.
    /// </summary>
    public static bool IsValidZipArchive(string _File) {
        if (!IsFile(_File)) {
            return false;
        }
        try {
            using var k = ZipFile.OpenRead(_File);
            _ = k.Entries;
            return true;
        } catch (InvalidDataException) {
            return false;
        }
    }

    /// <summary>
    /// Lowercases the extension and strips the resource-defined string from it; a path with no
    /// extension yields an empty string.
    /// </summary>
    public static string GetLowerExtension(string _Path) {
        var kSuffix = Path.GetExtension(_Path).ToLower().Replace(ResourceStrings.GetString(1582499358), string.Empty);
        return kSuffix;
    }

    /// <summary>
    /// Writes raw bytes: CRLF as 13 then 10, LF as 10, CR as 13, Space as 32; any other mode writes
    /// nothing.
    /// </summary>
    public static void WriteEndOfLine(BinaryWriter _Writer, pelleria.FEndOfLineChar _Mode) {
        if (_Mode == pelleria.FEndOfLineChar.CRLF) {
            _Writer.Write((byte)13);
            _Writer.Write((byte)10);
        } else {
            if (_Mode == pelleria.FEndOfLineChar.LF) {
                _Writer.Write((byte)10);
                return;
            }
            if (_Mode == pelleria.FEndOfLineChar.CR) {
                _Writer.Write((byte)13);
                return;
            }
            if (_Mode == pelleria.FEndOfLineChar.Space) {
                _Writer.Write((byte)32);
            }
        }
    }

    /// <summary>
    /// Same mapping written as characters, so the bytes that result depend on the writer's
    /// encoding.
    /// </summary>
    public static void WriteEndOfLine(StreamWriter _Writer, pelleria.FEndOfLineChar _Mode) {
        if (_Mode == pelleria.FEndOfLineChar.CRLF) {
            _Writer.Write((char)13);
            _Writer.Write((char)10);
        } else {
            if (_Mode == pelleria.FEndOfLineChar.LF) {
                _Writer.Write((char)10);
                return;
            }
            if (_Mode == pelleria.FEndOfLineChar.CR) {
                _Writer.Write((char)13);
                return;
            }
            if (_Mode == pelleria.FEndOfLineChar.Space) {
                _Writer.Write((char)32);
            }
        }
    }

    /// <summary>
    /// Returns a resource display name for each known mode, or an empty string for any other value.
    /// </summary>
    public static string GetEndOfLineName(pelleria.FEndOfLineChar _Mode) {
        if (_Mode == pelleria.FEndOfLineChar.CRLF) {
            return ResourceStrings.GetString(1582508923);
        }
        if (_Mode == pelleria.FEndOfLineChar.LF) {
            return ResourceStrings.GetString(1582505973);
        }
        if (_Mode == pelleria.FEndOfLineChar.CR) {
            return ResourceStrings.GetString(1582508914);
        }
        if (_Mode == pelleria.FEndOfLineChar.Space) {
            return ResourceStrings.GetString(1582503020);
        }
        return string.Empty;
    }

    /// <summary>
    /// Deletes the top-level files first, then each subdirectory recursively, keeping the directory
    /// itself; an exception stops partway and leaves the remaining entries in place.
    /// </summary>
    public static void ClearDirectory(string _SourcePath) {
        var kSourceDir = new DirectoryInfo(_SourcePath);
        foreach (var f in kSourceDir.GetFiles()) {
            f.Delete();
        }
        foreach (var d in kSourceDir.GetDirectories()) {
            d.Delete(true);
        }
    }

    /// <summary>
    /// Returns true when the path is free to use, either because no file existed or because the
    /// user agreed and the delete succeeded; a refusal, or a failure reported in an error box,
    /// returns false.
    /// </summary>
    public static bool DeleteFileIfConfirmed(string _Path) {
        if (File.Exists(_Path)) {
            if (AppHost.GetMainForm().MessageBoxQuestion(_Path + Environment.NewLine + Environment.NewLine + ResourceStrings2.FileExistsDeleteQuestion(), ResourceStrings2.DeleteFileCaption())) {
                try {
                    File.Delete(_Path);
                    return true;
                } catch (Exception mEx) {
                    AppHost.GetMainForm().MessageBoxError(mEx, ResourceStrings2.DeleteFileFailed(), _Path);
                    return false;
                }
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Mirrors DeleteFileIfConfirmed for directory contents; a missing directory returns true.
    /// </summary>
    public static bool ClearDirectoryIfConfirmed(string _Path) {
        if (Directory.Exists(_Path)) {
            // Only top-level files are counted, so a directory that holds only subdirectories
            // returns true without prompting or clearing.
            if (Directory.GetFiles(_Path).Length == 0) {
                return true;
            }
            if (AppHost.GetMainForm().MessageBoxQuestion(ResourceStrings2.DirectoryNotEmptyQuestion(), ResourceStrings2.ClearDirectoryCaption())) {
                try {
                    ClearDirectory(_Path);
                    return true;
                } catch (Exception mEx) {
                    AppHost.GetMainForm().MessageBoxError(mEx, ResourceStrings2.ClearDirectoryFailed() + ResourceStrings.GetString(1582503551), _Path);
                    return false;
                }
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Formats with a resource-defined format string under the current culture.
    /// </summary>
    public static string FormatDate(DateTime _Time) {
        return _Time.ToString(ResourceStrings.GetString(1582508906));
    }
}
