using System;
using System.Collections.Generic;
using FCore.objects;

/// <summary>
/// A crease found on an ObjectGroup's mesh (the ObjectGroup twin of CreaseLine, which belongs to
/// RenderContext models): its edge chains, how they were found, their total length and the spacing
/// (crease density) of the support points placed along them.
/// </summary>
internal sealed class CreaseChainItem : ModelItem
{
    private EdgeChainSet chains;
    private PathMode mode;
    private float length;
    private float thickness;

    public CreaseChainItem(string label, EdgeChainSet chains, PathMode mode, float length, float density, ObjectGroup model)
        : base(label, SceneState.GetSettings().SupportedCreaseColor, model)
    {
        this.chains = chains;
        this.mode = mode;
        this.length = length;
        thickness = density;
    }

    public float GetLength() => length;

    /// <summary>The spacing of the points along the chains (the crease density).</summary>
    public float GetThickness() => thickness;

    public void SetThickness(float value) => thickness = value;

    public override ModelItem CloneWithModel(ObjectGroup model)
    {
        CreaseChainItem copy = (CreaseChainItem)base.CloneWithModel(model);
        copy.chains = chains.WithStore(model);
        return copy;
    }

    public override void SetModel(ObjectGroup model)
    {
        base.SetModel(model);
        chains.Store = model;
    }

    /// <summary>
    /// Replaces this item's nodes with a node every GetThickness() along each chain; with creases
    /// off (enabled false) the old nodes are only removed.
    /// </summary>
    public override void DrawGeometry(MeshModel mesh, List<Node> nodes, float minHeight, bool offsetEnabled, float offsetAmount, bool enabled, float minShift, Vector33[] vertices, Vector33[] normals, float[] carry, bool[] startFlags)
    {
        RemoveOwnedItems(nodes);
        if (!enabled)
            return;
        chains.GenerateSegments(mesh, mode, nodes, thickness, minHeight, GetItemId(), offsetEnabled, offsetAmount, minShift, vertices, normals, carry, startFlags);
    }
}
