/*
 * Holds a layered model's header, its bounding box, a table of 64 unsigned values and one
 * ToolpathStatistics record per layer, and converts all of it to and from one binary record. Read
 * and Write walk the fields in the same fixed order: a 16-byte signature, a 64-byte name, the
 * numeric header, the bounds, the hash, the table, a 4-byte footer, the entry count with its
 * entries, and a 4-byte trailer. The counted constructor makes an empty layer array, and AddEntry
 * fills its slots by layer number while widening the bounds. Read and Write both dispose their
 * reader or writer when they finish, and by default that also closes the stream passed in.
 */
using System.IO;
using System.Text;
using System;
using System.Collections.Generic;
internal sealed class ModelFile {
    private uint flags;
    private uint offset;
    private uint size;
    /// <summary>
    /// The six bounds fields form one axis-aligned box; the counted constructor resets them,
    /// AddEntry widens them, and Read and Write store them as six consecutive floats.
    /// </summary>
    private float minX;
    private float minY;
    private float minZ;
    private float maxX;
    private float maxY;
    private float maxZ;
    private uint hash;
    private uint entryCount;
    private string signature = EncodedStringTable.LookupString(-2032469374);
    private string name = ColorPalette.GetTitleLabel();
    private uint version = 3u;
    private uint revision = 1u;
    private float scale = 1f;
    /// <summary>
    /// Read always rebuilds this with 64 slots, but Write emits whatever length the array has, so a
    /// table set to another length changes the record size and breaks a later Read.
    /// </summary>
    private uint[] table = new uint[64];
    private string footer = EncodedStringTable.LookupString(-2032469266);
    private ToolpathStatistics[] entries = System.Array.Empty<ToolpathStatistics>();
    private string trailer = EncodedStringTable.LookupString(-2032469279);
    /// <summary>
    /// The bounds start inverted, with minimums at float.MaxValue and maximums at float.MinValue,
    /// so the first AddEntry takes that block's extents as they are. Both size and entry count are
    /// set to count, and the array has count null slots until AddEntry fills them.
    /// </summary>
    public ModelFile(FCore.pelleria.Machine machine, FCore.pelleria.PrintProfile profile, int count) {
        SetName(ColorPalette.GetTitleLabel());
        SetSize((uint)count);
        SetMinX(float.MaxValue);
        SetMinY(float.MaxValue);
        SetMinZ(float.MaxValue);
        SetMaxX(float.MinValue);
        SetMaxY(float.MinValue);
        SetMaxZ(float.MinValue);
        SetEntryCount((uint)count);
        SetEntries(new ToolpathStatistics[count]);
    }
    /// <summary>
    /// Keeps the field initializers as defaults; Read uses this constructor and then overwrites
    /// every field from the stream.
    /// </summary>
    public ModelFile() {
    }
    public string GetSignature() {
        return signature;
    }
    public void SetSignature(string value) {
        signature = value;
    }
    public string GetName() {
        return name;
    }
    public void SetName(string value) {
        name = value;
    }
    public uint GetVersion() {
        return version;
    }
    public void SetVersion(uint value) {
        version = value;
    }
    public uint GetRevision() {
        return revision;
    }
    public void SetRevision(uint value) {
        revision = value;
    }
    public uint GetFlags() {
        return flags;
    }
    public void SetFlags(uint value) {
        flags = value;
    }
    public uint GetOffset() {
        return offset;
    }
    public void SetOffset(uint value) {
        offset = value;
    }
    public float GetScale() {
        return scale;
    }
    public void SetScale(float value) {
        scale = value;
    }
    public uint GetSize() {
        return size;
    }
    public void SetSize(uint value) {
        size = value;
    }
    public float GetMinX() {
        return minX;
    }
    public void SetMinX(float value) {
        minX = value;
    }
    public float GetMinY() {
        return minY;
    }
    public void SetMinY(float value) {
        minY = value;
    }
    public float GetMinZ() {
        return minZ;
    }
    public void SetMinZ(float value) {
        minZ = value;
    }
    public float GetMaxX() {
        return maxX;
    }
    public void SetMaxX(float value) {
        maxX = value;
    }
    public float GetMaxY() {
        return maxY;
    }
    public void SetMaxY(float value) {
        maxY = value;
    }
    public float GetMaxZ() {
        return maxZ;
    }
    public void SetMaxZ(float value) {
        maxZ = value;
    }
    public uint GetHash() {
        return hash;
    }
    public void SetHash(uint value) {
        hash = value;
    }
    public uint[] GetTable() {
        return table;
    }
    public void SetTable(uint[] value) {
        table = value;
    }
    public string GetFooter() {
        return footer;
    }
    public void SetFooter(string value) {
        footer = value;
    }
    public uint GetEntryCount() {
        return entryCount;
    }
    public void SetEntryCount(uint value) {
        entryCount = value;
    }
    public ToolpathStatistics[] GetEntries() {
        return entries;
    }
    public void SetEntries(ToolpathStatistics[] value) {
        entries = value;
    }
    public string GetTrailer() {
        return trailer;
    }
    public void SetTrailer(string value) {
        trailer = value;
    }
    /// <summary>
    /// Fields must be read in exactly the order Write emits them, so any change to one method has
    /// to be mirrored in the other. The fixed-width strings keep their zero padding as '\0'
    /// characters because nothing here trims them.
    /// </summary>
    public static ModelFile Read(Stream stream) {
        ModelFile model = new ModelFile();
        BinaryReader reader = new BinaryReader(stream);
        try {
            model.SetSignature(Encoding.ASCII.GetString(reader.ReadBytes(16)));
            model.SetName(Encoding.ASCII.GetString(reader.ReadBytes(64)));
            model.SetVersion(reader.ReadUInt32());
            model.SetRevision(reader.ReadUInt32());
            model.SetFlags(reader.ReadUInt32());
            model.SetOffset(reader.ReadUInt32());
            model.SetScale(reader.ReadSingle());
            model.SetSize(reader.ReadUInt32());
            model.SetMinX(reader.ReadSingle());
            model.SetMinY(reader.ReadSingle());
            model.SetMinZ(reader.ReadSingle());
            model.SetMaxX(reader.ReadSingle());
            model.SetMaxY(reader.ReadSingle());
            model.SetMaxZ(reader.ReadSingle());
            model.SetHash(reader.ReadUInt32());
            model.SetTable(new uint[64]);
            for (int i = 0; i < model.GetTable().Length; i++) {
                model.GetTable()[i] = reader.ReadUInt32();
            }
            model.SetFooter(Encoding.ASCII.GetString(reader.ReadBytes(4)));
            model.SetEntryCount(reader.ReadUInt32());
            // A count above int.MaxValue cannot index a list or array, so it is rejected before
            // any entry is read.
            if (model.GetEntryCount() > int.MaxValue) {
                throw new InvalidDataException();
            }
            List<ToolpathStatistics> entries = new List<ToolpathStatistics>();
            // The cast widens the comparison so the int counter is checked against the full
            // unsigned count.
            for (int i = 0; i < (long)(ulong)model.GetEntryCount(); i++) {
                entries.Add(ToolpathStatistics.Read(reader));
            }
            model.SetEntries(entries.ToArray());
            model.SetTrailer(Encoding.ASCII.GetString(reader.ReadBytes(4)));
        } finally {
            reader.Dispose();
        }
        return model;
    }
    /// <summary>
    /// The signature and name are padded with zero bytes up to 16 and 64. The padding uses
    /// character count, which matches byte count for ASCII because any character outside ASCII is
    /// encoded as a single '?'. If a string is at least as long as its slot, the loop runs zero
    /// times and every byte of the string is written.
    /// </summary>
    public static void Write(Stream stream, ModelFile model) {
        BinaryWriter writer = new BinaryWriter(stream);
        try {
            writer.Write(Encoding.ASCII.GetBytes(model.GetSignature()));
            for (int i = 0; i < 16 - model.GetSignature().Length; i++) {
                writer.Write((byte)0);
            }
            writer.Write(Encoding.ASCII.GetBytes(model.GetName()));
            for (int i = 0; i < 64 - model.GetName().Length; i++) {
                writer.Write((byte)0);
            }
            writer.Write(model.GetVersion());
            writer.Write(model.GetRevision());
            writer.Write(model.GetFlags());
            writer.Write(model.GetOffset());
            writer.Write(model.GetScale());
            writer.Write(model.GetSize());
            writer.Write(model.GetMinX());
            writer.Write(model.GetMinY());
            writer.Write(model.GetMinZ());
            writer.Write(model.GetMaxX());
            writer.Write(model.GetMaxY());
            writer.Write(model.GetMaxZ());
            writer.Write(model.GetHash());
            for (int t = 0; t < model.GetTable().Length; t++) {
                writer.Write(model.GetTable()[t]);
            }
            // Footer and trailer are written without padding, so Read lines up only when each one
            // is exactly 4 ASCII characters.
            writer.Write(Encoding.ASCII.GetBytes(model.GetFooter()));
            writer.Write(model.GetEntryCount());
            // The loop follows the stored entry count and not the array length, so the two must
            // agree before the record is written.
            for (int i = 0; i < (long)(ulong)model.GetEntryCount(); i++) {
                ToolpathStatistics.Write(model.GetEntries()[i], writer);
            }
            writer.Write(Encoding.ASCII.GetBytes(model.GetTrailer()));
        } finally {
            writer.Dispose();
        }
    }
    /// <summary>
    /// The block's LayerNo picks the slot, and a layer number past the end of the array is ignored.
    /// MinZ is pinned to 0 so the Z range always runs from zero up to the highest TopZ seen. X and
    /// Y only grow: if maxX is 40 and a new entry reaches 35, it stays 40. Replacing a layer's
    /// entry never shrinks the box.
    /// </summary>
    public void AddEntry(MeshBlock block) {
        if (GetEntries().Length <= block.LayerNo) {
            return;
        }
        GetEntries()[block.LayerNo] = new ToolpathStatistics(block);
        SetMinZ(0f);
        SetMaxZ(Math.Max(GetMaxZ(), block.TopZ));
        SetMinX(Math.Min(GetMinX(), GetEntries()[block.LayerNo].GetMinX()));
        SetMinY(Math.Min(GetMinY(), GetEntries()[block.LayerNo].GetMinY()));
        SetMaxX(Math.Max(GetMaxX(), GetEntries()[block.LayerNo].GetMaxX()));
        SetMaxY(Math.Max(GetMaxY(), GetEntries()[block.LayerNo].GetMaxY()));
    }
}
