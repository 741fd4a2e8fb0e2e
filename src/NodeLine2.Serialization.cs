using System.Collections.Generic;

/// <summary>
/// A line in the saved stream of its AttachedLineObject: kind, diameter, flags, centre, its
/// points as positions in the owner's node list, its graphic's position and whether it is on.
/// The owner turns the positions back into node links after reading, and the tube is rebuilt
/// when the points are in place. Its stream id is the first node-line id (FNodeLine), which the
/// ObjectGroup-side reader has free: Connection holds it only among the model classes.
/// </summary>
[FileType(FCore.io.FTypes.FNodeLine)]
public sealed partial class NodeLine2 : ISerializableSettings
{
    /// <summary>An empty line for the reader; Deserialize fills it in.</summary>
    public NodeLine2()
    {
        points = new List<SupportNode>();
    }

    /// <summary>Must equal the number of values Serialize writes.</summary>
    public short PropertyCount => 8;

    public void Serialize(SettingsWriter writer)
    {
        SerializationHelper.ApplyDepth(writer, PropertyCount);
        writer.Write((int)kind);
        writer.Write(lineWidth);
        writer.Write((int)flags);
        writer.Write(center.HasValue);
        writer.Write(center ?? default(Vector33));
        writer.Write(indices ?? new List<int>());
        writer.Write(index);
        writer.Write(enabled);
    }

    public void Deserialize(IValueReader reader)
    {
        SerializationHelper.LoadDepth(reader);
        kind = (LinkKind)reader.ReadInt();
        lineWidth = reader.ReadFloat();
        flags = (ConnectionFlags)reader.ReadInt();
        bool hasCenter = reader.ReadFlag();
        Vector33 savedCenter = reader.ReadVertex();
        center = hasCenter ? savedCenter : (Vector33?)null;
        indices = reader.ReadInts() ?? new List<int>();
        index = reader.ReadInt();
        enabled = reader.ReadFlag();
        points = new List<SupportNode>();
        graphic = null;
    }

    /// <summary>Builds the tube again once the owner has put the points back.</summary>
    public void RebuildGraphic() => BuildGraphic();
}
