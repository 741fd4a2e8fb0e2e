using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

/// <summary>
/// A link of a sprue or line support between support nodes: its kind, its points, its
/// diameter and flags, and the tube mesh (graphic) drawn for it. A diameter below zero takes the
/// smaller diameter of its two end nodes. Indices record its place in the owner's lists when the
/// owner is saved.
/// </summary>
public sealed partial class NodeLine2
{
    private LinkKind kind;
    private List<SupportNode> points;
    private float lineWidth;
    private ConnectionFlags flags;
    private Vector33? center;
    private MeshModel graphic;
    private List<int> indices = new List<int>();
    private int index = -1;
    private bool enabled = true;

    public NodeLine2(LinkKind kind, SupportNode from, SupportNode to, float diameter, ConnectionFlags flags = ConnectionFlags.None)
    {
        this.kind = kind;
        points = new List<SupportNode> { from, to };
        lineWidth = diameter;
        this.flags = flags;
        BuildGraphic();
    }

    /// <summary>
    /// A closed line through several nodes (e.g. a ring) around a centre.
    /// </summary>
    public NodeLine2(LinkKind kind, List<SupportNode> points, float diameter, ConnectionFlags flags, Vector33 center)
    {
        this.kind = kind;
        this.points = points;
        lineWidth = diameter;
        this.flags = flags;
        this.center = center;
        BuildGraphic();
    }

    public LinkKind GetDocument() => kind;

    public ConnectionFlags GetFlags() => flags;

    public Vector33? GetCenter() => center;

    public List<SupportNode> GetPoints() => points;

    public MeshModel GetGraphic() => graphic;

    public List<int> GetIndices() => indices;

    public void SetIndices(List<int> value) => indices = value;

    public int GetIndex() => index;

    public void SetIndex(int value) => index = value;

    public bool GetIsEnabled() => enabled;

    public void SetIsEnabled(bool value) => enabled = value;

    public float GetLineWidth() => lineWidth;

    /// <summary>
    /// Sets the diameter and rebuilds the tube.
    /// </summary>
    public void SetLineWidth(float value)
    {
        lineWidth = value;
        BuildGraphic();
    }

    /// <summary>
    /// Called when an end node moved or changed size: the tube is built again between the
    /// current node positions.
    /// </summary>
    public void OffsetEdge(SupportNode node, float height, bool keepWidth, bool record)
    {
        if (points == null || !points.Contains(node))
            return;
        BuildGraphic();
    }

    private float EffectiveWidth()
    {
        if (lineWidth >= 0f || points == null || points.Count == 0)
            return lineWidth;
        return points.Min(point => point.GetHeight());
    }

    /// <summary>
    /// One tube per pair of neighbouring points, joined into the graphic of the line.
    /// </summary>
    private void BuildGraphic()
    {
        if (points == null || points.Count < 2 || points.Any(point => point == null))
        {
            graphic = null;
            return;
        }
        float width = EffectiveWidth();
        if (width <= 0f)
            width = 1f;
        SKColor color = SceneState.GetSettings() != null ? SceneState.GetSettings().NodeLineColor : SKColors.Gray;
        graphic = new CylinderPrimitive2(color, points[0].GetPosition(), width, points[points.Count - 1].GetPosition(), width);
    }
}
