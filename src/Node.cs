/*
 * Holds a support point that is stored untransformed, mapped through a mesh transform into world
 * positions, and drawn as a tip mesh whose color and pick range come from scene settings.
 * Serialize and Deserialize must keep the stored fields in one fixed order. Initialize and
 * CloneForStructure reset runtime links and lists so that a copy can join another object group.
 * The file also builds a convex outline of 2D points by sorting around the lowest point and
 * scanning, and it paints a small arrow-symbols icon on coordinates between 0 and 1.
 */
using FCore.pelleria;
using FCore.objects;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A support point placed on an object group, with its positions, state and drawing helpers.
/// </summary>
[FileType(FCore.io.FTypes.FSPoint)]
public sealed class Node : ISerializableSettings, IPickable
{
    /// <summary>
    /// Position of the point before transformation.
    /// </summary>
    public Vector33 InitialPosition;

    /// <summary>
    /// Reference direction of the point before transformation.
    /// </summary>
    public Vector33 ReferencePosition;
    /// <summary>
    /// Backing value for GetLabel and SetLabel, and the third value in the serialized layout.
    /// </summary>
    private string name;

    /// <summary>
    /// The kind of point.
    /// </summary>
    public EdgeKind NodeType;

    /// <summary>
    /// When true, GetStateColor returns green. ValidateBounds and SetColorCode clear it, after
    /// which ColorCode chooses the color.
    /// </summary>
    public bool IsValid;

    public Guid Id;

    public int Number;

    /// <summary>
    /// Stored and restored by serialization; no other member of this class reads it.
    /// </summary>
    public int Tag;

    /// <summary>
    /// Only consulted by GetStateColor, and only once IsValid is false.
    /// </summary>
    public ColorIndex ColorCode;

    /// <summary>
    /// Serialized last. On load it is read only when SerializationHelper.Depth is nonzero.
    /// </summary>
    public List<int> ElementIds;

    /// <summary>
    /// The object group this point belongs to.
    /// </summary>
    public ObjectGroup OwnerStructure;

    /// <summary>
    /// Transformed position.
    /// </summary>
    public Vector33 Position;

    /// <summary>
    /// Transformed reference direction.
    /// </summary>
    public Vector33 TransformedReference;

    public bool IsDirty;
    public bool IsCollapsed;
    public bool IsHighlighted;
    public bool IsLocked;
    public bool IsHidden;
    public bool IsMarked;
    public Node ParentNode;
    public Node NextNode;
    public List<SlopeSegment> AttachedLoads;
    public List<BeamJoint> AttachedSupports;
    public List<Vector33> Reactions;
    public Vector33 ResolvedPosition;
    public Vector33 LastResolvedPosition;
    public Vector33 DisplayPosition;
    public Vector33 RenderPosition;
    public Vector33 ExtraPosition;
    public NodeLine Appearance;
    /// <summary>
    /// Start of this point's pick id range. HasPick accepts ids from this value up to, but not
    /// including, this value plus GetPickId().
    /// </summary>
    private uint pickMask;
    /// <summary>
    /// Compared with RenderTarget.generation in HasPick, so a range recorded under an earlier
    /// generation stops matching.
    /// </summary>
    private uint pickFlags;
    public List<Node> ChildNodes = new List<Node>();
    public List<Node> LinkedNodes = new List<Node>();
    /// <summary>
    /// Tip draw scale. The constructor replaces this default with the first support object's Scale
    /// when the owner has one.
    /// </summary>
    public float Scale = 0.7f;

    /// <summary>
    /// Position and TransformedReference stay zero until ApplyTransform runs, and Reactions starts
    /// empty. The ownerStructure argument is dereferenced, so it must not be null.
    /// </summary>
    public Node(ObjectGroup ownerStructure, Vector33 initialPosition, Vector33 referencePosition, EdgeKind nodeType, Guid id, int number, List<int> elementIds)
    {
        this.OwnerStructure = ownerStructure;
        this.InitialPosition = initialPosition;
        this.ReferencePosition = referencePosition;
        this.Position = Vector33.Zero;
        this.TransformedReference = Vector33.Zero;
        this.NodeType = nodeType;
        this.ElementIds = elementIds;
        this.IsDirty = false;
        this.LastResolvedPosition = default(Vector33);
        this.IsValid = true;
        this.Id = id;
        this.Number = number;
        this.Reactions = new List<Vector33>();

        // Scale is taken only when SupportData exists and lists at least one object; otherwise the
        // 0.7 default stays.
        if (ownerStructure.SupportData != null)
        {
            if (ownerStructure.SupportData.GetObjects() != null && ownerStructure.SupportData.GetObjects().Count > 0)
                Scale = ownerStructure.SupportData.GetObjects()[0].Scale;
        }
    }

