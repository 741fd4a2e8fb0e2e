using System;
using System.Drawing;
using System.Drawing.Imaging;
using SkiaSharp;

/// <summary>
/// The platform services the start chain hands to AppStartup.acly (AppStartup.GetCommandRouter):
/// bitmaps from files, the files of a folder (images to pick, programs to export to), the icon of a
/// program, text to the clipboard, whether the desktop tools can run, and the warning for a slice
/// format the current label does not offer.
/// </summary>
public class CommandRouter
{
    /// <summary>
    /// True when the desktop tools beside the program (the local mesh repair tool and other helper
    /// programs) can be started, that is, on Windows.
    /// </summary>
    public virtual bool IsAvailable()
    {
        return Environment.OSVersion.Platform == PlatformID.Win32NT;
    }

    /// <summary>
    /// Loads a bitmap. A relative name is looked up beside the program and then in the data folder.
    /// Null when no readable image is found.
    /// </summary>
    public virtual SKBitmap LoadBitmap(string name)
    {
        if (string.IsNullOrEmpty(name))
            return null;
        string path = ResolvePath(name);
        return path == null ? null : GetBitmapFromFile(path);
    }

    /// <summary>Decodes an image file; null when the file is missing or not an image.</summary>
    public virtual SKBitmap GetBitmapFromFile(string path)
    {
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
            return null;
        try
        {
            return SKBitmap.Decode(path);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// The files of a folder, sorted by name. A relative folder is taken below the data folder.
    /// Empty when the folder does not exist.
    /// </summary>
    public virtual System.Collections.Generic.List<string> GetFilePaths(string folder)
    {
        var result = new System.Collections.Generic.List<string>();
        if (string.IsNullOrEmpty(folder))
            return result;
        string path = Path.IsPathRooted(folder) ? folder : Path.Combine(AppStartup.GetDataFolder(), folder);
        if (!Directory.Exists(path))
            return result;
        result.AddRange(Directory.GetFiles(path));
        result.Sort(StringComparer.OrdinalIgnoreCase);
        return result;
    }

    // The names the image and program picker (FileDialog, AppHost.GetPlatformServices) lists the folder and reads each file's bitmap by.
    public System.Collections.Generic.List<string> __nd9326c7e67103a438dad33ba(string folder) => GetFilePaths(folder);

    public SKBitmap __nfa6f63c422b3e71f1d732675(string path) => GetBitmapFromFile(path);

    /// <summary>
    /// A mouse cursor showing the bitmap with its hot spot at (x, y) (the main window's cursors, MainForm.SetImage through
    /// AppHost.GetPlatformServices): the bitmap is written as a one-image 32-bit cursor file, which the cursor class reads.
    /// </summary>
    public virtual System.Windows.Forms.Cursor __n9f16e6d78880b03eb1a26e8b(SKBitmap bitmap, int x, int y)
    {
        // Whole bytes of mask bits per row (Mono's X11 cursor reads width / 8 of them): its rows are padded clear to a multiple of 8 pixels.
        int w = (bitmap.Width + 7) / 8 * 8, h = bitmap.Height, mask = (w + 31) / 32 * 4 * h;
        var stream = new MemoryStream();
        var writer = new BinaryWriter(stream);
        // File header, the image's entry (size, hot spot, bytes, offset), its bitmap header (twice the height: colours, then the mask).
        foreach (short v in new short[] { 0, 2, 1 })
            writer.Write(v);
        writer.Write((byte)w); writer.Write((byte)h); writer.Write((short)0); writer.Write((short)x); writer.Write((short)y);
        writer.Write(40 + w * h * 4 + mask); writer.Write(22);
        writer.Write(40); writer.Write(w); writer.Write(h * 2); writer.Write((short)1); writer.Write((short)32); writer.Write(new byte[24]);
        // Rows bottom up in BGRA; the AND mask stays clear, so the alpha says what shows.
        for (int row = h - 1; row >= 0; row--)
            for (int col = 0; col < w; col++)
            {
                SKColor c = col < bitmap.Width ? bitmap.GetPixel(col, row) : SKColors.Transparent;
                writer.Write(new[] { c.Blue, c.Green, c.Red, c.Alpha });
            }
        writer.Write(new byte[mask]);
        stream.Position = 0;
        return new System.Windows.Forms.Cursor(stream);
    }

    /// <summary>
    /// The icon the system shows for a program file, as a bitmap. Throws when the file has none,
    /// so the caller can skip the program.
    /// </summary>
    public virtual SKBitmap GetProgramIcon(string program)
    {
        using (Icon icon = Icon.ExtractAssociatedIcon(program))
        using (Bitmap bitmap = icon.ToBitmap())
        using (var stream = new MemoryStream())
        {
            bitmap.Save(stream, ImageFormat.Png);
            stream.Position = 0;
            return SKBitmap.Decode(stream);
        }
    }

    /// <summary>Puts the text on the system clipboard (nothing for empty text).</summary>
    public virtual void CopyToClipboard(string text)
    {
        if (string.IsNullOrEmpty(text))
            return;
        try
        {
            System.Windows.Forms.Clipboard.SetText(text);
        }
        catch (Exception ex)
        {
            AppHost.AddDebug("Clipboard not available: " + ex.Message);
        }
    }

    /// <summary>
    /// A warning when the current label does not offer the machine's slice format; null when the
    /// format is offered.
    /// </summary>
    public virtual string GetSliceFormatWarning(FCore.pelleria.SliceFormat format)
    {
        var available = ColorPalette.availableSliceFormats;
        if (available == null || available.Contains(format))
            return null;
        return "The slice format " + format + " is not available in this edition; slice files of this machine cannot be written.";
    }

    public string Validate(FCore.pelleria.SliceFormat format) => GetSliceFormatWarning(format);

    private static string ResolvePath(string name)
    {
        if (Path.IsPathRooted(name))
            return File.Exists(name) ? name : null;
        foreach (string folder in new[] { SafeExecutableDirectory(), AppStartup.GetDataFolder() })
        {
            if (string.IsNullOrEmpty(folder))
                continue;
            string path = Path.Combine(folder, name);
            if (File.Exists(path))
                return path;
        }
        return null;
    }

    private static string SafeExecutableDirectory()
    {
        try
        {
            return AppStartup.GetExecutableDirectory();
        }
        catch (Exception)
        {
            return null;
        }
    }
}
