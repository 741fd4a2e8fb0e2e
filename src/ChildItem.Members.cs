using System.Collections.Generic;
using SkiaSharp;

/// <summary>
/// The names other parts of the program use for members of <see cref="ChildItem"/> and its base
/// <see cref="EditableObject"/>.
/// </summary>
public partial class ChildItem
{
    /// <summary>The meshes this item draws and exports (its live child list).</summary>
    public List<Mesh> GetMeshes() => GetChildren();
    public List<Mesh> qwm() => GetChildren();
    public List<Mesh> __na64aab93d5907b41fe034df2() => GetChildren();
    public List<Mesh> GetSupportMeshes() => GetChildren();

    public FAttachedObjectSettings gwf() => GetSettings();

    /// <summary>The item's name.</summary>
    public string aseg
    {
        get => Name;
        set => Name = value;
    }

    public bool qwu() => IsMarked();
    public bool IsSelected() => IsMarked();
    public Vector3 GetOrigin() => GetOffset();
    public long GetTotalSize() => GetByteSize();
    public void DisposeResources() => DisposeUnusedChildren();

    /// <summary>Colour of the first mesh; the default colour when there is none.</summary>
    public SKColor GetColor()
    {
        List<Mesh> meshes = GetChildren();
        return meshes != null && meshes.Count > 0 ? meshes[0].GetColor() : default(SKColor);
    }

    /// <summary>The point on any of the item's meshes nearest to <paramref name="point"/> (world coordinates).</summary>
    public Vector3 FindClosestPoint(Vector3 point)
    {
        Vector3 best = point;
        float bestDistance = float.MaxValue;
        foreach (Mesh mesh in GetChildren())
        {
            Vector3 candidate = mesh.FindClosestPoint(point);
            float distance = (candidate - point).Length();
            if (distance < bestDistance)
            {
                bestDistance = distance;
                best = candidate;
            }
        }
        return best;
    }
}
