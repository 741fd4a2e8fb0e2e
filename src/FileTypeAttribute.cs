using System;

/// <summary>
/// Marks a serializable class with its FTypes id. SerializationHelper maps the ids to types with it,
/// so the binary files store the id in front of each object. The same attribute is written
/// [CriticalFeature(...)] and [ObjectType(...)] (aliases in GlobalUsings.Settings.cs).
/// </summary>
internal sealed class FileTypeAttribute : Attribute
{
    public short Type;
    public short Version;


    /// <summary>
    /// Version is not set here and stays 0 unless given as a named argument.
    /// </summary>
    public FileTypeAttribute(FCore.io.FTypes type)
    {
        Type = (short)type;
    }
}