    /// <summary>
    /// Leaves every field at its default or initializer value, so only ChildNodes and LinkedNodes
    /// start as empty lists.
    /// </summary>
    public Node() { }

    public string GetLabel()
    {
        return name;
    }

    public void SetLabel(string name)
    {
        this.name = name;
    }

    /// <summary>
    /// Matches the ten values written by Serialize.
    /// </summary>
    public short PropertyCount => 10;

    /// <summary>
    /// Writes the point.
    /// </summary>
    /// <param name="writer"></param>
    public void Serialize(SettingsWriter writer)
    {
        // The depth header comes first. The order of the writes below must match Deserialize
        // exactly, or every later field is read out of place.
        SerializationHelper.ApplyDepth(writer, PropertyCount);

        writer.Write(InitialPosition);
        writer.Write(ReferencePosition);
        writer.Write(GetLabel());
        writer.Write((int)(NodeType));
        writer.Write(IsValid);
        writer.Write(Id);
        // A fixed zero int holds a slot in the layout; Deserialize reads it and discards it.
        writer.Write(0);
        writer.Write(Number);
        writer.Write(Tag);
        writer.Write(ElementIds);
    }

    /// <summary>
    /// Reads the point.
    /// </summary>
    /// <param name="reader"></param>
    public void Deserialize(IValueReader reader)
    {
        SerializationHelper.LoadDepth(reader);

        this.InitialPosition = reader.ReadVertex();
        this.ReferencePosition = reader.ReadVertex();
        this.SetLabel(reader.ReadString());
        this.NodeType = (EdgeKind)reader.ReadInt();
        this.IsValid = reader.ReadFlag();
        this.Id = reader.ReadGuid();
        reader.ReadInt();
        this.Number = reader.ReadInt();
        this.Tag = reader.ReadInt();
        // When the loaded depth is zero the element id list is not read, so ElementIds keeps
        // whatever value it already had.
        if (SerializationHelper.Depth == 0)
        {
            return;
        }
        this.ElementIds = reader.ReadInts();
    }

    /// <summary>
    /// Resets the runtime state of the point.
    /// </summary>
    public void Initialize(float scale, float step, SupportProfile profile)
    {
        // Clears the state flags, drops the parent and next links, nulls the attached load and
        // support lists, and gives this point fresh Reactions, ChildNodes and LinkedNodes lists.
        this.Scale = scale;
        this.IsDirty = false;
        this.IsHighlighted = false;
        this.IsCollapsed = false;
        this.ParentNode = null;
        this.NextNode = null;
        this.AttachedLoads = null;
        this.AttachedSupports = null;
        this.Reactions = new List<Vector33>();
        this.IsLocked = false;
        this.IsHidden = false;
        // With a null profile the resolved positions are left unchanged. Otherwise they come from
        // integrating TransformedReference and Position with the given step.
        if (profile != null)
        {
            this.ResolvedPosition = GeometryHelpers.Integrate(ref TransformedReference, ref Position, step, false, 0f);
            this.LastResolvedPosition = ResolvedPosition;
        }
        this.ChildNodes = new List<Node>();
        this.IsMarked = false;
        this.LinkedNodes = new List<Node>();
    }

    /// <summary>
    /// Creates a copy of the current point attached to another object group, with its runtime state reset.
    /// <param name="structure">New object group for this point.</param>
    /// </summary>
    public Node CloneForStructure(ObjectGroup structure)
    {
        // MemberwiseClone copies fields shallowly, so the copy's ElementIds still refers to this
        // point's list. Initialize then replaces the runtime lists so the copy does not share
        // them.
        Node clonedNode = (Node)this.MemberwiseClone();
        clonedNode.OwnerStructure = structure;
        // A null profile skips integration, so the clone keeps the resolved positions copied from
        // this point.
        clonedNode.Initialize(Scale, 1f, null);
        return clonedNode;
    }

