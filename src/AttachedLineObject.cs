/*
 * Stores a line-shaped attached object as two lists whose items point at each other. Each
 * SupportNode segment keeps the NodeLine2 joints it belongs to as children, and each joint keeps
 * its SupportNode points. AddJoint keeps both directions and the inherited graphics list in step.
 * Serialize stores each link as a list position, plus each item's position in the graphics list.
 * Deserialize rebuilds the references from those positions once both lists are read, and the fixed
 * and busy flags are saved with them.
 */
using System.Collections.Generic;
using FCore.io;
using FCore.objects;

[FileType(FTypes.FAttachedLineObject)]
public class AttachedLineObject : AttachedObjectGroup, ISerializableSettings
{
    private bool isFixed;
    private bool busy;
    private List<SupportNode> segments;
    private List<NodeLine2> joints;
    private float lineScale = 1f;

    public AttachedLineObject(ObjectGroup owner, FAttachedObjectSettings settings, string name, bool fixedLine) : base(owner, settings, name)
    {
        SetFixed(fixedLine);
        SetSegments(new List<SupportNode>());
        SetJoints(new List<NodeLine2>());
    }

    public AttachedLineObject()
    {
    }

    private bool IsFixed()
    {
        return isFixed;
    }

    private void SetFixed(bool value)
    {
        isFixed = value;
    }

    protected bool IsBusy()
    {
        return busy;
    }

    protected void SetBusy(bool value)
    {
        busy = value;
    }

    public List<SupportNode> GetSegments()
    {
        return segments;
    }

    public void SetSegments(List<SupportNode> value)
    {
        segments = value;
    }

    public List<NodeLine2> GetJoints()
    {
        return joints;
    }

    public void SetJoints(List<NodeLine2> value)
    {
        joints = value;
    }

    /// <summary>
    /// Passed to SerializationHelper.ApplyDepth; the four values Serialize writes after that call
    /// are fixed, busy, segments and joints.
    /// </summary>
    public virtual short PropertyCount
    {
        get
        {
            return 4;
        }
    }

    public virtual void Serialize(SettingsWriter writer)
    {
        if (!SerializationHelper.SkipBaseProperties)
        {
            base.Serialize(writer);
        }
        SerializationHelper.ApplyDepth(writer, PropertyCount);
        if (GetSegments() != null)
        {
            // Positions are recomputed on every save, so links changed since the last save are
            // stored as they are now; a joint missing from GetJoints() is stored as -1 by IndexOf.
            foreach (SupportNode segment in GetSegments())
            {
                // The saved index is the node view's position in the inherited graphics list, or
                // -1 if the view is not in it.
                segment.SetIndex(GetGraphics().IndexOf(segment.GetView()));
                segment.SetLinkedIndices(new List<int>());
                foreach (NodeLine2 joint in segment.GetChildren())
                {
                    segment.GetLinkedIndices().Add(GetJoints().IndexOf(joint));
                }
            }
        }
        if (GetJoints() != null)
        {
            foreach (NodeLine2 joint in GetJoints())
            {
                joint.SetIndex(GetGraphics().IndexOf(joint.GetGraphic()));
                joint.SetIndices(new List<int>());
                foreach (SupportNode point in joint.GetPoints())
                {
                    joint.GetIndices().Add(GetSegments().IndexOf(point));
                }
            }
        }
        // This order must match Deserialize: the two flags, then segments, then joints.
        writer.Write(IsFixed());
        writer.Write(IsBusy());
        writer.Write<SupportNode>(GetSegments());
        writer.Write<NodeLine2>(GetJoints());
    }

    /// <summary>
    /// Reads the values in the order Serialize writes them, then turns the saved positions back
    /// into links: each node gets its joints, each joint its nodes. A position of -1 links nothing.
    /// </summary>
    public virtual void Deserialize(IValueReader reader)
    {
        if (!SerializationHelper.SkipBaseProperties)
        {
            base.Deserialize(reader);
        }
        SerializationHelper.LoadDepth(reader);
        SetFixed(reader.ReadFlag());
        SetBusy(reader.ReadFlag());
        // A list that reads as null is replaced by an empty one, so the loops below and later
        // AddJoint calls work on non-null lists.
        SetSegments(reader.ReadComponents<SupportNode>() ?? new List<SupportNode>());
        SetJoints(reader.ReadComponents<NodeLine2>() ?? new List<NodeLine2>());
        // Links are restored only after both lists are read, because a segment's indices point
        // into the joints list and a joint's indices point into the segments list.
        foreach (SupportNode segment in GetSegments())
        {
            // Children are cleared first, so the links come only from the saved indices.
            segment.GetChildren().Clear();
            if (segment.GetLinkedIndices() == null)
            {
                continue;
            }
            foreach (int index in segment.GetLinkedIndices())
            {
                if (index >= 0 && index < GetJoints().Count)
                {
                    segment.GetChildren().Add(GetJoints()[index]);
                }
            }
        }
        foreach (NodeLine2 joint in GetJoints())
        {
            joint.GetPoints().Clear();
            if (joint.GetIndices() == null)
            {
                continue;
            }
            foreach (int index in joint.GetIndices())
            {
                if (index >= 0 && index < GetSegments().Count)
                {
                    joint.GetPoints().Add(GetSegments()[index]);
                }
            }
            // RebuildGraphic runs after the joint's points are restored, so it sees the linked
            // nodes.
            joint.RebuildGraphic();
        }
    }

    /// <summary>
    /// ClearChildren comes from the base class; segments and joints are cleared in place, so anyone
    /// holding these list references sees them empty too.
    /// </summary>
    protected void ResetLists()
    {
        ClearChildren();
        GetSegments().Clear();
        GetJoints().Clear();
    }

    /// <summary>
    /// A joint whose points list is null is ignored. The joint, each of its points and each
    /// back-link are added only if they are absent, so calling this twice with the same joint
    /// changes nothing the second time.
    /// </summary>
    public void AddJoint(NodeLine2 joint)
    {
        if (joint.GetPoints() == null)
        {
            return;
        }
        if (!GetJoints().Contains(joint))
        {
            GetJoints().Add(joint);
            // Graphics are added only together with a newly added joint or node, so a repeat call
            // does not duplicate them.
            if (joint.GetGraphic() != null)
            {
                GetGraphics().Add(joint.GetGraphic());
            }
        }
        foreach (SupportNode point in joint.GetPoints())
        {
            if (!GetSegments().Contains(point))
            {
                GetSegments().Add(point);
                if (point.GetView() != null)
                {
                    GetGraphics().Add(point.GetView());
                }
            }
            if (!point.GetChildren().Contains(joint))
            {
                point.GetChildren().Add(joint);
            }
        }
    }
}
