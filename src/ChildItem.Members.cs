using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

/// <summary>
/// The names other parts of the program use for members of <see cref="ChildItem"/> and its base
/// <see cref="EditableObject"/>.
/// </summary>
public partial class ChildItem
{
    /// <summary>The meshes this item draws and exports (its live child list).</summary>
    public List<Mesh> GetMeshes() => GetChildren();
    public List<Mesh> GetSupportMeshes() => GetChildren();

    /// <summary>The item's name.</summary>
    public string ItemName
    {
        get => Name;
        set => Name = value;
    }
    public bool IsSelected() => IsMarked();
    public Vector3 GetOrigin() => GetOffset();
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

    public List<Mesh> Models() => GetChildren();
    public void SetMeshes(List<Mesh> meshes) => SetChildren(meshes);

    /// <summary>Total vertex count of the item's meshes.</summary>
    public int GetVertexCount() => GetChildren().Sum(mesh => mesh.GetVertexCount());

    /// <summary>Total triangle count of the item's meshes.</summary>
    public int GetTriangleCount() => GetChildren().Sum(mesh => mesh.CountTriangles());
    public void ShiftBy(Vector3 offset) => TranslateBy(offset);
    public Vector3 ScaleAbout(float x, float y, float z, Vector3 origin) { Transform(x, y, z, origin); return origin; }

    /// <summary>
    /// Draws the item; by default each of its meshes. Items that draw their own parts override it.
    /// <see cref="EditableObject.Render"/> comes here.
    /// </summary>
    public virtual void RenderItem() => base.Render();
    public override void Render() => RenderItem();

    /// <summary>
    /// Rotates the item by the given angles about <paramref name="origin"/>; items with their own
    /// parts override it. <see cref="EditableObject.ApplyTransform(float, float, float, Vector3)"/> comes here.
    /// </summary>
    public virtual void ApplyItemTransform(float x, float y, float z, Vector3 origin) => base.ApplyTransform(x, y, z, origin);
    public override void ApplyTransform(float x, float y, float z, Vector3 origin) => ApplyItemTransform(x, y, z, origin);

    /// <summary>Aligns the item by the three vectors; <see cref="EditableObject.ApplyTransform(Vector3, Vector3, Vector3)"/> comes here.</summary>
    public virtual void ApplyItemTransform(Vector3 first, Vector3 second, Vector3 third) => base.ApplyTransform(first, second, third);
    public override void ApplyTransform(Vector3 first, Vector3 second, Vector3 third) => ApplyItemTransform(first, second, third);
}

public partial class ChildItem
{
    /// <summary>Attaches the item to a model (SetModel).</summary>
    public void SetParent(RenderContext model) => SetModel(model);

    /// <summary>Whether the item is marked selected (IsMarked).</summary>
    public bool IsActive() => IsMarked();

    /// <summary>Whether a mesh of the item holds the picked id (ContainsMask).</summary>
    public bool MatchesLayerIndex(uint id) => ContainsMask(id);

    /// <summary>Whether a mesh holding the picked id is already highlighted (IsLastMatchChecked).</summary>
    public bool IsSelectedId(uint id) => IsLastMatchChecked(id);
}
