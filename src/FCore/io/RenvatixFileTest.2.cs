using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace FCore.io;
/// <summary>
/// Written on top of every Renvatix3D data file
/// </summary>
[Serializable]
public sealed class RenvatixFileTest {
    /// <summary>
    /// Returns current file version
    /// </summary>
    public int version;
    /// <summary>
    /// Returns current file header
    /// </summary>
    public string header = string.Empty;
    /// <summary>
    /// Constructs a new RenvatixFileTest
    /// </summary>
    public RenvatixFileTest() {
        // The label is padded with spaces to 48 characters; Deserialize trims them again before
        // parsing, so the padding never affects the edition check.
        header = ThemeConfig.GetWhiteLabel().ToString().PadRight(48);
        version = AppSettings.CurrentVersion;
    }
    /// <summary>
    /// Writes the renvatix file header to the given value setter
    /// </summary>
    /// <param name="f">Given value setter</param>
    public void Serialize(IValueSetter f) {
		// The header bytes are written before the version, and Deserialize must read them in the
		// same order.
		f.Assign(Encoding.UTF8.GetBytes(this.header));
        f.Assign(this.version);
    }
    /// <summary>
    /// Reads the renvatix file header from the given value reader
    /// </summary>
    /// <param name="f">Given value reader</param>
    public void Deserialize(IValueReader f) {
        header = Encoding.UTF8.GetString(f.ReadBytes());
        version = f.ReadInt();
        // Only files written by a newer version are refused; older and equal versions pass this
        // check.
        if (version > AppSettings.CurrentVersion)
        {
            throw new Exception(ResourceStrings.GetString(1582394296));
        }

		// Parsing ignores case, and a label that names no WhiteLabel value is rejected here,
		// before the edition comparison.
		if (!Enum.TryParse(header.Trim(), true, out WhiteLabel WL))
		{
			throw new Exception(ResourceStrings.GetString(1582396512));
        }

        if (!WL.Equals((object)ThemeConfig.GetWhiteLabel()))
        {
            throw new Exception(ResourceStrings.GetString(1582396448));
        }
    }
}
