using System;
using System.Collections.Generic;
using System.Linq;

using FCore;
using FCore.fobject;


/// <summary>
///     Represents a node in a loose octree, which is a spatial partitioning data structure that allows for efficient storage and retrieval of spatial objects. Each node contains a bounding region and a list of objects that reside within that region.
/// </summary>
/// <remarks>
///     Child nodes are created when the node is split. Each node has up to eight child nodes that divide its region into octants.
/// </remarks>
sealed class OctreeNode2
{
    /// <summary>
    /// Region of this node. Distribute moves it in place and PickItems changes its Scale.
    /// </summary>
    private DebugLabel m_bounds;
    private OctreeNode2 m_parent;
    /// <summary>
    /// Eight fixed slots indexed by octant. A null slot means no child exists there, which
    /// HasChildren and the recursive walks depend on.
    /// </summary>
    private OctreeNode2[] m_children = new OctreeNode2[8];
    private List<NodeBase> m_items = new List<NodeBase>();

    private Queue<NodeBase> m_queue = new Queue<NodeBase>();
    /// <summary>
    /// Bit i is set when slot i of m_children gets a child in Subdivide. For example, children at
    /// slots 0 and 6 give 0b01000001, which is 65.
    /// </summary>
    private byte m_childMask;

    /// <summary>
    ///     Creates a new node with the specified region and list of objects.
    /// </summary>
    /// <param name="p_loose">The region of the node.</param>
    /// <param name="p_objects">The list of objects in the node.</param>
    public OctreeNode2(DebugLabel p_loose, List<NodeBase> p_objects)
    {
        m_bounds = p_loose;
        // The caller's list is kept by reference, not copied, so later changes to it show up in
        // this node.
        m_items = p_objects;
    }

    /// <summary>
    ///     Creates a new node with an empty list of objects and a region at the origin.
    /// </summary>
    public OctreeNode2()
    {
        m_items = new List<NodeBase>();
        m_bounds = new DebugLabel(Vector3.Zero2, Vector3.Zero2);
    }

    /// <summary>
    ///     Creates a new node with an empty list of objects and the specified region.
    /// </summary>
    public OctreeNode2(DebugLabel p_loose)
    {
        m_bounds = p_loose;
        m_items = new List<NodeBase>();
    }


    /// <summary>
    ///     Checks if the node has any child nodes.
    /// </summary>
    /// <returns>True if the node has children, false otherwise.</returns>
    public bool HasChildren()
    {
        for(int i = 0; i < 8; i++)
        {
            if(m_children[i] != null)
                return true;
        }
        return false;
    }


    /// <summary>
    ///     Splits the node into eight child nodes.
    /// </summary>
    /// <remarks>
    ///     The node's region is split into eight child regions by dividing its x, y and z axes. Child nodes are created for the non-empty child lists.
    /// </remarks>
    public void Subdivide()
    {
        //  Don't split if there are fewer than 2 objects.
        if(m_items.Count <= 1)
            return;
        //  Don't split if the node's region is too small on all axes.
        var l_size = m_bounds.GetMin() - m_bounds.GetMax();
        // Splitting stops only when all three extents are one unit or less; one axis larger than
        // that still lets the node split.
        if(l_size.X <= 1f && l_size.Y <= 1f && l_size.Height <= 1f)
            return;


        //  Split the node into eight child regions by dividing the x, y and z axes.
        var l_half = l_size / 2f;
        // Midpoint of the region. For example, GetMax (0,0,0) and GetMin (4,2,2) give half (2,1,1)
        // and center (2,1,1).
        var l_center = m_bounds.GetMax() + l_half;
        // The position of each region here is the octant index used for m_children and for the bit
        // in m_childMask, so the order must stay fixed.
        DebugLabel[] l_childRegions = new DebugLabel[]
        {
            new DebugLabel(m_bounds.GetMax(), l_center),

            new DebugLabel(
                new Vector3(l_center.X, m_bounds.GetMax().Y, m_bounds.GetMax().Height),
                new Vector3(m_bounds.GetMin().X, l_center.Y, l_center.Height)),

            new DebugLabel(
                new Vector3(l_center.X, m_bounds.GetMax().Y, l_center.Height),
                new Vector3(m_bounds.GetMin().X, l_center.Y, m_bounds.GetMin().Height)),

            new DebugLabel(
                new Vector3(m_bounds.GetMax().X, m_bounds.GetMax().Y, l_center.Height),
                new Vector3(l_center.X, l_center.Y, m_bounds.GetMin().Height)),

            new DebugLabel(
                new Vector3(m_bounds.GetMax().X, l_center.Y, m_bounds.GetMax().Height),
                new Vector3(l_center.X, m_bounds.GetMin().Y, l_center.Height)),

            new DebugLabel(
                new Vector3(l_center.X, l_center.Y, m_bounds.GetMax().Height),
                new Vector3(m_bounds.GetMin().X, m_bounds.GetMin().Y, l_center.Height)),

            new DebugLabel(l_center, m_bounds.GetMin()),

            new DebugLabel(
                new Vector3(m_bounds.GetMax().X, l_center.Y, l_center.Height),
                new Vector3(l_center.X, m_bounds.GetMin().Y, m_bounds.GetMin().Height))
        };

        //  Prepare one object list per child region.
        var l_dump_list = new List<NodeBase>[8];
        for(int i = 0; i < 8; i++)
            l_dump_list[i] = new List<NodeBase>();

        //  Create a list for objects that don't fit into any child region.
        var l_new_list = new List<NodeBase>();
        foreach(var l_o in m_items)
        {
            bool l_isInChild = false;

            //  Put the object into the first child region that holds both corners of its box
            //  (Pivot is the low corner, Anchor the high one; a region's GetMax is its low corner).
            for(int a = 0; a < 8; a++)
            {
                Vector3 l_low = l_childRegions[a].GetMax();
                Vector3 l_high = l_childRegions[a].GetMin();
                if(l_o.Pivot.X > l_low.X && l_o.Pivot.Y > l_low.Y && l_o.Pivot.Height > l_low.Height
                    && l_o.Anchor.X < l_high.X && l_o.Anchor.Y < l_high.Y && l_o.Anchor.Height < l_high.Height)
                {
                    l_dump_list[a].Add(l_o);
                    l_isInChild = true;
                    break;
                }
            }

            //  If the object doesn't fit into any child region, add it to the node's new &
            //  list of objects.
            if(!l_isInChild)
                l_new_list.Add(l_o);
        }

        //  Update the node's list of objects with the new list of objects.
        m_items = l_new_list;

        //  Create child nodes for each non-empty child region.
        for(int l_regionIdx = 0; l_regionIdx < 8; l_regionIdx++)
        {
            if(l_dump_list[l_regionIdx].Count != 0)
            {
                // CreateChild returns null for an empty list. The count check above keeps a null
                // from reaching Subdivide on the next line.
                m_children[l_regionIdx] = CreateChild(l_childRegions[l_regionIdx], l_dump_list[l_regionIdx]);
                m_childMask |= (byte)(1 << l_regionIdx);
                // Recursion ends through the item-count and size checks at the top of Subdivide.
                m_children[l_regionIdx].Subdivide();
            }
        }
    }


