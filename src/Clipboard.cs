using System.Collections.Generic;
using FCore.pelleria;
using SkiaSharp;

/// <summary>
/// The platform services AppStartup routes to (its command router, set from the platform object
/// the start chain is given): the system clipboard, the programs and files registered for a file
/// type with their icons, and the platform's notes on slice formats.
/// </summary>
internal interface Clipboard
{
    /// <summary>Puts text on the system clipboard.</summary>
    void CopyToClipboard(string text);

    /// <summary>Paths of the files (programs) registered for the given file type.</summary>
    IEnumerable<string> GetFilePaths(string fileType);

    /// <summary>The same list as GetFilePaths.</summary>
    List<string> ListFilePaths(string fileType);

    /// <summary>The icon of a file, or null when it has none.</summary>
    SKBitmap GetBitmapFromFile(string path);

    /// <summary>The icon of a program file (as GetBitmapFromFile).</summary>
    SKBitmap GetProgramIcon(string path);

    /// <summary>An image read from a file path, or null.</summary>
    SKBitmap LoadBitmap(string path);

    /// <summary>
    /// A note on a slice format this platform cannot fully serve (shown or logged), or null/empty
    /// when there is none.
    /// </summary>
    string GetSliceFormatWarning(SliceFormat format);

    /// <summary>The same note as GetSliceFormatWarning.</summary>
    string GetSliceFormatNotice(SliceFormat format);

    /// <summary>True when the platform's local services (such as the local mesh repair) can run.</summary>
    bool IsAvailable();
}
