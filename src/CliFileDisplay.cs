/*
 * Wraps a loaded file as a displayable object group that keeps its text lines and a layer count,
 * draws its meshes, and takes its bounds from the first mesh. ResetDisplay sets the primary and
 * secondary bounds, and ComputeStatistics and ApplyMatrix rely on them afterwards.
 */
using System.Collections.Generic;
using System.Linq;

[global::FileType(global::FCore.io.FTypes.FCliFileDisplay)]
sealed class CliFileDisplay : global::FCore.objects.ObjectGroup, global::ISerializableSettings
{
    private List<string> fileLines;
    private int layerCount;

    public CliFileDisplay(string path) : base(path)
    {
        // Starts with an empty list rather than null, and callers replace it through SetFileLines.
        SetFileLines(new List<string>());
        SetShowObjectNames(global::SceneState.GetSettings().DisplayObjectNames);
        SetAlignment(global::DisplayLayer.Slices);
    }

    public List<string> GetFileLines()
    {
        return fileLines;
    }

    public void SetFileLines(List<string> value)
    {
        fileLines = value;
    }

    public int GetLayerCount()
    {
        return layerCount;
    }

    public void SetLayerCount(int value)
    {
        layerCount = value;
    }

    public short PropertyCount { get { return 0; } }
    /// <summary>
    /// Writes base state unless SerializationHelper.SkipBase is set, then a depth entry with zero
    /// own properties; Deserialize reads in the same order.
    /// </summary>
    public void Serialize(global::SettingsWriter writer) { if (!global::SerializationHelper.SkipBase) { base.Serialize(writer); } global::SerializationHelper.ApplyDepth(writer, PropertyCount); }
    public void Deserialize(global::IValueReader reader) { if (!global::SerializationHelper.SkipBase) { base.Deserialize(reader); } global::SerializationHelper.LoadDepth(reader); }

    public override global::Vector3 ComputeStatistics()
    {
        return GetPrimaryBounds().GetCenter();
    }

    public override void ResetDisplay()
    {
        // Needs at least one mesh, since First() throws on an empty sequence; the box comes from
        // that mesh's min and max and is then moved by its render transform.
        var bounds = new global::BoundingBox2(GetMeshes().First().GetBounds().GetMin(), GetMeshes().First().GetBounds().GetMax());
        GetMeshes().First().GetRenderTransform(false);
        bounds.Transform(GetMeshes().First().GetRenderTransform(false));
        SetPrimaryBounds(bounds);
        // Secondary gets its own copy, so ApplyMatrix, which transforms each box, does not move
        // one shared box twice.
        SetSecondaryBounds(bounds.Copy());
    }

    public override void ApplyMatrix(global::Matrix4 matrix)
    {
        GetPrimaryBounds().Transform(matrix);
        GetSecondaryBounds().Transform(matrix);
    }

    public override void Draw()
    {
        if (IsDisplayed)
        {
            foreach (global::MeshModel mesh in GetMeshes())
            {
                mesh.Draw(default(global::DrawOptions?), null);
            }
        }
    }
}
