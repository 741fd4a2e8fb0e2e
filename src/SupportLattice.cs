/*
 * Holds a lattice of support elements (nodes, beams between two nodes, plates between two beams)
 * and handles saving, copying, picking, selection, drawing and editing for it. Saving and copying
 * turn the cross-references into list positions with PrepareBeforeSave, and turn them back with
 * RestoreLinksFromIndices. Any edit calls MarkDirty, and the next OnObjectsChanged rebuilds four
 * instanced meshes in a fixed order: non-base nodes, bases, beams, plates. FindElement maps pick
 * ids back to elements by walking that same order. Moves in selection mode collect into
 * resultScale as a preview transform and also move the active elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using FCore.objects;

[FileType(FCore.io.FTypes.FAttachedLineObjectV2)]
public sealed partial class SupportLattice : AttachedObjectGroup, ISerializableSettings
{
    #region Members

    /// <summary>
    /// Layer value, written to and read from the stream as an int.
    /// </summary>
    private EdgeLayer mLayerSettings;

    private bool mIsActive;

    private bool mIsLocked;

    /// <summary>
    /// Set to true by OnObjectsChanged after it places a label pair for a selected vertical beam;
    /// it is never cleared here.
    /// </summary>
    public bool needsRefresh;

    /// <summary>
    /// Built lazily by EnsurePathRenderer and only used while the display mode is Lines.
    /// ReleasePathRenderer drops it whenever geometry is rebuilt, so it is recreated from current
    /// positions.
    /// </summary>
    private PathRenderer2 mPathRenderer;

    /// <summary>
    /// Owning lists of the lattice. All index fields written during save or copy are positions in
    /// these three lists, so their order matters between PrepareBeforeSave and
    /// RestoreLinksFromIndices.
    /// </summary>
    private List<StructuralMember> mNodes = new List<StructuralMember>();

    private List<NodeLine> mBeams = new List<NodeLine>();

    public List<BraceElement> plates = new List<BraceElement>();

    /// <summary>
    /// Elements picked by the user. Picking, gumball options and the selection drawing read these
    /// lists.
    /// </summary>
    private List<StructuralMember> mSelectedNodes = new List<StructuralMember>();

    private List<NodeLine> mSelectedBeams = new List<NodeLine>();

    private List<BraceElement> mSelectedPlates = new List<BraceElement>();

    /// <summary>
    /// Elements affected by the current selection. OnObjectsChanged draws them in translate mode,
    /// and MoveBy and Layout move them when the lattice is partly selected.
    /// </summary>
    private List<StructuralMember> mActiveNodes = new List<StructuralMember>();

    private List<NodeLine> mActiveBeams = new List<NodeLine>();

    private List<BraceElement> mActivePlates = new List<BraceElement>();

    /// <summary>
    /// Starts true so that the first OnObjectsChanged builds the render meshes.
    /// </summary>
    private bool mIsDirty = true;

    /// <summary>
    /// Accumulated preview transform. MoveBy, ScaleBy and Layout multiply into it in selection
    /// mode, and OnObjectsChanged applies it to the meshes only while the whole owner is selected.
    /// </summary>
    public Matrix42 resultScale = Matrix42.IdentityTransform;

    #endregion

    #region Constructors

    public SupportLattice(ObjectGroup parent, FAttachedObjectSettings settings, EdgeLayer layer, string name)
        : base(parent, settings, name)
    {
        // A lattice created this way starts active. The parameterless constructor leaves mIsActive
        // false until Deserialize sets it.
        SetIsActive(true);
        SetSettings(layer);
    }

    public SupportLattice() { }

    #endregion

    #region Properties & Functions

    public EdgeLayer GetSettings2() { return mLayerSettings; }
    public void SetSettings(EdgeLayer aLayer) { mLayerSettings = aLayer; }
    private bool GetIsActive() { return mIsActive; }
    private void SetIsActive(bool aIsActive) { mIsActive = aIsActive; }
    protected bool GetIsLocked() { return mIsLocked; }
    protected void SetIsLocked(bool aIsLocked) { mIsLocked = aIsLocked; }
    /// <summary>
    /// Each Set* replaces the list object itself, so a list fetched earlier through a Get* call no
    /// longer reflects the lattice after a Set*.
    /// </summary>
    public List<StructuralMember> GetNodes() { return mNodes; }
    public void SetNodes(List<StructuralMember> value) { mNodes = value; }
    public List<NodeLine> GetBeams() { return mBeams; }
    public void SetBeams(List<NodeLine> value) { mBeams = value; }
    public List<StructuralMember> GetSelectedNodes() { return mSelectedNodes; }
    public void SetSelectedNodes(List<StructuralMember> value) { mSelectedNodes = value; }
    public List<NodeLine> GetSelectedBeams() { return mSelectedBeams; }
    public void SetSelectedBeams(List<NodeLine> value) { mSelectedBeams = value; }
    public List<BraceElement> GetSelectedPlates() { return mSelectedPlates; }
    public void SetSelectedPlates(List<BraceElement> value) { mSelectedPlates = value; }
    public List<StructuralMember> GetActiveNodes() { return mActiveNodes; }
    public void SetActiveNodes(List<StructuralMember> value) { mActiveNodes = value; }
    public List<NodeLine> GetActiveBeams() { return mActiveBeams; }
    public void SetActiveBeams(List<NodeLine> value) { mActiveBeams = value; }
    public List<BraceElement> GetActivePlates() { return mActivePlates; }
    public void SetActivePlates(List<BraceElement> value) { mActivePlates = value; }

    /// <summary>
    /// Hides the base member. Serialize passes this count of 6 to ApplyDepth, and it matches the
    /// six values written after it.
    /// </summary>
    public new short PropertyCount { get { return 6; } }

    public void Serialize(SettingsWriter writer)
    {
        // The base state is skipped while a symmetry check runs, so only this class's six values
        // are compared.
        if (!SerializationHelper.CheckingSymmetry)
            base.Serialize(writer);
        SerializationHelper.ApplyDepth(writer, PropertyCount);
        // Fills each element's index lists from its references before the element lists are
        // written. CleanUpAfterSave clears them again, so the index lists exist only during the
        // write.
        PrepareBeforeSave();

        // The order here (layer, active, locked, nodes, beams, plates) must match the reads in
        // Deserialize exactly.
        writer.Write((int)GetSettings2());
        writer.Write(GetIsActive());
        writer.Write(GetIsLocked());
        writer.Write<StructuralMember>(GetNodes());
        writer.Write<NodeLine>(GetBeams());
        writer.Write<BraceElement>(plates);

        CleanUpAfterSave();
    }

    /// <summary>
    /// Reads the six values in the order Serialize writes them, then turns the saved index lists
    /// back into references.
    /// </summary>
    public void Deserialize(IValueReader reader)
    {
        if (!SerializationHelper.CheckingSymmetry)
            base.Deserialize(reader);
        SerializationHelper.LoadDepth(reader);

        SetSettings((EdgeLayer)reader.ReadInt());
        SetIsActive(reader.ReadFlag());
        SetIsLocked(reader.ReadFlag());
        // A missing list becomes an empty one, so the rebuild below and later loops never meet a
        // null collection.
        SetNodes(reader.ReadComponents<StructuralMember>() ?? new List<StructuralMember>());
        SetBeams(reader.ReadComponents<NodeLine>() ?? new List<NodeLine>());
        plates = reader.ReadComponents<BraceElement>() ?? new List<BraceElement>();

        // References are rebuilt only after all three lists are read, because a node's indices
        // point into beams and a beam's indices point into plates.
        RestoreLinksFromIndices();
    }

    /// <summary>
    /// Replaces references with positions. Example: a node connected to beams sitting at positions
    /// 3 and 7 in the beam list gets profile indices [3, 7]. A beam gets its start and end node
    /// positions followed by its plate positions, and a plate gets its start and end beam
    /// positions. IndexOf returns -1 for any reference that is not in the lattice's lists.
    /// </summary>
    private void PrepareBeforeSave()
    {
        foreach (StructuralMember aNode in GetNodes())
        {
            // A fresh list every time, so indices from an earlier save are never appended to.
            aNode.SetProfileIndices(new List<int>());
            foreach (NodeLine aBeam in aNode.Connections)
            {
                aNode.GetProfileIndices().Add(GetBeams().IndexOf(aBeam));
            }
        }
        foreach (NodeLine aBeam in GetBeams())
        {
            aBeam.SetGroupIds(new List<int>());
            aBeam.GetGroupIds().Add(GetNodes().IndexOf(aBeam.StartNode));
            aBeam.GetGroupIds().Add(GetNodes().IndexOf(aBeam.EndNode));
            aBeam.SetLinkIds(new List<int>());
            foreach (BraceElement aPlate in aBeam.Branches)
            {
                aBeam.GetLinkIds().Add(plates.IndexOf(aPlate));
            }
        }
        foreach (BraceElement aPlate in plates)
        {
            aPlate.SetIndices(new List<int>());
            aPlate.GetIndices().Add(GetBeams().IndexOf(aPlate.StartBeam));
            aPlate.GetIndices().Add(GetBeams().IndexOf(aPlate.EndBeam));
        }
    }

    /// <summary>
    /// Drops the index lists so they do not outlive the save or copy that needed them.
    /// </summary>
    private void CleanUpAfterSave()
    {
        foreach (StructuralMember node in GetNodes())
        {
            node.SetProfileIndices(null);
        }
        foreach (NodeLine beam in GetBeams())
        {
            beam.SetGroupIds(null);
            beam.SetLinkIds(null);
        }
        foreach (BraceElement plate in plates)
        {
            plate.SetIndices(null);
        }
    }

    /// <summary>
    /// Inverse of PrepareBeforeSave. It requires every element to carry the index lists that method
    /// writes, and it indexes straight into the current lists, so the lists must be in the order
    /// the indices were taken from.
    /// </summary>
    private void RestoreLinksFromIndices()
    {
        foreach (StructuralMember aNode in GetNodes())
        {
            // Connections are replaced rather than added to, and index -1 (a beam that was not in
            // the list when saved) is skipped.
            aNode.Connections = new List<NodeLine>();
            foreach (int aIndex in aNode.GetProfileIndices())
            {
                if (aIndex != -1)
                {
                    aNode.Connections.Add(GetBeams()[aIndex]);
                }
            }
            aNode.SetProfileIndices(null);
        }
        foreach (NodeLine aBeam in GetBeams())
        {
            // Group ids hold exactly two entries, start node then end node, as written by
            // PrepareBeforeSave.
            aBeam.StartNode = GetNodes()[aBeam.GetGroupIds()[0]];
            aBeam.EndNode = GetNodes()[aBeam.GetGroupIds()[1]];
            foreach (int aIndex in aBeam.GetLinkIds())
            {
                aBeam.Branches.Add(plates[aIndex]);
            }
            aBeam.SetGroupIds(null);
            aBeam.SetLinkIds(null);
        }
        foreach (BraceElement aPlate in plates)
        {
            // Entry 0 is the start beam and entry 1 the end beam.
            aPlate.StartBeam = GetBeams()[aPlate.GetIndices()[0]];
            aPlate.EndBeam = GetBeams()[aPlate.GetIndices()[1]];
            aPlate.SetIndices(null);
        }
    }

    public SupportLattice Clone3()
    {
        return (SupportLattice)CopyState();
    }

    /// <summary>
    /// The copy gets its own element objects linked only to each other. Selection and active lists
    /// start empty, the copy is unselected, and it has no path renderer.
    /// </summary>
    protected override ObjectCopy CopyState()
    {
        SupportLattice final = (SupportLattice)base.CopyState();
        final.SetIsActive(GetIsActive());
        final.SetIsLocked(GetIsLocked());
        final.SetActiveBeams(new List<NodeLine>());
        final.SetActiveNodes(new List<StructuralMember>());
        final.SetActivePlates(new List<BraceElement>());
        final.SetSelectedNodes(new List<StructuralMember>());
        final.SetSelectedBeams(new List<NodeLine>());
        final.SetSelectedPlates(new List<BraceElement>());
        final.SetSelected(false);
        final.SetPartlySelected(false);
        final.mPathRenderer = null;

        // Indices are prepared on the originals before they are duplicated, so the duplicates can
        // be relinked by position among themselves instead of pointing back at the originals'
        // elements.
        PrepareBeforeSave();
        final.SetNodes(GetNodes().Select(aNode => aNode.Duplicate()).ToList());
        final.SetBeams(GetBeams().Select(aBeam => aBeam.Clone()).ToList());
        final.plates = plates.Select(aPlate => aPlate.Duplicate()).ToList();
        final.RestoreLinksFromIndices();
        // Both sides are cleaned: the originals had indices added just above, and the copies keep
        // whatever their duplicates carried.
        CleanUpAfterSave();
        final.CleanUpAfterSave();
        // Forces the copy to build its own meshes on its first draw.
        final.MarkDirty();
        return final;
    }

    /// <summary>
    /// Copies the active nodes and beams, links the copies to each other, transforms them and
    /// appends them to newNodes and newBeams. The lattice's own lists are not changed.
    /// </summary>
    public void SplitLattice(ref Matrix42 transform, bool snapToSurface, List<StructuralMember> newNodes, List<NodeLine> newBeams, List<BraceElement> newPlates)
    {
        List<NodeLine> clonedBeams = GetActiveBeams().Select(aBeam => aBeam.Clone()).ToList();
        List<StructuralMember> clonedNodes = GetActiveNodes().Select(aNode => aNode.Duplicate()).ToList();

        // Clone copies of beams start without connections here. Each copied node is linked to the
        // copy of every connected beam that is also active, and connections to inactive beams are
        // skipped.
        for (int i = 0; i < GetActiveNodes().Count; i++)
        {
            foreach (NodeLine aBeam in GetActiveNodes()[i].Connections)
            {
                int aIndex = GetActiveBeams().IndexOf(aBeam);
                if (aIndex <= -1)
                {
                    continue;
                }
                ListUtil.AddOnce(clonedNodes[i].Connections, clonedBeams[aIndex]);
            }
        }

        for (int i = 0; i < GetActiveBeams().Count; i++)
        {
            // A copied beam with no start node gets either the copy of its active start node or,
            // if that node is not active, a fresh duplicate from the full node list. The fresh
            // duplicate joins the copied nodes so the transform below reaches it too.
            if (clonedBeams[i].StartNode == null)
            {
                int aIndex = GetActiveNodes().IndexOf(GetActiveBeams()[i].StartNode);
                if (aIndex > -1)
                {
                    clonedBeams[i].StartNode = clonedNodes[aIndex];
                }
                else
                {
                    aIndex = GetNodes().IndexOf(GetActiveBeams()[i].StartNode);
                    clonedBeams[i].StartNode = GetNodes()[aIndex].Duplicate();
                    ListUtil.AddOnce(clonedNodes, clonedBeams[i].StartNode);
                    ListUtil.AddOnce(clonedBeams[i].StartNode.Connections, clonedBeams[i]);
                }
            }
            if (clonedBeams[i].EndNode == null)
            {
                int aIndex = GetActiveNodes().IndexOf(GetActiveBeams()[i].EndNode);
                if (aIndex > -1)
                {
                    clonedBeams[i].EndNode = clonedNodes[aIndex];
                }
                else
                {
                    aIndex = GetNodes().IndexOf(GetActiveBeams()[i].EndNode);
                    clonedBeams[i].EndNode = GetNodes()[aIndex].Duplicate();
                    ListUtil.AddOnce(clonedNodes, clonedBeams[i].EndNode);
                    ListUtil.AddOnce(clonedBeams[i].EndNode.Connections, clonedBeams[i]);
                }
            }
        }

        // Every copied node, including end nodes pulled in above, gets the same transform.
        for (int i = 0; i < clonedNodes.Count; i++)
        {
            clonedNodes[i].ApplyTransform(ref transform);
        }

        if (snapToSurface)
        {
            // Only tip nodes are snapped, moved to the closest point on the owner's first mesh.
            // Offsets of 0.0001 or less are ignored.
            foreach (StructuralMember aNode in clonedNodes.Where(aNode => aNode.Orientation == AxisMode.Tip))
            {
                Vector33 aOffset = GetOwner().GetAllMeshes().First().FindClosestPoint(aNode.Position) - aNode.Position;
                if (aOffset.Length() > 0.0001f)
                {
                    aNode.Translate(ref aOffset);
                }
            }
        }

        newNodes.AddRange(clonedNodes);
        newBeams.AddRange(clonedBeams);
    }

    #endregion

    #region Generator

    /// <summary>
    /// Returns the mean of element centres: node positions, beam midpoints and plate start/end
    /// midpoints. Only the selection is used when anything is selected, otherwise the whole
    /// lattice. Example: one node at (0,0,0) and one beam from (0,0,0) to (0,0,4) give (0+2)/2 =
    /// (0,0,1) on Z.
    /// </summary>
    public override Vector33 ComputeStatistics()
    {
        Vector33 aSum = Vector33.Zero;
        int aCount = 0;
        if (GetSelectedNodes().Count > 0 || GetSelectedBeams().Count > 0 || GetSelectedPlates().Count > 0)
        {
            GetSelectedNodes().ForEach(aNode => aSum += aNode.Position);
            GetSelectedBeams().ForEach(aBeam => aSum += 0.5f * (aBeam.StartNode.Position + aBeam.EndNode.Position));
            GetSelectedPlates().ForEach(aPlate => aSum += 0.5f * (aPlate.ComputeStartPoint() + aPlate.ComputeEndPoint()));
            aCount = GetSelectedNodes().Count + GetSelectedBeams().Count + GetSelectedPlates().Count;
        }
        else
        {
            GetNodes().ForEach(aNode => aSum += aNode.Position);
            GetBeams().ForEach(aBeam => aSum += 0.5f * (aBeam.StartNode.Position + aBeam.EndNode.Position));
            plates.ForEach(aPlate => aSum += 0.5f * (aPlate.ComputeStartPoint() + aPlate.ComputeEndPoint()));
            aCount = GetNodes().Count + GetBeams().Count + plates.Count;
        }
        // With no elements at all aCount is zero, so the factor is infinity and every component is
        // infinity times zero, which is NaN.
        return 1f / aCount * aSum;
    }

    public void UpdateViewState(ref GumballOptions options)
    {
        // A fully selected lattice turns every gumball option off. A partial selection lets each
        // selected element clear its own flags first.
        if (GetSelected() && !IsPartlySelected())
        {
            options.SetAll(false);
            return;
        }
        foreach (StructuralMember aNode in GetSelectedNodes())
        {
            aNode.ClearRenderFlags(ref options);
        }
        foreach (NodeLine aBeam in GetSelectedBeams())
        {
            aBeam.ClearFlags(ref options);
        }
        foreach (BraceElement aPlate in GetSelectedPlates())
        {
            aPlate.ResetFlags(ref options);
        }
        // FourthFlag survives only for exactly one selected node with no selected beams.
        if (options.FourthFlag)
        {
            if (GetSelectedNodes().Count != 1 || GetSelectedBeams().Count > 0)
            {
                options.FourthFlag = false;
            }
        }
        // ThirdFlag is turned off once more than one node or beam is selected in total.
        if (options.ThirdFlag && GetSelectedNodes().Count + GetSelectedBeams().Count > 1)
        {
            options.ThirdFlag = false;
        }
    }

    /// <summary>
    /// Matches ids on any of the lattice's meshes, but on individual elements only when they are
    /// selected.
    /// </summary>
    public override bool HasObjectWithId(uint id)
    {
        foreach (MeshModel aMesh in GetAllMeshes())
        {
            if (aMesh.HasPick(id))
            {
                return true;
            }
        }
        foreach (StructuralMember aNode in GetSelectedNodes())
        {
            if (aNode.HasPick(id))
            {
                return true;
            }
        }
        foreach (NodeLine aBeam in GetSelectedBeams())
        {
            if (aBeam.HasPick(id))
            {
                return true;
            }
        }
        foreach (BraceElement aPlate in GetSelectedPlates())
        {
            if (aPlate.HasPick(id))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the position of the first mesh claiming the pick id, or -1. FindElement relies on
    /// this position being the mesh kind set up in RebuildRenderGeometry.
    /// </summary>
    private int FindGroupIndex(uint id)
    {
        int aIndex = -1;
        for (int i = 0; i < GetAllMeshes().Count; i++)
        {
            if (GetAllMeshes()[i].HasPick(id))
            {
                aIndex = i;
                break;
            }
        }
        return aIndex;
    }

    /// <summary>
    /// Each mesh hands out consecutive pick ids starting at its pick mask, one range per element in
    /// list order. Example: with a mask of 100 and two nodes using 12 ids each, the ranges are
    /// 100–111 and 112–123, so id 115 resolves to the second node.
    /// </summary>
    private ElementBase FindElement(uint id)
    {
        int aGroup = FindGroupIndex(id);
        if (aGroup == -1)
        {
            return null;
        }
        uint aStart = GetAllMeshes()[aGroup].GetPickMask();
        // Groups 0 and 1 must filter nodes the same way RebuildRenderGeometry does (non-base and
        // base), or the ranges shift onto the wrong node.
        if (aGroup == 0)
        {
            foreach (StructuralMember aNode in GetNodes().Where(aNode => aNode.Orientation != AxisMode.Base))
            {
                uint aCount = (uint)aNode.GetIndexCount();
                if (id >= aStart && id < aStart + aCount)
                {
                    return aNode;
                }
                aStart += aCount;
            }
        }
        else if (aGroup == 1)
        {
            foreach (StructuralMember aNode in GetNodes().Where(aNode => aNode.Orientation == AxisMode.Base))
            {
                uint aCount = (uint)aNode.GetIndexCount();
                if (id >= aStart && id < aStart + aCount)
                {
                    return aNode;
                }
                aStart += aCount;
            }
        }
        else if (aGroup == 2)
        {
            foreach (NodeLine aBeam in GetBeams())
            {
                uint aCount = (uint)aBeam.GetHandleSize();
                if (id >= aStart && id < aStart + aCount)
                {
                    return aBeam;
                }
                aStart += aCount;
            }
        }
        else if (aGroup == 3)
        {
            foreach (BraceElement aPlate in plates)
            {
                uint aCount = (uint)aPlate.GetHitRadius();
                if (id >= aStart && id < aStart + aCount)
                {
                    return aPlate;
                }
                aStart += aCount;
            }
        }
        return null;
    }

    /// <summary>
    /// Looks up by stable id in the order nodes, beams, plates, and returns null when nothing
    /// matches. Plates compare InstanceId rather than Id.
    /// </summary>
    private ElementBase FindElement(Guid id)
    {
        StructuralMember aNode = GetNodes().FirstOrDefault(n => n.Id.Equals(id));
        if (aNode != null)
        {
            return aNode;
        }
        NodeLine aBeam = GetBeams().FirstOrDefault(b => b.Id.Equals(id));
        if (aBeam != null)
        {
            return aBeam;
        }
        BraceElement aPlate = plates.FirstOrDefault(p => p.InstanceId.Equals(id));
        if (aPlate != null)
        {
            return aPlate;
        }
        return null;
    }

    public override void Select(uint id)
    {
        SetSelected(true);
        // Id 0 means select the whole lattice: every mesh is selected and partial selection is
        // cleared.
        if (id == 0u)
        {
            GetAllMeshes().ForEach(aMesh => aMesh.Select());
            SetPartlySelected(false);
            return;
        }
        ElementBase aElement = FindElement(id);
        if (aElement != null)
        {
            // The element receives this lattice through SelectIn, and the lattice is then marked
            // as only partly selected and redrawn.
            aElement.SelectIn(this);
            SetPartlySelected(true);
            MarkDirty();
        }
    }

    /// <summary>
    /// Id 0 clears all selection state: element flags, both selected and active lists, and the
    /// whole-object flags. Any other id deselects only the matching selected elements.
    /// </summary>
    public override void Deselect(uint id = 0u)
    {
        if (!IsPartlySelected() && !GetSelected())
        {
            return;
        }
        if (id == 0u)
        {
            SetSelected(false);
            foreach (MeshModel aMesh in GetAllMeshes())
            {
                aMesh.Deselect();
            }
            foreach (StructuralMember aNode in GetSelectedNodes())
            {
                aNode.IsSelected = false;
            }
            foreach (NodeLine aBeam in GetSelectedBeams())
            {
                aBeam.IsAttached = false;
            }
            foreach (BraceElement aPlate in GetActivePlates())
            {
                aPlate.Selected = false;
            }
            foreach (StructuralMember aNode in GetActiveNodes())
            {
                aNode.IsHighlighted = false;
            }
            foreach (NodeLine aBeam in GetActiveBeams())
            {
                aBeam.IsInGraph = false;
            }
            foreach (BraceElement aPlate in GetActivePlates())
            {
                aPlate.IsHovered = false;
            }
            MarkDirty();
            GetSelectedNodes().Clear();
            GetSelectedBeams().Clear();
            GetSelectedPlates().Clear();
            GetActiveNodes().Clear();
            GetActiveBeams().Clear();
            GetActivePlates().Clear();
            SetPartlySelected(false);
            return;
        }
        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032455844) + id.ToString() + EncodedStringTable.LookupString(-2032455765));
        // Loops run over copies because each callback gets this lattice and can change the
        // selected lists while the loop is running.
        foreach (StructuralMember aNode in GetSelectedNodes().ToList())
        {
            if (aNode.HasPick(id))
            {
                aNode.Deselect(this);
                MarkDirty();
            }
        }
        foreach (NodeLine aBeam in GetSelectedBeams().ToList())
        {
            if (aBeam.HasPick(id))
            {
                aBeam.OnDetach(this);
                MarkDirty();
            }
        }
        foreach (BraceElement aPlate in GetSelectedPlates().ToList())
        {
            if (aPlate.HasPick(id))
            {
                aPlate.OnRemoved(this);
                MarkDirty();
            }
        }
        // When the last selected element is gone, active elements lose their meaning and the
        // lattice becomes fully unselected.
        if (GetSelectedNodes().Count == 0 && GetSelectedBeams().Count == 0 && GetSelectedPlates().Count == 0)
        {
            GetActiveNodes().Clear();
            GetActiveBeams().Clear();
            GetActivePlates().Clear();
            SetPartlySelected(false);
            SetSelected(false);
        }
    }

    /// <summary>
    /// Unlike HasObjectWithId, this ignores the meshes and checks selected elements only.
    /// </summary>
    public override bool HasSelectedId(uint id)
    {
        foreach (StructuralMember aNode in GetSelectedNodes())
        {
            if (aNode.HasPick(id))
            {
                return true;
            }
        }
        foreach (NodeLine aBeam in GetSelectedBeams())
        {
            if (aBeam.HasPick(id))
            {
                return true;
            }
        }
        foreach (BraceElement aPlate in GetSelectedPlates())
        {
            if (aPlate.HasPick(id))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the nearest point where the ray hits the picked element's own mesh, and sets hitId
    /// to that element's id, or Guid.Empty when the id resolves to nothing. Each triangle is turned
    /// into a plane, the ray's hit time on it is found, and the time is kept when it is not
    /// negative and the hit point lies inside the triangle.
    /// </summary>
    public Vector33? PickPoint(ref InverseRay ray, uint id, out Guid hitId)
    {
        hitId = Guid.Empty;
        ElementBase aElement = FindElement(id);
        if (aElement == null)
        {
            return null;
        }
        hitId = aElement.GetElementId();
        // Mesh buffers are sized from the element's own counts, and WriteMesh fills them starting
        // at offset zero.
        Vector33[] aVertices = new Vector33[aElement.GetMeshVertexCount()];
        Triangle2[] aTriangles = new Triangle2[aElement.GetMeshTriangleCount()];
        int aTriangleOffset = 0;
        int aVertexOffset = 0;
        aElement.WriteMesh(aTriangles, aVertices, ref aTriangleOffset, ref aVertexOffset);

        List<float> aHits = new List<float>();
        for (int i = 0; i < aTriangles.Length; i++)
        {
            Triangle2 aTriangle = aTriangles[i];
            Vector33 aP0 = aVertices[aTriangle.Vertices.I];
            Vector33 aP1 = aVertices[aTriangle.Vertices.J];
            Vector33 aP2 = aVertices[aTriangle.Vertices.K];
            Vector33 aEdge1 = aP1 - aP0;
            Vector33 aEdge2 = aP2 - aP0;
            Vector33 aNormal;
            Vector33.CrossOf(ref aEdge1, ref aEdge2, out aNormal);
            aNormal.MakeUnitLength();
            LightRay aPlane = new LightRay(aNormal, aP0);
            float aTime = aPlane.RayHitTime(ray);
            if (!(aTime < 0f) && CurveMath.ContainsPointInTriangle(ray.PointAt(aTime), aP0, aP1, aP2))
            {
                aHits.Add(aTime);
            }
        }
        if (aHits.Count == 0)
        {
            return null;
        }
        // Sorting descending and taking the last entry gives the smallest hit time, so the hit
        // nearest the ray origin. Example: hits at 5, 2 and 9 give 2.
        float aNearest = aHits.OrderByDescending(aHit => aHit).Last();
        return ray.PointAt(aNearest);
    }

    /// <summary>
    /// Later checks win. Wireframe always gives Lines, and a see-through display mode gives
    /// SeeThrough. A view direction with Z below -0.6 also gives SeeThrough, unless wireframe
    /// overrides it.
    /// </summary>
    public static DisplayState GetDisplayMode()
    {
        DisplayState aState = DisplayState.Normal;
        if (SceneState.unitViewDirection.Z < -0.6)
        {
            aState = DisplayState.SeeThrough;
        }
        if (SceneState.displayMode == DisplayMode2.Wireframe)
        {
            aState = DisplayState.Lines;
        }
        if (SceneState.displayMode == DisplayMode2.SeeThrough)
        {
            aState = DisplayState.SeeThrough;
        }
        return aState;
    }

    /// <summary>
    /// Rebuilds all four instanced meshes from current element data and marks the path renderer for
    /// rebuilding. Each instance packs a position in XYZ and an encoded radius with flags in W.
    /// </summary>
    public void RebuildRenderGeometry()
    {
        int aBaseCount = GetNodes().Count(aNode => aNode.Orientation == AxisMode.Base);

        // Non-base nodes are single points, so the second buffer for this mesh is null.
        Vector4[] aNodePoints = new Vector4[GetNodes().Count - aBaseCount];
        int aIndex = 0;
        foreach (StructuralMember aNode in GetNodes().Where(aNode => aNode.Orientation != AxisMode.Base))
        {
            aNodePoints[aIndex].SetXyz(aNode.Position);
            aNodePoints[aIndex].W = EncodeRadius(aNode.GetEffectiveRadius(), aNode.IsSelected, aNode.IsHighlighted, aNode.Orientation == AxisMode.Tip);
            aIndex++;
        }

        // Each base is drawn from a bottom point at 0 in the Z component to a top
        // at twice the node's value there, because a base node's position is its middle. Example:
        // base height 4 gives node value 2, so the bottom is at 0 and the top at 4.
        Vector4[] aBaseBottoms = new Vector4[aBaseCount];
        Vector4[] aBaseTops = new Vector4[aBaseCount];
        aIndex = 0;
        foreach (StructuralMember aNode in GetNodes().Where(aNode => aNode.Orientation == AxisMode.Base))
        {
            aBaseBottoms[aIndex].SetXy(aNode.Position.Xy());
            aBaseBottoms[aIndex].Z = 0f;
            aBaseBottoms[aIndex].W = EncodeRadius(aNode.BottomRadius, aNode.IsSelected, aNode.IsHighlighted, aNode.Orientation == AxisMode.Tip);
            aBaseTops[aIndex].SetXy(aNode.Position.Xy());
            aBaseTops[aIndex].Z = aNode.Position.Z * 2f;
            aBaseTops[aIndex].W = EncodeRadius(aNode.TopRadius, aNode.IsSelected, aNode.IsHighlighted, aNode.Orientation == AxisMode.Tip);
            aIndex++;
        }

        Vector4[] aBeamStarts = new Vector4[GetBeams().Count];
        Vector4[] aBeamEnds = new Vector4[GetBeams().Count];
        for (int i = 0; i < GetBeams().Count; i++)
        {
            NodeLine aBeam = GetBeams()[i];
            aBeamStarts[i].SetXyz(aBeam.StartNode.Position);
            // Both beam ends carry the tip flag when the beam is a tip beam, so the whole beam is
            // drawn as one.
            aBeamStarts[i].W = EncodeRadius(aBeam.StartSize, aBeam.IsAttached, aBeam.IsInGraph, aBeam.EndKind == BeamKind.Tip);
            aBeamEnds[i].SetXyz(aBeam.EndNode.Position);
            aBeamEnds[i].W = EncodeRadius(aBeam.EndSize, aBeam.IsAttached, aBeam.IsInGraph, aBeam.EndKind == BeamKind.Tip);
        }

        Vector4[] aPlateStarts = new Vector4[plates.Count];
        Vector4[] aPlateEnds = new Vector4[plates.Count];
        for (int i = 0; i < plates.Count; i++)
        {
            aPlateStarts[i].SetXyz(plates[i].ComputeStartPoint());
            aPlateStarts[i].W = EncodeRadius(plates[i].StartSize, plates[i].Selected, plates[i].IsHovered, false);
            aPlateEnds[i].SetXyz(plates[i].ComputeEndPoint());
            // A plate's end radius comes from Scale, and plates never carry the tip flag.
            aPlateEnds[i].W = EncodeRadius(plates[i].Scale, plates[i].Selected, plates[i].IsHovered, false);
        }

        InstancedGeometry aNodeGeometry;
        InstancedGeometry aBaseGeometry;
        InstancedGeometry aBeamGeometry;
        InstancedGeometry aPlateGeometry;
        // The meshes are created once and then reused by position. Position 0 holds nodes, 1
        // bases, 2 beams and 3 plates, which is the order FindElement assumes.
        if (GetAllMeshes().Count > 0)
        {
            aNodeGeometry = (InstancedGeometry)GetAllMeshes()[0];
            aBaseGeometry = (InstancedGeometry)GetAllMeshes()[1];
            aBeamGeometry = (InstancedGeometry)GetAllMeshes()[2];
            aPlateGeometry = (InstancedGeometry)GetAllMeshes()[3];
        }
        else
        {
            aNodeGeometry = new InstancedGeometry(SceneState.GetSettings().NodeLineColor);
            aBaseGeometry = new InstancedGeometry(SceneState.GetSettings().NodeLineColor);
            aBeamGeometry = new InstancedGeometry(SceneState.GetSettings().NodeLineColor);
            aPlateGeometry = new InstancedGeometry(SceneState.GetSettings().NodeLineColor);
            GetAllMeshes().Add(aNodeGeometry);
            GetAllMeshes().Add(aBaseGeometry);
            GetAllMeshes().Add(aBeamGeometry);
            GetAllMeshes().Add(aPlateGeometry);
        }

        ConfigFlags aBeamFlags = Drawing2.LatticeBeam;
        // If any beam is marked, every beam is marked, and both bases and beams switch to the
        // marked drawing flags.
        if (GetBeams().Any(aBeam => aBeam.Kind == ElementKind.Marked))
        {
            aBeamFlags = Drawing2.MarkedLatticeBeam;
            foreach (NodeLine aBeam in GetBeams())
            {
                aBeam.Kind = ElementKind.Marked;
            }
        }
        aNodeGeometry.SetBuffers(aNodePoints, null, Drawing2.HelperSphere);
        aBaseGeometry.SetBuffers(aBaseBottoms, aBaseTops, aBeamFlags);
        aBeamGeometry.SetBuffers(aBeamStarts, aBeamEnds, aBeamFlags);
        aPlateGeometry.SetBuffers(aPlateStarts, aPlateEnds, Drawing2.LatticePlate);
        // The tip segments depend on node positions, so the cached path renderer is dropped and
        // rebuilt on the next Lines draw.
        ReleasePathRenderer();
    }

    private void ReleasePathRenderer()
    {
        if (mPathRenderer == null)
        {
            return;
        }
        // The renderer is ended directly on the owner thread, and from any other thread it is
        // handed to RenderQueue. Either way the field is cleared.
        if (AppStartup.IsOwnerThread())
        {
            mPathRenderer.End();
        }
        else
        {
            RenderQueue.Enqueue(mPathRenderer);
        }
        mPathRenderer = null;
    }

    /// <summary>
    /// Builds one segment per tip node. Each segment starts at the tip and runs toward the other
    /// node of its first connection, scaled by three times BottomRadius. A tip with no connections keeps
    /// the first end offset along the third component.
    /// </summary>
    private void EnsurePathRenderer()
    {
        if (mPathRenderer != null)
        {
            return;
        }
        mPathRenderer = new PathRenderer2(EncodedStringTable.LookupString(-2032455760));
        // Two points per tip node, start and end of its segment, in tip order.
        Vector33[] aPoints = new Vector33[GetNodes().Count(aNode => aNode.Orientation == AxisMode.Tip) * 2];
        int aIndex = 0;
        foreach (StructuralMember aNode in GetNodes().Where(aNode => aNode.Orientation == AxisMode.Tip))
        {
            float aLength = aNode.BottomRadius * 3f;
            aPoints[aIndex * 2] = aNode.Position;
            aPoints[aIndex * 2 + 1] = aNode.Position - new Vector33(0f, 0f, -aLength);
            if (aNode.Connections.Count > 0)
            {
                Vector33 aOther = aNode.Connections.First().GetOtherNode(aNode).Position;
                aPoints[aIndex * 2 + 1] = aNode.Position + (aOther - aNode.Position).Normalized() * aLength;
            }
            aIndex++;
        }
        mPathRenderer.SetVertices(aPoints);
    }

    /// <summary>
    /// Packs a radius and three flags into one float's bit pattern. The radius becomes thousandths
    /// in the low bits, and bits 31, 30 and 29 mark selected, highlighted and tip. Example: radius
    /// 0.25 gives 250 (0xFA), and with selected set the bits are 0x800000FA. Radii of about
    /// 536870.9 or more reach bit 29 and mix with the flags.
    /// </summary>
    private float EncodeRadius(float radius, bool selected, bool highlighted, bool isTip)
    {
        uint aBits = (uint)(radius * 1000f);
        if (selected)
        {
            aBits |= 0x80000000u;
        }
        if (highlighted)
        {
            aBits |= 0x40000000u;
        }
        if (isTip)
        {
            aBits |= 0x20000000u;
        }
        // Reinterprets the bits without converting them, so the result is meant to be decoded bit
        // by bit, not read as a number.
        return Unsafe.As<uint, float>(ref aBits);
    }

    public void MarkDirty()
    {
        mIsDirty = true;
    }

    /// <summary>
    /// Per-frame draw. While paused nothing is drawn. Geometry is rebuilt at most once per dirty
    /// mark, then meshes, tip lines in Lines mode, and selection highlights are drawn.
    /// </summary>
    public override void OnObjectsChanged()
    {
        if (SceneState.GetPaused())
        {
            return;
        }
        if (mIsDirty)
        {
            RebuildRenderGeometry();
            mIsDirty = false;
        }
        Matrix42 aTransform = Matrix42.IdentityTransform;
        // The preview transform applies only in translate mode when the owner is selected as a
        // whole. Partial selections move the elements themselves instead.
        if (SceneState.objectSelection.TranslateMode)
        {
            if (!IsPartlySelected() && GetOwner().GetSelected())
            {
                aTransform = resultScale;
            }
        }
        foreach (MeshModel aMesh in GetAllMeshes())
        {
            aMesh.PendingTransform = aTransform;
            aMesh.Render(default(DrawOptions?), null);
        }
        if (GetDisplayMode() == DisplayState.Lines)
        {
            EnsurePathRenderer();
            mPathRenderer?.DrawTransformed(aTransform, DrawingHelpers.ToNormalizedRgba(SceneState.GetSettings().NodeLineColor));
        }
        if (GetSelectedNodes().Count > 0 || GetSelectedBeams().Count > 0 || GetSelectedPlates().Count > 0)
        {
            if (SceneState.objectSelection.TranslateMode)
            {
                // In translate mode, active elements are drawn with the selection colour if they
                // are selected themselves, and with the adjacent colour otherwise.
                foreach (StructuralMember aNode in GetActiveNodes())
                {
                    aNode.Draw(aNode.GetIsSelected() ? SceneState.GetSettings().SelectionColor : SceneState.GetSettings().SupportAdjacentSelectionColor);
                }
                foreach (NodeLine aBeam in GetActiveBeams())
                {
                    aBeam.Render(aBeam.GetIsAttached() ? SceneState.GetSettings().SelectionColor : SceneState.GetSettings().SupportAdjacentSelectionColor);
                }
                foreach (BraceElement aPlate in GetActivePlates())
                {
                    // A bridge plate is skipped when exactly one of its two beams is attached.
                    if (aPlate.StartBeam.GetIsAttached() == aPlate.EndBeam.GetIsAttached() || aPlate.EndStyle != ConnectionKind.Bridge)
                    {
                        aPlate.DrawWithColor(aPlate.IsSelectedItem() ? SceneState.GetSettings().SelectionColor : SceneState.GetSettings().SupportAdjacentSelectionColor);
                    }
                }
                // Each unattached beam next to a selected vertical beam gets a label pair, and
                // needsRefresh is raised.
                foreach (NodeLine aBeam in GetSelectedBeams().Where(aBeam => aBeam.EndKind == BeamKind.Vertical))
                {
                    foreach (NodeLine aAdjacent in aBeam.GetAdjacentLines())
                    {
                        if (!aAdjacent.GetIsAttached())
                        {
                            LabelLayout.PlaceLabelPair(aBeam, new List<NodeLine> { aAdjacent }, AppStartup.GetMainWindow().SceneView.supportItemsC, null, null, null, null, null, null, null);
                            needsRefresh = true;
                        }
                    }
                }
            }
            else
            {
                foreach (StructuralMember aNode in GetSelectedNodes())
                {
                    aNode.Draw(SceneState.GetSettings().SelectionColor);
                }
                foreach (NodeLine aBeam in GetSelectedBeams())
                {
                    aBeam.Render(SceneState.GetSettings().SelectionColor);
                }
                foreach (BraceElement aPlate in GetSelectedPlates())
                {
                    aPlate.DrawWithColor(SceneState.GetSettings().SelectionColor);
                }
            }
        }
    }

    /// <summary>
    /// Clears pick data on all meshes and on selected elements. It does nothing while paused, just
    /// like OnObjectsChanged.
    /// </summary>
    public override void Invalidate()
    {
        if (SceneState.GetPaused())
        {
            return;
        }
        foreach (MeshModel aMesh in GetAllMeshes())
        {
            aMesh.ClearPick();
        }
        if (GetSelectedNodes().Count > 0 || GetSelectedBeams().Count > 0 || GetSelectedPlates().Count > 0)
        {
            foreach (StructuralMember aNode in GetSelectedNodes())
            {
                aNode.ClearPick();
            }
            foreach (NodeLine aBeam in GetSelectedBeams())
            {
                aBeam.ClearPick();
            }
            foreach (BraceElement aPlate in GetSelectedPlates())
            {
                aPlate.ClearPick();
            }
        }
    }

    public override void DisposeResources()
    {
        ReleasePathRenderer();
        base.DisposeResources();
    }

    public void AddNode(StructuralMember node)
    {
        GetNodes().Add(node);
        MarkDirty();
    }

    /// <summary>
    /// Adds the beam and makes sure both end nodes list it exactly once in their Connections. The
    /// nodes must not be null.
    /// </summary>
    public void AddBeam(NodeLine beam)
    {
        GetBeams().Add(beam);
        if (!beam.StartNode.Connections.Contains(beam))
        {
            beam.StartNode.Connections.Add(beam);
        }
        if (!beam.EndNode.Connections.Contains(beam))
        {
            beam.EndNode.Connections.Add(beam);
        }
        MarkDirty();
    }

    /// <summary>
    /// Adds the plate and registers it once in the Branches of both of its beams.
    /// </summary>
    public void AddPlate(BraceElement plate)
    {
        plates.Add(plate);
        if (!plate.StartBeam.Branches.Contains(plate))
        {
            plate.StartBeam.Branches.Add(plate);
        }
        if (!plate.EndBeam.Branches.Contains(plate))
        {
            plate.EndBeam.Branches.Add(plate);
        }
        MarkDirty();
    }

    /// <summary>
    /// Only removes the node from the list. Beams that still name it as an end are left as they
    /// are.
    /// </summary>
    public void RemoveNode(StructuralMember node)
    {
        GetNodes().Remove(node);
        MarkDirty();
    }

    /// <summary>
    /// Removes the beam and unlinks it from both end nodes' Connections.
    /// </summary>
    public void RemoveBeam(NodeLine beam)
    {
        GetBeams().Remove(beam);
        if (beam.StartNode.Connections.Contains(beam))
        {
            beam.StartNode.Connections.Remove(beam);
        }
        if (beam.EndNode.Connections.Contains(beam))
        {
            beam.EndNode.Connections.Remove(beam);
        }
        MarkDirty();
    }

    public void RemovePlate(BraceElement plate)
    {
        plates.Remove(plate);
        if (plate.StartBeam.Branches.Contains(plate))
        {
            plate.StartBeam.Branches.Remove(plate);
        }
        if (plate.EndBeam.Branches.Contains(plate))
        {
            plate.EndBeam.Branches.Remove(plate);
        }
        MarkDirty();
    }

    /// <summary>
    /// Applies sizes to the selected elements of each kind, or to all of that kind when none of
    /// that kind is selected. The per-kind choice is independent, so selecting only nodes still
    /// resizes every beam and plate.
    /// </summary>
    public void ApplyLoadingValues(float tipDiameter, float tipBeamDiameter, float jointDiameter, float baseBottomDiameter, float baseTopDiameter, float baseHeight, float reserved, float plateStartSize, float plateEndSize)
    {
        foreach (StructuralMember aNode in GetSelectedNodes().Count > 0 ? GetSelectedNodes() : GetNodes())
        {
            if (aNode.Orientation == AxisMode.Base)
            {
                aNode.BottomRadius = baseBottomDiameter;
                aNode.TopRadius = baseTopDiameter;
                // A base node stores half its height in Z, matching RebuildRenderGeometry's
                // doubling. Example: baseHeight 6 sets Z to 3, drawn from 0 to 6.
                aNode.Position.Z = 0.5f * baseHeight;
            }
            else if (aNode.Orientation == AxisMode.Tip)
            {
                aNode.BottomRadius = tipDiameter;
            }
            else if (aNode.Orientation == AxisMode.Joint)
            {
                aNode.BottomRadius = jointDiameter;
            }
        }
        foreach (NodeLine aBeam in GetSelectedBeams().Count > 0 ? GetSelectedBeams() : GetBeams())
        {
            // Only tip beams change, and only at the end whose node is a tip.
            if (aBeam.EndKind == BeamKind.Tip)
            {
                if (aBeam.StartNode.Orientation == AxisMode.Tip)
                {
                    aBeam.StartSize = tipBeamDiameter;
                }
                if (aBeam.EndNode.Orientation == AxisMode.Tip)
                {
                    aBeam.EndSize = tipBeamDiameter;
                }
            }
        }
        foreach (BraceElement aPlate in GetSelectedPlates().Count > 0 ? GetSelectedPlates() : plates)
        {
            // Plate end size goes into Scale and start size into StartSize, the same fields
            // RebuildRenderGeometry encodes.
            aPlate.Scale = plateEndSize;
            aPlate.StartSize = plateStartSize;
        }
        MarkDirty();
    }

    /// <summary>
    /// Builds one undoable step that links two picked spots. A spot with an id is an existing node
    /// or beam, and one without an id is free space. Beams are split where needed. With no ids at
    /// all nothing happens.
    /// </summary>
    public void CreateConnection(Vector33 startPoint, Guid? startId, Vector33 endPoint, Guid? endId)
    {
        // Normalises the input so that a single id is always the end. The free point then becomes
        // the start, where a new tip is placed.
        if (!endId.HasValue)
        {
            endId = startId;
            startId = null;
            Vector33 aTemp = endPoint;
            endPoint = startPoint;
            startPoint = aTemp;
        }

        CompositeGroup aGroup = new CompositeGroup();
        ExportBatch aRemoveBatch = new ExportBatch(this, null, null, null, true);
        ExportBatch aAddBatch = new ExportBatch(this, null, null, null, false);

        if (!startId.HasValue)
        {
            if (endId.HasValue)
            {
                // New tip sizes follow the most common existing tip diameter and tip beam width,
                // and fall back to the profile defaults when there are none.
                List<float> aTipDiameters = new List<float>();
                List<float> aBeamDiameters = new List<float>();
                foreach (StructuralMember aNode in GetNodes().Where(aNode => aNode.Orientation == AxisMode.Tip))
                {
                    aTipDiameters.Add(aNode.BottomRadius);
                    if (aNode.Connections.Count > 0)
                    {
                        aBeamDiameters.Add(aNode.Connections[0].GetWidthAt(aNode));
                    }
                }
                float aTipDiameter = RandomUtils.MostFrequentValue(aTipDiameters, SceneState.GetSupportProfile().SupportLatticeSplitSetting.DiameterTop);
                float aBeamDiameter = RandomUtils.MostFrequentValue(aBeamDiameters, SceneState.GetSupportProfile().SupportLatticeSplitSetting.TipBeamDiameter);
                StructuralMember aTip = new StructuralMember(AxisMode.Tip, ref startPoint, aTipDiameter);
                aAddBatch.Parts.Add(aTip);

                ElementBase aTarget = FindElement(endId.Value);
                if (aTarget is StructuralMember aTargetNode)
                {
                    aAddBatch.Supports.Add(new NodeLine(BeamKind.Tip, aTip, aTargetNode, aBeamDiameter, null));
                }
                else if (aTarget is NodeLine aTargetBeam)
                {
                    // Hitting a beam splits it at the hit point. SplitAt records its additions and
                    // removals in the two batches, and the new tip beam attaches to the split
                    // node.
                    StructuralMember aSplitNode = aTargetBeam.SplitAt(ref endPoint, aAddBatch, aRemoveBatch);
                    aAddBatch.Supports.Add(new NodeLine(BeamKind.Tip, aTip, aSplitNode, aBeamDiameter, null));
                }
                else
                {
                    // An end id that is neither node nor beam leaves the step unrun, even though
                    // batches were created.
                    return;
                }
            }
        }
        else if (endId.HasValue)
        {
            ElementBase aFirst = FindElement(startId.Value);
            ElementBase aSecond = FindElement(endId.Value);

            if (aFirst is StructuralMember aFirstNode && aSecond is StructuralMember aSecondNode)
            {
                aAddBatch.Supports.Add(new NodeLine(BeamKind.Standard, aFirstNode, aSecondNode, null, null));
            }
            else if (aFirst is StructuralMember aStartNode && aSecond is NodeLine aEndBeam)
            {
                StructuralMember aSplitNode = aEndBeam.SplitAt(ref endPoint, aAddBatch, aRemoveBatch);
                aAddBatch.Supports.Add(new NodeLine(BeamKind.Standard, aStartNode, aSplitNode, null, null));
            }
            else if (aFirst is NodeLine aStartBeam && aSecond is StructuralMember aEndNode)
            {
                StructuralMember aSplitNode = aStartBeam.SplitAt(ref startPoint, aAddBatch, aRemoveBatch);
                // The end node comes first here, so the new beam runs from the node to the split
                // point on the start beam.
                aAddBatch.Supports.Add(new NodeLine(BeamKind.Standard, aEndNode, aSplitNode, null, null));
            }
            else if (aFirst is NodeLine aFirstBeam && aSecond is NodeLine aSecondBeam)
            {
                // Two vertical beams get a bridge brace instead of a split, placed by where each
                // pick point's Z falls along its beam.
                if (aFirstBeam.EndKind == BeamKind.Vertical && aSecondBeam.EndKind == BeamKind.Vertical)
                {
                    List<float> aStartSizes = new List<float>();
                    List<float> aScales = new List<float>();
                    foreach (BraceElement aPlate in plates)
                    {
                        aStartSizes.Add(aPlate.StartSize);
                        aScales.Add(aPlate.Scale);
                    }
                    float aDefaultScale;
                    float aDefaultStartSize;
                    BraceElement.ComputeBeamSizes(aFirstBeam, out aDefaultScale, out aDefaultStartSize);
                    float aScale = RandomUtils.MostFrequentValue(aScales, aDefaultScale);
                    float aStartSize = RandomUtils.MostFrequentValue(aStartSizes, aDefaultStartSize);
                    BraceElement aBrace = new BraceElement(aFirstBeam, aFirstBeam.GetPositionRatio(startPoint.Z), aSecondBeam, aSecondBeam.GetPositionRatio(endPoint.Z), aStartSize, aScale, ConnectionKind.Bridge);
                    aAddBatch.Bases.Add(aBrace);
                }
                else
                {
                    StructuralMember aFirstSplit = aFirstBeam.SplitAt(ref startPoint, aAddBatch, aRemoveBatch);
                    StructuralMember aSecondSplit = aSecondBeam.SplitAt(ref endPoint, aAddBatch, aRemoveBatch);
                    aAddBatch.Supports.Add(new NodeLine(BeamKind.Standard, aFirstSplit, aSecondSplit, null, null));
                }
            }
        }

        // The removal batch is added before the addition batch in the group, and the group is run
        // only if something was recorded.
        if (aRemoveBatch.HasContent())
        {
            aGroup.AddChild(aRemoveBatch);
        }
        if (aAddBatch.HasContent())
        {
            aGroup.AddChild(aAddBatch);
        }
        if (aGroup.HasChildren())
        {
            SceneState.undoHistory.RunStep(aGroup, false);
        }
    }

    public override void MoveBy(float x, float y, float z)
    {
        MoveBy(new Vector33(x, y, z));
    }

    /// <summary>
    /// In selection mode, the offset accumulates into resultScale for the preview. When IsPartlySelected() is
    /// true it also moves the active nodes, but tips move only when IsDraggingModel is set. With no active
    /// nodes but some active plates, the offset's Z component changes plate length
    /// instead. Outside selection mode every node moves.
    /// </summary>
    public override void MoveBy(Vector33 offset)
    {
        // BatchUpdateActive takes this branch too, so batch moves act like selection-mode moves.
        if (SceneState.objectSelection.TranslateMode || SceneState.BatchUpdateActive)
        {
            resultScale *= Matrix42.CreateTranslation(offset);
            if (IsPartlySelected())
            {
                foreach (StructuralMember aNode in GetActiveNodes())
                {
                    if (SceneState.objectSelection.IsDraggingModel || aNode.Orientation != AxisMode.Tip)
                    {
                        aNode.Translate(ref offset);
                    }
                }
                // Plates change length only when no active node moved, so a node drag never also
                // stretches plates.
                if (GetActiveNodes().Count == 0 && GetActivePlates().Count > 0)
                {
                    foreach (BraceElement aPlate in GetActivePlates())
                    {
                        aPlate.ApplyLength(offset.Z);
                    }
                }
            }
        }
        else
        {
            foreach (StructuralMember aNode in GetNodes())
            {
                aNode.Translate(ref offset);
            }
        }
    }

    public override void ApplyRotation(float x, float y, float z)
    {
    }

    /// <summary>
    /// Outside selection or batch mode this does nothing. Inside it only changes resultScale, so no
    /// element moves.
    /// </summary>
    public override void ScaleBy(float x, float y, float z, Vector33 center)
    {
        if (SceneState.objectSelection.TranslateMode || SceneState.BatchUpdateActive)
        {
            resultScale *= Matrix42.CreateRotation(x, y, z, center);
        }
    }

    public override void ScaleBy(Vector33 a, Vector33 b, Vector33 c)
    {
        if (SceneState.objectSelection.TranslateMode || SceneState.BatchUpdateActive)
        {
            resultScale *= Matrix42.CreateRotation(a, b, c);
        }
    }

    /// <summary>
    /// Like MoveBy: in selection mode it rotates the active nodes when IsPartlySelected() is true, otherwise it
    /// rotates every node.
    /// </summary>
    public override Vector33 Layout(float x, float y, float z, Vector33 center)
    {
        // Built from CreateScale despite the variable name. The same matrix goes into resultScale
        // and onto the nodes.
        Matrix42 aRotation = Matrix42.CreateScale(x, y, z, center);
        if (SceneState.objectSelection.TranslateMode || SceneState.BatchUpdateActive)
        {
            resultScale *= aRotation;
            if (IsPartlySelected())
            {
                foreach (StructuralMember aNode in GetActiveNodes())
                {
                    aNode.ApplyTransform(ref aRotation);
                }
            }
        }
        else
        {
            foreach (StructuralMember aNode in GetNodes())
            {
                aNode.ApplyTransform(ref aRotation);
            }
        }
        // The centre is returned unchanged.
        return center;
    }

    /// <summary>
    /// Multiplies plate start size and Scale by the factor. Nodes and beams keep their sizes.
    /// Example: factor 2 turns sizes 0.4 and 0.6 into 0.8 and 1.2.
    /// </summary>
    public void ScaleDimensions(float factor)
    {
        foreach (BraceElement aPlate in plates)
        {
            aPlate.StartSize = aPlate.StartSize * factor;
            aPlate.Scale = aPlate.Scale * factor;
        }
    }

    public override void ClearDisplayOptions()
    {
        base.ClearDisplayOptions();
    }

    /// <summary>
    /// Produces one plain mesh holding the whole lattice, separate from the four instanced meshes
    /// used for drawing.
    /// </summary>
    public override List<MeshModel> CreateRenderGroups()
    {
        Tuple<Vector33[], Triangle2[]> aData = BuildMeshData();
        MeshModel aMesh = new MeshModel(SceneState.GetSettings().NodeLineColor);
        aMesh.SetVertices(aData.Item1);
        aMesh.SetTriangles(aData.Item2);
        return new List<MeshModel> { aMesh };
    }

    /// <summary>
    /// The buffers are sized up front from each element's reported counts. Elements then write in
    /// node, beam, plate order at shared running offsets, so each element must write exactly what
    /// it reports.
    /// </summary>
    public Tuple<Vector33[], Triangle2[]> BuildMeshData()
    {
        int aTriangleCount = GetNodes().Sum(aNode => aNode.GetIndexCount())
            + GetBeams().Sum(aBeam => aBeam.GetHandleSize())
            + plates.Sum(aPlate => aPlate.GetHitRadius());
        Vector33[] aVertices = new Vector33[GetNodes().Sum(aNode => aNode.GetVertexCount())
            + GetBeams().Sum(aBeam => aBeam.GetStrokeWidth())
            + plates.Sum(aPlate => aPlate.GetSnapRadius())];
        Triangle2[] aTriangles = new Triangle2[aTriangleCount];
        int aTriangleOffset = 0;
        int aVertexOffset = 0;
        foreach (StructuralMember aNode in GetNodes())
        {
            aNode.Tessellate(aTriangles, aVertices, ref aTriangleOffset, ref aVertexOffset);
        }
        foreach (NodeLine aBeam in GetBeams())
        {
            aBeam.Draw(aTriangles, aVertices, ref aTriangleOffset, ref aVertexOffset);
        }
        foreach (BraceElement aPlate in plates)
        {
            aPlate.AppendMesh(aTriangles, aVertices, ref aTriangleOffset, ref aVertexOffset);
        }
        return new Tuple<Vector33[], Triangle2[]>(aVertices, aTriangles);
    }

    public BoundingBox2 GetBounds()
    {
        // Returns null only when there are no nodes and no beams. Plates are not part of the
        // bounds.
        if (GetNodes().Count == 0 && GetBeams().Count == 0)
        {
            return null;
        }
        // The extremes start inverted, so the first element always replaces them.
        Vector33 aMin = new Vector33(float.MaxValue);
        Vector33 aMax = new Vector33(float.MinValue);
        for (int i = 0; i < GetNodes().Count; i++)
        {
            GetNodes()[i].ClampMin(ref aMin);
            GetNodes()[i].ClampMax(ref aMax);
        }
        for (int i = 0; i < GetBeams().Count; i++)
        {
            GetBeams()[i].ClampToStart(ref aMin);
            GetBeams()[i].ClampToEnd(ref aMax);
        }
        return new BoundingBox2(aMin, aMax);
    }

    /// <summary>
    /// The total is the sum of the volumes or weights reported by every node, beam and plate.
    /// </summary>
    public override float GetTotalWeight()
    {
        return GetNodes().Sum(aNode => aNode.GetVolume())
            + GetBeams().Sum(aBeam => aBeam.ComputeVolume())
            + plates.Sum(aPlate => aPlate.GetWeight());
    }

    /// <summary>
    /// Appends to the current lists instead of replacing them. Only segments that report selected
    /// and joints that report enabled are added.
    /// </summary>
    public void LoadFromModel(AttachedLineObject source)
    {
        List<StructuralMember> aLoadedNodes = new List<StructuralMember>();
        List<NodeLine> aLoadedBeams = new List<NodeLine>();

        foreach (SupportNode aSupportNode in source.GetSegments())
        {
            Vector33 aPosition = aSupportNode.GetPosition();
            // Every segment starts as a joint sized by its height. Bases then take their radii
            // from the cylinder's two segment lengths times 2, and their position from the
            // midpoint of its start and mid points.
            StructuralMember aNode = new StructuralMember(AxisMode.Joint, ref aPosition, aSupportNode.GetHeight());
            if (aSupportNode.GetKind() == EndKind.Base)
            {
                aNode.Orientation = AxisMode.Base;
                aNode.Kind = ElementKind.Base;
                if (aSupportNode.GetView() is CylinderPrimitive2 aCylinder)
                {
                    aNode.BottomRadius = 2f * aCylinder.FirstSegmentLength();
                    aNode.TopRadius = 2f * aCylinder.SecondSegmentLength();
                    aNode.Position = 0.5f * (aCylinder.StartPoint() + aCylinder.MidPoint());
                }
            }
            else if (aSupportNode.GetKind() == EndKind.ModelTip || aSupportNode.GetKind() == EndKind.Tip)
            {
                aNode.Orientation = AxisMode.Tip;
            }
            aLoadedNodes.Add(aNode);
        }

        foreach (NodeLine2 aJoint in source.GetJoints())
        {
            // Only joints with exactly two indices become beams. The indices are positions in the
            // segment list, and so in aLoadedNodes.
            if (aJoint.GetIndices().Count == 2)
            {
                StructuralMember aStart = aLoadedNodes[aJoint.GetIndices()[0]];
                StructuralMember aEnd = aLoadedNodes[aJoint.GetIndices()[1]];
                NodeLine aBeam = new NodeLine(BeamKind.Standard, aStart, aEnd, null, null);
                if (aJoint.GetGraphic() is CylinderPrimitive2 aCylinder)
                {
                    aBeam.StartSize = 2f * aCylinder.FirstSegmentLength();
                    aBeam.EndSize = 2f * aCylinder.SecondSegmentLength();
                }
                // Kind precedence: vertical when the ends are less than 0.01 apart in Xy, then
                // tip overrides that, then tip-to-tip joints override both.
                if ((aStart.Position.Xy() - aEnd.Position.Xy()).Length() < 0.01)
                {
                    aBeam.EndKind = BeamKind.Vertical;
                }
                if (aStart.Orientation == AxisMode.Tip || aEnd.Orientation == AxisMode.Tip)
                {
                    aBeam.EndKind = BeamKind.Tip;
                }
                if (aStart.Orientation == AxisMode.Tip && aEnd.Orientation == AxisMode.Tip && aJoint.GetDocument() == LinkKind.TipToTip)
                {
                    aBeam.EndKind = BeamKind.TipBridge;
                }
                aLoadedBeams.Add(aBeam);
            }
        }

        for (int i = 0; i < aLoadedNodes.Count; i++)
        {
            // Linked indices are used as positions in aLoadedBeams.
            foreach (int aBeamIndex in source.GetSegments()[i].GetLinkedIndices())
            {
                aLoadedNodes[i].Connections.Add(aLoadedBeams[aBeamIndex]);
            }
            if (source.GetSegments()[i].IsSelected())
            {
                GetNodes().Add(aLoadedNodes[i]);
            }
        }
        for (int i = 0; i < aLoadedBeams.Count; i++)
        {
            if (source.GetJoints()[i].GetIsEnabled())
            {
                GetBeams().Add(aLoadedBeams[i]);
            }
        }
    }

    /// <summary>
    /// Logs the label and id, then the total, selected and active counts for nodes, beams and
    /// plates, then a closing line.
    /// </summary>
    public void LogCounts()
    {
        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032455801) + Label + EncodedStringTable.LookupString(-2032513257) + Id.ToString() + EncodedStringTable.LookupString(-2032455682));
        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032455693) + GetNodes().Count.ToString()
            + EncodedStringTable.LookupString(-2032455743) + GetSelectedNodes().Count.ToString()
            + EncodedStringTable.LookupString(-2032455725) + GetActiveNodes().Count.ToString());
        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032456131) + GetBeams().Count.ToString()
            + EncodedStringTable.LookupString(-2032455743) + GetSelectedBeams().Count.ToString()
            + EncodedStringTable.LookupString(-2032455725) + GetActiveBeams().Count.ToString());
        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032456141) + plates.Count.ToString()
            + EncodedStringTable.LookupString(-2032455743) + GetSelectedPlates().Count.ToString()
            + EncodedStringTable.LookupString(-2032455725) + GetActivePlates().Count.ToString());
        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032456191));
    }

    #endregion
}