    /// <summary>
    /// Sanity check for the point location.
    /// </summary>
    public void ValidateBounds(Machine machine)
    {
        // Each axis is checked against ten times the machine size on that axis; for example, SizeX
        // 200 flags any x beyond 2000 in either direction. One axis out of range is enough to flag
        // the point.
        if (Math.Abs(this.Position.x) > (10.0f * machine.SizeX) || Math.Abs(this.Position.y) > (10.0f * machine.SizeY) || Math.Abs(this.Position.z) > (10.0f * machine.SizeZ))
        {
            this.IsValid = false;
            // The logged message ends with the offending position.
            DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032621164) + this.Position.ToString());
        }
    }

    /// <summary>
    /// Setting a color code also marks the point invalid, which is what makes GetStateColor use the
    /// code.
    /// </summary>
    public void SetColorCode(ColorIndex colorCode)
    {
        this.IsValid = false;
        this.ColorCode = colorCode;
    }

    /// <summary>
    /// Only Crease and ZMinima count; SupportedCrease and every other kind return false.
    /// </summary>
    public bool IsPinnedPoint()
    {
        return NodeType == EdgeKind.Crease || NodeType == EdgeKind.ZMinima;
    }

    /// <summary>
    /// The initial position is transformed as a point and the reference as a normal. Until this
    /// runs, drawing and ValidateBounds see the zero positions set by the constructor.
    /// </summary>
    public void ApplyTransform(MeshModel mesh)
    {
        this.Position = mesh.TransformPoint(InitialPosition);
        this.TransformedReference = mesh.TransformNormal(ReferencePosition);
    }

    public void DrawPoint()
    {
        Drawing2.TipMesh.DrawMesh(Position, Scale, GetTipColor());
    }

    /// <summary>
    /// Starts from HelperTipColor and switches by kind only when SupportTipColorsByPointType is on.
    /// Kinds without a branch here keep the helper color.
    /// </summary>
    public SKColor GetTipColor()
    {
        SKColor color = SceneState.GetSettings().HelperTipColor;
        if (SceneState.GetSettings().SupportTipColorsByPointType)
        {
            if (NodeType == EdgeKind.ZMinima)
            {
                color = SceneState.GetSettings().ZMinimaColor;
            }
            else if (NodeType == EdgeKind.Crease || NodeType == EdgeKind.SupportedCrease)
            {
                color = SceneState.GetSettings().SupportedCreaseColor;
            }
            else if (NodeType == EdgeKind.Island || NodeType == EdgeKind.SupportedIsland)
            {
                color = SKColors.Red;
            }
            else if (NodeType == EdgeKind.Edge)
            {
                color = SKColors.Orange;
            }
            else if (NodeType == EdgeKind.Manual)
            {
                color = SKColors.LightBlue;
            }
        }
        return color;
    }

    public uint GetPickMask()
    {
        return pickMask;
    }

    public void SetPickMask(uint mask)
    {
        pickMask = mask;
    }

    public uint GetPickFlags()
    {
        return pickFlags;
    }

    public void SetPickFlags(uint flags)
    {
        pickFlags = flags;
    }

    /// <summary>
    /// Width of the pick range, taken as the number of pick ids the shared tip mesh uses; it is not
    /// an id of this point.
    /// </summary>
    public int GetPickId()
    {
        return Drawing2.TipMesh.GetPickIdCount();
    }

    /// <summary>
    /// Example: with a mask of 100 and four mesh ids, ids 100 to 103 are accepted, but only while
    /// pickFlags equals the current RenderTarget.generation.
    /// </summary>
    public bool HasPick(uint id)
    {
        if (id < GetPickMask())
        {
            return false;
        }
        if (id >= GetPickMask() + GetPickId())
        {
            return false;
        }
        return GetPickFlags() == RenderTarget.generation;
    }

    /// <summary>
    /// Points at the slice limit are skipped. Otherwise the IPickable SetPick runs first, then the
    /// tip is drawn in gray with the pick mask passed as its flags.
    /// </summary>
    public void ClearPick()
    {
        if (!SceneState.IsAtSliceLimit(Position))
        {
            ((IPickable)this).SetPick();
            Drawing2.TipMesh.DrawMeshWithFlags(Position, Scale, SKColors.Gray, GetPickMask());
        }
    }

    /// <summary>
    /// Valid points are green whatever their ColorCode. Invalid points map ColorCode to the
    /// SKColors entry of the same name, with Default giving gray and any unmatched code giving
    /// black.
    /// </summary>
    public SKColor GetStateColor()
    {
        if (IsValid)
        {
            return SKColors.Green;
        }
        if (ColorCode == ColorIndex.Default)
        {
            return SKColors.Gray;
        }
        if (ColorCode == ColorIndex.Red)
        {
            return SKColors.Red;
        }
        if (ColorCode == ColorIndex.Magenta)
        {
            return SKColors.Magenta;
        }
        if (ColorCode == ColorIndex.LightPink)
        {
            return SKColors.LightPink;
        }
        if (ColorCode == ColorIndex.Purple)
        {
            return SKColors.Purple;
        }
        if (ColorCode == ColorIndex.Brown)
        {
            return SKColors.Brown;
        }
        if (ColorCode == ColorIndex.LightBlue)
        {
            return SKColors.LightBlue;
        }
        if (ColorCode == ColorIndex.DarkBlue)
        {
            return SKColors.DarkBlue;
        }
        if (ColorCode == ColorIndex.DarkOliveGreen)
        {
            return SKColors.DarkOliveGreen;
        }
        if (ColorCode == ColorIndex.Yellow)
        {
            return SKColors.Yellow;
        }
        if (ColorCode == ColorIndex.YellowGreen)
        {
            return SKColors.YellowGreen;
        }
        if (ColorCode == ColorIndex.Orange)
        {
            return SKColors.Orange;
        }
        if (ColorCode == ColorIndex.Aqua)
        {
            return SKColors.Aqua;
        }
        if (ColorCode == ColorIndex.GreenYellow)
        {
            return SKColors.GreenYellow;
        }
        if (ColorCode == ColorIndex.White)
        {
            return SKColors.White;
        }
        if (ColorCode == ColorIndex.Indigo)
        {
            return SKColors.Indigo;
        }
        return SKColors.Black;
    }
}

