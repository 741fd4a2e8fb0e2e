using FCore.objects;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The selection-set names the face selection tools use on the selected-triangle renderer: a triangle
/// is the same face as another when both have the same owner (GetId) and the same index (GetLayer).
/// </summary>
public sealed partial class ThickLineRenderer
{
    /// <summary>True when a triangle of the object with this id is in the set.</summary>
    public bool ContainsObject(Guid ownerId)
    {
        return triangles.Any(t => t.GetId() == ownerId);
    }

    /// <summary>True when the same face (owner and index) is in the set.</summary>
    public bool Contains(Triangle6 triangle)
    {
        return triangle != null && Contains(triangle.GetLayer(), triangle.GetId());
    }

    /// <summary>True when face <paramref name="index"/> of the object with this id is in the set.</summary>
    public bool Contains(int index, Guid ownerId)
    {
        return triangles.Any(t => t.GetLayer() == index && t.GetId() == ownerId);
    }

    /// <summary>Adds the triangle unless the same face is already in the set; true when it was added.</summary>
    public bool TryAdd(Triangle6 triangle)
    {
        if (triangle == null || Contains(triangle))
        {
            return false;
        }
        Add(triangle);
        return true;
    }

    /// <summary>Adds the triangles; with skipPresent, faces already in the set are not added twice.</summary>
    public void AddItems(List<Triangle6> items, bool skipPresent)
    {
        foreach (Triangle6 triangle in items)
        {
            if (skipPresent)
            {
                TryAdd(triangle);
            }
            else
            {
                Add(triangle);
            }
        }
    }

    /// <summary>
    /// The triangle of <paramref name="source"/> (the set itself when null) whose face has this pick
    /// id: the owner's mesh that holds the id gives the face index. Null when none matches.
    /// </summary>
    public Triangle6 FindById(uint pickId, List<Triangle6> source)
    {
        ObjectGroup owner = SceneState.stlObjects.FirstOrDefault(o => o.ContainsId(pickId));
        MeshModel mesh = owner?.GetMeshes().FirstOrDefault(m => m.HasPick(pickId));
        if (mesh == null)
        {
            return null;
        }
        int index = mesh.ToLocalIndex(pickId);
        return (source ?? triangles).FirstOrDefault(t => t.GetLayer() == index && t.GetId() == owner.Id);
    }

    /// <summary>The triangles of <paramref name="source"/> (the set itself when null) with these pick ids.</summary>
    public List<Triangle6> FindByIds(List<uint> pickIds, List<Triangle6> source)
    {
        return pickIds.Select(id => FindById(id, source)).Where(t => t != null).ToList();
    }
}
