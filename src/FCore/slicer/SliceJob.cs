using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using FCore.objects;

namespace FCore.slicer
{
    /// <summary>
    /// Description of a sliced job written next to its layers (the machine's default export file,
    /// also as JSON) and read by the CWS manifest and the slice report: name, volume, size, layer
    /// count, preview names and one entry per layer.
    /// </summary>
    [Serializable]
    public class SliceJob
    {
        [NonSerialized]
        private List<ObjectGroup> parts;

        [NonSerialized]
        private List<FCore.fobject.FLinkedCopy> linkedCopies;

        public SliceJob()
        {
            Slices = new List<Slice>();
        }

        public SliceJob(List<ObjectGroup> parts, List<FCore.fobject.FLinkedCopy> linkedCopies)
            : this()
        {
            this.parts = parts;
            this.linkedCopies = linkedCopies;
        }

        public string Description { get; set; }

        public float Volume { get; set; }

        public string VolumeUnit { get; set; }

        public string DimensionUnit { get; set; }

        public float DimensionX { get; set; }

        public float DimensionY { get; set; }

        public float DimensionZ { get; set; }

        public int AmountOfSlices { get; set; }

        public string PreviewImage { get; set; }

        public string PreviewImage2 { get; set; }

        public string SpatialFilter { get; set; }

        public string Machine { get; set; }

        public List<Slice> Slices { get; set; }

        /// <summary>The parts the job was sliced from (not written).</summary>
        public List<ObjectGroup> GetParts() => parts;

        /// <summary>The linked copies the job was sliced from (not written).</summary>
        public List<FCore.fobject.FLinkedCopy> GetLinkedCopies() => linkedCopies;

        /// <summary>Writes the job as XML to file (replacing it).</summary>
        public void Save(string file)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(SliceJob));
            using (XmlWriter writer = XmlWriter.Create(file, XmlAndTextHelper.CreateWriterSettings()))
            {
                serializer.Serialize(writer, this);
            }
        }

        public void writeFile(string file) => Save(file);

        /// <summary>Reads a job written by Save.</summary>
        public static SliceJob Load(string file)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(SliceJob));
            using (FileStream stream = File.OpenRead(file))
            {
                return (SliceJob)serializer.Deserialize(stream);
            }
        }
    }

    /// <summary>
    /// One layer of a slice job (file name, layer height or exposure, lit pixels), or one slice
    /// entry of a CWS manifest (name only). Only the values that are set are written.
    /// </summary>
    [Serializable]
    public class Slice
    {
        public string name { get; set; }

        public string filename { get; set; }

        public string layerheight { get; set; }

        public int white_pixel_count { get; set; }

        public bool ShouldSerializename() => name != null;

        public bool ShouldSerializefilename() => filename != null;

        public bool ShouldSerializelayerheight() => layerheight != null;

        public bool ShouldSerializewhite_pixel_count() => filename != null;
    }
}

namespace FCore.slicer.creationworkshop
{
    /// <summary>The settings file entry of a CWS manifest.</summary>
    [Serializable]
    public class SliceProfile
    {
        public string name { get; set; }
    }

    /// <summary>The G-code file entry of a CWS manifest.</summary>
    [Serializable]
    public class GCode
    {
        public string name { get; set; }
    }

    /// <summary>A model entry of a CWS manifest: its name and tag.</summary>
    [Serializable]
    public class model
    {
        public string name { get; set; }

        public int tag { get; set; }
    }
}
