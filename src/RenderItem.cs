/// <summary>
/// Holds a source, layer, order, depth and material for an IModelItem, each read and replaced
/// through its own get and set pair, with no checks on the values.
/// </summary>
sealed class RenderItem : IModelItem {

    MouseButtonKind m_Source;
    int m_Layer;
    int m_Order;
    int m_Depth;
    Ray m_Material;
    /// <summary>
    /// The constructor passes every argument through its setter, so the setters are the only place
    /// these fields are written.
    /// </summary>
    public RenderItem(MouseButtonKind source, int layer, int order, int depth, Ray material) {
        SetSource(source);
        SetLayer(layer);
        SetOrder(order);
        SetDepth(depth);
        SetMaterial(material);
    }

    public MouseButtonKind GetSource() {
        return m_Source;
    }

    public void SetSource(MouseButtonKind source) {
        m_Source = source;
    }

    public int GetLayer() {
        return m_Layer;
    }

    public void SetLayer(int layer) {
        m_Layer = layer;
    }

    public int GetOrder() {
        return m_Order;
    }

    public void SetOrder(int order) {
        m_Order = order;
    }

    public int GetDepth() {
        return m_Depth;
    }

    public void SetDepth(int depth) {
        m_Depth = depth;
    }

    public Ray GetMaterial() {
        return m_Material;
    }

    public void SetMaterial(Ray material) {
        m_Material = material;
    }
}