    /// <summary>
    ///     Creates a child node with the specified region and list of objects.
    /// </summary>
    /// <param name="p_region">The region of the child node.</param>
    /// <param name="p_objects">The list of objects in the child node.</param>
    /// <returns>A new child node with the specified region and list of objects.</returns>
    private OctreeNode2 CreateChild(DebugLabel p_region, List<NodeBase> p_objects)
    {
        //  If the list of objects is empty, return null.
        if(p_objects.Count == 0)
            return null;

        //  Create and return a new child node with the specified region and list of objects.
        return new OctreeNode2(p_region, p_objects)
        {
            m_parent = this
        };
    }


    /// <summary>
    ///     Moves the node, its objects and its child nodes by the specified offset.
    /// </summary>
    /// <param name="p_offset">The offset to move by.</param>
    public void Distribute(Vector3 p_offset)
    {
        //  Move the node's region by the offset.
        m_bounds.Translate(p_offset);

        //  Move each object in the node's list.
        foreach(var l_o in m_items)
            l_o.Translate(p_offset);

        //  Move each child node.
        foreach(var l_cn in m_children)
            l_cn?.Distribute(p_offset);
    }


    /// <summary>
    ///     Collects the objects of this node that the given visitor does not intersect.
    /// </summary>
    /// <param name="p_point">The visitor to test the objects with.</param>
    /// <returns>A list of the objects not intersected, or null if the node is empty.</returns>
    public List<NodeBase> FilterItems(VisitorBase p_point){
        // An empty leaf returns null rather than an empty list, so callers must handle both.
        if(m_items.Count == 0 && !HasChildren()){
            return null;
        }
    
        //  If the node has faces, query the visitor to determine collision
        var l_candidates = new List<NodeBase>();
        NodeBase l_target;
        // Only this node's own items are tested; child nodes are not visited. Both branches keep
        // exactly the items the visitor does not intersect.
        foreach(NodeBase l_f in m_items){
            l_target = l_f;
            if(p_point is Sphere){
                if(p_point.IntersectsTriangle(l_target))
                    continue;
                
                l_candidates.Add(l_target);
                continue;
            }
            
            if(!p_point.IntersectsTriangle(l_target))
                l_candidates.Add(l_target);
        }    
        
        return l_candidates;
    }

    /// <summary>
    ///     Collects the objects of this node and its child nodes that are hit by the given ray.
    /// </summary>
    /// <param name="p_point">The ray to test.</param>
    /// <returns>A list of the objects hit, each scored with its hit distance, or null if the node is empty or missed.</returns>
    public List<NodeBase> PickItems(Ray p_point){
        if(m_items.Count == 0 && !HasChildren()){
            return null;
        }

        // A hit distance of zero or less counts as a miss, and the whole subtree is skipped
        // without testing any of its items.
        if(m_bounds.RayHitDistance(p_point) <= 0.0f)
            return null;

        // Every node the ray reaches gets Scale set to 3, and this remains after the call.
        m_bounds.Scale = 3.0f;

        //  If the node has faces, query the mesh to determine collision
        var l_candidates = new List<NodeBase>();
        for(int i = 0; i < m_items.Count; i++){
            float l_distance = m_items[i].RaycastDistance(p_point);
            // Only positive distances count as hits. The distance is stored on the item itself, so
            // a later pick overwrites the score.
            if(l_distance > 0.0f){
                NodeBase l_t = m_items[i];
                l_t.SetScore(l_distance);
                l_candidates.Add(l_t);
            }
        }

        for(int i = 0; i < 8; i++){
            if(m_children[i] == null)
                continue;

            // Child results are appended after this node's own items, so the list is not ordered
            // by distance.
            var l_fromChild = m_children[i].PickItems(p_point);
            if(l_fromChild == null)
                continue;

            foreach(var l_t in l_fromChild){
                l_candidates.Add(l_t);
            }
        }

        // A node the ray reaches whose items all miss returns an empty list, not null.
        return l_candidates;
    }
}
