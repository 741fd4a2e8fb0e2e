using FCore.objects;
using SkiaSharp;
using System;
using System.Text;
using System.Windows.Forms;
using FCore.fobject;

namespace FCore.io
{
    /// <summary>
    /// This class provide the format of the project 
    /// The project file of the software.
    /// </summary>
    [Serializable]
    public sealed class RenvatixFileTest
    {
        public int version;

        public string header = string.Empty;

        /// <summary>
        /// Default constructor
        /// </summary>
        public RenvatixFileTest()
        {
            // The header is the value of ColorPalette.GetDownloadFolder() as text, padded with
            // spaces to 48 characters. Load trims it before parsing.
            string headerTxt = ColorPalette.GetDownloadFolder().ToString().PadRight(48);

            this.header = headerTxt;
            this.version = SceneState.installedVersion;

        }

        /// <summary>
        /// Write all data this instance holds
        /// </summary>
        /// <param name="writer"></param>
        public void Save(SettingsWriter writer)
        {
            writer.Write(Encoding.UTF8.GetBytes(this.header));
            writer.Write(this.version);
        }

        /// <summary>
        /// Read to this instance all data in the reader buffer
        /// </summary>
        /// <param name="reader"></param>
        public void Load(IValueReader reader)
        {
            this.header = Encoding.UTF8.GetString(reader.ReadBytes());
            this.version = reader.ReadInt();

            // Files written by a newer version are rejected before the header is checked. Equal or
            // older versions pass.
            if (version > SceneState.installedVersion)
                throw new Exception("Version not supported.");

            var wl = WhiteLabel.Renvatix3D;
            //check if white label of the reader is the same of the software white label
            if (!Enum.TryParse(this.header.Trim(), true, out wl))
                throw new Exception("Not a valid renvatix project file!");

            // The header must name the running software's own white label, not just any valid one.
            if (!wl.Equals(ColorPalette.GetDownloadFolder())) 
                throw new Exception("Not a valid white label!");          

        }
    }
}
