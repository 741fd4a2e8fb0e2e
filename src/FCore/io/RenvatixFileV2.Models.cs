using System.Collections.Generic;
using System.Text;
using FCore.fobject;
using FCore.objects;

namespace FCore.io
{
    /// <summary>
    /// The project file as the RenderContext-side loader and saver (ProjectFileDocument,
    /// ProjectFileSaver, ActiveWork) use it: the same header, version, parts and linked copies,
    /// written through an IValueSetter and read back with the reader's model lists.
    /// </summary>
    public sealed partial class RenvatixFileV2
    {
        private List<RenderContext> models = new List<RenderContext>();

        /// <summary>True when the file starts with a readable white-label header.</summary>
        public static bool IsSupportedFile(string path) => CanReadHeader(path);

        public List<RenderContext> GetModels() => models;

        public List<RenderContext> GetObjects() => models;

        /// <summary>Stored by reference, like SetStlObjects.</summary>
        public void SetObjects(List<RenderContext> value) => models = value ?? new List<RenderContext>();

        /// <summary>Header, version, parts, then linked copies; Read takes them in the same order.</summary>
        public void Write(IValueSetter writer)
        {
            writer.Assign(Encoding.UTF8.GetBytes(header));
            writer.Assign(version);
            writer.Assign(models);
            writer.Assign(GetLinkedCopies());
        }

        /// <summary>
        /// checksum is the CRC-32 of the file body and storedChecksum the 4 bytes written after it;
        /// when they differ the file is damaged and nothing is read.
        /// </summary>
        internal void Read(IValueReader reader, uint checksum, uint storedChecksum)
        {
            if (checksum != storedChecksum)
            {
                throw new DocumentLoadException("The project file is damaged: its checksum does not match its contents.");
            }
            header = Encoding.UTF8.GetString(reader.ReadByteArray() ?? new byte[0]);
            version = reader.ReadInt();
            SetObjects(reader.ReadList<RenderContext>());
            SetLinkedCopies(reader.ReadList<FLinkedCopy>() ?? new List<FLinkedCopy>());
        }
    }
}
