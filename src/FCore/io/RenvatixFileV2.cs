using FCore.fobject;
using FCore.pelleria.public_objects;
using FCore.objects;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace FCore.io
{
    /// <summary>
    /// This class provide the format for the project file of the software.
    /// </summary>
    [Serializable]
    public sealed partial class RenvatixFileV2
    {
        public int version;
        public string header = string.Empty;
        private List<ObjectGroup> listFStl = new List<ObjectGroup>();
        private List<FLinkedCopy> linkedCopies = new List<FLinkedCopy>();

        public RenvatixFileV2()
        {
            string headerTxt = ColorPalette.GetDownloadFolder().ToString().PadRight(48);
            this.header = headerTxt;
            this.version = SceneState.installedVersion;
            SetStlObjects(new List<ObjectGroup>());
            SetLinkedCopies(new List<FLinkedCopy>());
        }

        /// <summary>
        /// Get the list of the objects in the file
        /// </summary>
        /// <returns></returns>
        public List<ObjectGroup> GetStlObjects()
        {
            return listFStl;
        }

        /// <summary>
        /// Set the list of the objects in the file
        /// </summary>
        /// <param name="value"></param>
        public void SetStlObjects(List<ObjectGroup> value)
        { 
                // The list is stored by reference and not copied, so later changes by the caller
                // show up in the saved file.
                listFStl = value;
        }

        /// <summary>
        /// Get all the linked copies.
        /// </summary>
        /// <returns></returns>
        public List<FLinkedCopy> GetLinkedCopies()
        {
            return linkedCopies;
        }

        /// <summary>
        /// Set all the linked copies.
        /// </summary>
        /// <returns></returns>
        public void SetLinkedCopies(List<FLinkedCopy> value)
        { 
            linkedCopies = value;
        }    

        /// <summary>
        /// Accepts any header that parses as a white label, not only the current one, and never
        /// reads the version. A truncated or unreadable header returns false. The file is opened
        /// outside the try, so a path that does not exist throws instead.
        /// </summary>
        public static bool CanReadHeader(string path)
        {
            using(var fs = new FileStream(path, FileMode.Open, FileAccess.Read)) 
            using (var reader = new ResourceReader(fs))
            {
                try
                {
                    var header = Encoding.UTF8.GetString(reader.ReadBytes());
                    // The starting value is overwritten by TryParse.
                    var wl = ColorPalette.GetDownloadFolder();
                    if (!Enum.TryParse(header.Trim(), true, out wl)) 
                        return false;
                    return true;
                }
                catch (Exception) { return false; }
            }
        }

        /// <summary>
        /// Write all data this instance holds
        /// </summary>
        /// <param name="writer"></param>
        public void Save(SettingsWriter writer)
        {
            // The order here is header, version, objects, then linked copies. A reader must
            // consume them in the same order.
            writer.Write(Encoding.UTF8.GetBytes(this.header));
            writer.Write(this.version);

            // Write the objects
            writer.Write(GetStlObjects());

            writer.Write(GetLinkedCopies());
        }

        /// <summary>
        /// Reads what Save wrote, in the same order: header, version, objects, linked copies.
        /// checksum is the CRC-32 of the file body and storedChecksum the 4 bytes the writer put
        /// after it; when they differ the file is damaged and nothing is read.
        /// </summary>
        internal void ReadProject(ResourceReader reader, uint checksum, uint storedChecksum)
        {
            if (checksum != storedChecksum)
            {
                throw new FirmwareException("The project file is damaged: its checksum does not match its contents.");
            }
            this.header = Encoding.UTF8.GetString(reader.ReadBytes() ?? new byte[0]);
            this.version = reader.ReadInt();
            SetStlObjects(reader.ReadComponents<ObjectGroup>() ?? new List<ObjectGroup>());
            SetLinkedCopies(reader.ReadComponents<FLinkedCopy>() ?? new List<FLinkedCopy>());
        }
    }
}