/// <summary>
/// Convex outline of a set of 2D points.
/// </summary>
internal sealed class ConvexHull
{
    /// <summary>
    /// Computes the convex outline of the given points.
    /// </summary>
    public static List<Vector22> ComputeConvexHull(List<Vector22> triangle)
    {
        PivotComparer comparer = new PivotComparer();

        if (triangle.Count == 3)
        {
            return triangle;
        }
        // Distinct
        triangle = triangle.Distinct().ToList();

        // lowest point
        comparer.Pivot = SortAndroidGetA(triangle);

        // The pivot is taken out so that the sort orders only the other points; it is added back
        // as the first outline point.
        triangle.Remove(comparer.Pivot);

        // sort the other points around the lowest one
        triangle.Sort(new Comparison<Vector22>(comparer.ComparePolar));

        List<Vector22> outline = new List<Vector22>();

        outline.Add(comparer.Pivot);
        outline.Add(triangle[0]);
        triangle.RemoveAt(0);

        for (int i = 0; i < triangle.Count; i++)
        {
            // The i-- retries the same point against the shortened outline, so several points can
            // be dropped before it is added.
            if (GeometryHelpers2.IsRightOf(outline[outline.Count - 2], outline[outline.Count - 1], triangle[i]))
            {
                outline.RemoveAt(outline.Count - 1);
                i--;
            }
            else
            {
                outline.Add(triangle[i]);
            }
        }

        return outline;
    }

    /// <summary>
    /// Searches for the vertex with minimum Y, then maximum X values.
    /// </summary>
    private static Vector22 SortAndroidGetA(List<Vector22> triangle)
    {
        Vector22 theMin = default;
        Vector22 minA = new Vector22(float.MaxValue);
        foreach (Vector22 p in triangle)
        {
            theMin = p;
            if ((theMin.y < minA.y) || ((theMin.y == minA.y) && (theMin.x > minA.x)))
            {
                minA = theMin;
            }
        }
        return minA;
    }

    private sealed class PivotComparer
    {
        public Vector22 Pivot;

        /// <summary>
        /// Puts first before second when IsLeftOf holds for the pivot, first and second. It never
        /// returns 0, so no two points compare as equal.
        /// </summary>
        internal int ComparePolar(Vector22 first, Vector22 second)
        {
            if (GeometryHelpers2.IsLeftOf(Pivot, first, second))
            {
                return -1;
            }
            return 1;
        }
    }
}

/// <summary>
/// Arrow symbols preview icon.
/// </summary>
internal sealed class ArrowSymbolsDrawing : IconDrawer
{
    /// <summary>
    /// Arrow symbols preview draw.
    /// </summary>
    protected override void OnPaintContent()
    {
        // Coordinates lie between 0 and 1; aw is the stroke width of the three bars on the left.
        float aw = 2.0f;
        DrawLine(0.0f, 0.3f, 0.3f, 0.3f, ColorPalette.GetStrokePaint(), aw);
        DrawLine(0.0f, 0.5f, 0.3f, 0.5f, ColorPalette.GetStrokePaint(), aw);
        DrawLine(0.0f, 0.7f, 0.3f, 0.7f, ColorPalette.GetStrokePaint(), aw);
        // The dot and the asterisk share center (0.8, 0.5) and size 0.6, and the asterisk is
        // painted over the dot.
        DrawDot(new SKPoint(0.8f, 0.5f), 0.6f, ColorPalette.GetStrokePaint(), false);
        DrawAsterisk(new SKPoint(0.8f, 0.5f), 0.6f, GetContrastColor());

        // The larger triangle takes the inverse contrast color. The smaller triangle inside it is
        // drawn second in the contrast color, so it stays on top.
        DrawPolygon(new SKPoint[] { new SKPoint(0.25f, 0.25f), new SKPoint(0.25f, 0.75f), new SKPoint(0.75f, 0.5f) },
              GetInverseContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1.0f);
        DrawPolygon(new SKPoint[] { new SKPoint(0.35f, 0.35f), new SKPoint(0.35f, 0.66f), new SKPoint(0.65f, 0.5f) },
              GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1.0f);
    }
}
