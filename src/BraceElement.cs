/*
 * Models a brace between two beams in which each end sits at a fraction along its beam, and the
 * brace is drawn, picked, meshed, weighed and serialized from those two points. ComputeStartPoint
 * and ComputeEndPoint turn the fractions into positions, and most other methods build on them, so
 * both beams must be set before those methods are called. Mode chooses cone (B2) or cube (B3)
 * geometry, and drawing, pick drawing and weight act on B3 only. OnAdded and OnRemoved keep the
 * brace in the lattice's selected and active lists, and the pick methods tie a rendered id range
 * to a render generation.
 */
using System;
using System.Collections.Generic;
using FCore.io;
using SkiaSharp;

[FileType(FTypes.FBrace)]
public sealed partial class BraceElement : ISerializableSettings, ElementBase, IPickable
{
    public Guid InstanceId;
    public ElementKind Mode;
    public ConnectionKind EndStyle;
    public float RenderWidth;
    public float Scale;
    public NodeLine StartBeam;
    public NodeLine EndBeam;
    public float RenderDisStart;
    public float EndOffset;
    public bool IsSelected;
    public bool IsLineStartAdd;

    /// <summary>
    /// rIndex is the first pick id handed out at render time and rCount is the render generation it
    /// was handed out in; HasPick checks both.
    /// </summary>
    private uint rIndex;
    private uint rCount;

    private List<int> ConnectedId;

    public BraceElement(NodeLine startBeam, float renderDisStart, NodeLine endBeam, float endOffset, float renderWidth, float scale, ConnectionKind endtype = ConnectionKind.Circle)
    {
        InstanceId = Guid.NewGuid();
        StartBeam = startBeam;
        EndBeam = endBeam;
        RenderDisStart = renderDisStart;
        EndOffset = endOffset;
        RenderWidth = renderWidth;
        Scale = scale;
        Mode = ElementKind.B3;
        EndStyle = endtype;
    }

    public uint GetPickMask()
    {
        var fl = this;
        return fl.rIndex;
    }

    public void SetPickMask(uint renderIndex)
    {
        rIndex = renderIndex;
    }

    public uint GetPickFlags()
    {
        var fl = this;
        return fl.rCount;
    }

    public void SetPickFlags(uint renderCount)
    {
        rCount = renderCount;
    }

    public List<int> GetIndices()
    {
        var fl = this;
        return fl.ConnectedId;
    }

    public void SetIndices(List<int> connectedList)
    {
        ConnectedId = connectedList;
    }

    public Vector33 ComputeStartPoint()
    {
        var fl = this;
        // Linear interpolation along StartBeam, where 0 gives its start node and 1 its end node;
        // with nodes at Z 0 and Z 10 and RenderDisStart 0.25, the point is at Z 2.5.
        var cal = fl.StartBeam.StartNode.Position + (fl.StartBeam.EndNode.Position - fl.StartBeam.StartNode.Position) * RenderDisStart;
        return cal;
    }

    public Vector33 ComputeEndPoint()
    {
        var fl = this;
        var cal = fl.EndBeam.StartNode.Position + (fl.EndBeam.EndNode.Position - fl.EndBeam.StartNode.Position) * EndOffset;
        return cal;
    }

    public Guid GetInstanceId()
    {
        var fl = this;
        return fl.InstanceId;
    }

    public BraceElement Duplicate()
    {
        // MemberwiseClone copies every field, after which the copy gets a new id and loses both
        // beams, which must be set again before any point method is used on it.
        var l = (BraceElement)MemberwiseClone();
        var t = l;
        t.InstanceId = Guid.NewGuid();
        t.StartBeam = null;
        t.EndBeam = null;
        // This passes the same list reference the clone already holds, so the copy and this brace
        // share one ConnectedId list and changes through either are seen by both.
        l.SetIndices(GetIndices());
        return l;
    }

    public short PropertyCount => 8;

    public void Serialize(SettingsWriter serializer)
    {
        // The header carries PropertyCount (8), one for each value written below; beam references
        // and the selection flags are not part of the written data.
        SerializationHelper.ApplyDepth(serializer, PropertyCount);
        serializer.Write(InstanceId);
        serializer.Write((int)Mode);
        serializer.Write((int)EndStyle);
        serializer.Write(RenderWidth);
        serializer.Write(Scale);
        serializer.Write(RenderDisStart);
        serializer.Write(EndOffset);
        serializer.Write(GetIndices());
    }

    public void Deserialize(IValueReader f)
    {
        // Reads in the same order Serialize writes, and the two enums come back from plain ints.
        SerializationHelper.LoadDepth(f);
        InstanceId = f.ReadGuid();
        Mode = (ElementKind)f.ReadInt();
        EndStyle = (ConnectionKind)f.ReadInt();
        RenderWidth = f.ReadFloat();
        Scale = f.ReadFloat();
        RenderDisStart = f.ReadFloat();
        EndOffset = f.ReadFloat();
        SetIndices(f.ReadInts());
    }

    public void OnAdded(SupportLattice db)
    {
        // A newly added brace starts selected and also joins the active list through
        // RegisterHover.
        IsSelected = true;
        ListUtil.AddIfMissing(db.GetSelectedPlates(), this);
        RegisterHover(db);
    }

    public void RegisterHover(SupportLattice db)
    {
        IsLineStartAdd = true;
        ListUtil.AddIfMissing(db.GetActivePlates(), this);
    }

    public void OnRemoved(SupportLattice db)
    {
        IsSelected = false;

        db.GetSelectedPlates().Remove(this);

        UnregisterHover(db);
    }

    public void UnregisterHover(SupportLattice db)
    {
        // The brace leaves the active list only when neither beam is attached, and it stays there
        // while either one is.
        if (!StartBeam.GetIsAttached() && !EndBeam.GetIsAttached())
        {
            IsLineStartAdd = false;
            db.GetActivePlates().Remove(this);
        }
    }

    public int GetHitRadius()
    {
        var fl = this;
        // This sets the size of the pick id range: the render count of the mode's mesh, or 0 for
        // other modes, which gives HasPick an empty range.
        if (fl.Mode == ElementKind.B2)
        {
            return Drawing2.Cone.GetRenderCount();
        }

        if (fl.Mode == ElementKind.B3)
        {
            return Drawing2.Cube.GetRenderCount();
        }

        return 0;
    }

    public int GetSnapRadius()
    {
        var fl = this;
        if (fl.Mode == ElementKind.B2)
        {
            return Drawing2.Cone.MeshVertices.Length;
        }

        if (fl.Mode == ElementKind.B3)
        {
            return Drawing2.Cube.MeshVertices.Length;
        }

        return 0;
    }

    public bool IsSelectedItem()
    {
        var fl = this;
        return fl.IsSelected;
    }

    /// <summary>
    /// Turns off the gumball handles listed below; PrimarySecond is turned off only when EndStyle
    /// is None and is otherwise left as it was.
    /// </summary>
    public void ResetFlags(ref GumballOptions options)
    {
        options.SecondaryAll = false;
        options.SecondaryFirst = false;
        options.SecondarySecond = false;
        options.PrimaryAll = false;
        options.PrimaryFirst = false;
        options.FourthFlag = false;
        options.ThirdFlag = false;
        if (EndStyle == ConnectionKind.None)
        {
            options.PrimarySecond = false;
        }
    }

    public float ApplyLength(float length)
    {
        // Clamps the requested vertical move into [GetNegativeLimit, GetPositiveLimit]; for
        // example, a start beam spanning Z 0 to 10 with the start at 4 and an end beam spanning Z
        // 0 to 8 with the end at 6 give limits of -4 and 2, so a request of 5 becomes 2.
        var positiveLimit = GetPositiveLimit();
        var negativeLimit = GetNegativeLimit();
        if (length > 0f)
        {
            if (positiveLimit < length)
            {
                length = positiveLimit;
            }
        }
        else if (negativeLimit > length)
        {
            length = negativeLimit;
        }

        // A zero move returns before either fraction is recomputed.
        if (length == 0f)
        {
            return 0f;
        }

        // Both ends rise by the same Z offset, and each fraction is recomputed as the raised
        // point's distance from its beam's start node over the beam's length, clamped to 0 to 1.
        var start = ComputeStartPoint() + new Vector33(0f, 0f, length);
        RenderDisStart = MathUtil.Clamp((start - StartBeam.StartNode.Position).Length() / (StartBeam.EndNode.Position - StartBeam.StartNode.Position).Length(), 0f, 1f);
        var end = ComputeEndPoint() + new Vector33(0f, 0f, length);
        EndOffset = MathUtil.Clamp((end - EndBeam.StartNode.Position).Length() / (EndBeam.EndNode.Position - EndBeam.StartNode.Position).Length(), 0f, 1f);
        return length;
    }

    public float GetPositiveLimit()
    {
        // This measures the room above each end up to the higher node of its beam, and the smaller
        // room bounds the move.
        var startTop = Math.Max(StartBeam.StartNode.Position.Z, StartBeam.EndNode.Position.Z);
        var endTop = Math.Max(EndBeam.StartNode.Position.Z, EndBeam.EndNode.Position.Z);
        var startRoom = startTop - ComputeStartPoint().Z;
        var endRoom = endTop - ComputeEndPoint().Z;
        return Math.Min(startRoom, endRoom);
    }

    public float GetNegativeLimit()
    {
        // This measures the room below each end, zero or negative, down to the lower node;
        // Math.Max keeps the value nearer zero, which is the tighter bound.
        var startBottom = Math.Min(StartBeam.StartNode.Position.Z, StartBeam.EndNode.Position.Z);
        var endBottom = Math.Min(EndBeam.StartNode.Position.Z, EndBeam.EndNode.Position.Z);
        var startRoom = startBottom - ComputeStartPoint().Z;
        var endRoom = endBottom - ComputeEndPoint().Z;
        return Math.Max(startRoom, endRoom);
    }

    public bool CanEdit()
    {
        // Drawing and pick drawing only happen in display mode 0.
        if (SupportLattice.GetDisplayMode() != 0)
        {
            return false;
        }

        return true;
    }

    public void DrawWithColor(SKColor color)
    {
        if (!CanEdit())
        {
            return;
        }

        var fl = this;
        if (fl.Mode == ElementKind.B3)
        {
            Drawing2.Cube.DrawFace(ComputeStartPoint(), ComputeEndPoint(), RenderWidth, Scale, color);
        }
    }

    public void ClearPick()
    {
        if (!CanEdit())
        {
            return;
        }

        // SetPick runs first, and then, for B3 only, the cube is drawn in the selection colour
        // with GetPickMask passed along as the pick value.
        var fl = this;
        ((IPickable)fl).SetPick();
        if (fl.Mode == ElementKind.B3)
        {
            Drawing2.Cube.DrawFaceWithFlags(ComputeStartPoint(), ComputeEndPoint(), RenderWidth, Scale, SceneState.GetSettings().SelectionColor, GetPickMask());
        }
    }

    public int GetPickId()
    {
        return GetHitRadius();
    }

    public bool HasPick(uint num)
    {
        // An id hits when it lies in [rIndex, rIndex + GetPickId()) and the current generation
        // still equals rCount; for example, with rIndex 100 and a render count of 12, ids 100 to
        // 111 match.
        if (num >= GetPickMask() && num < GetPickMask() + GetPickId())
        {
            return RenderTarget.generation == GetPickFlags();
        }

        return false;
    }

    public static void ComputeBeamSizes(NodeLine sp2, out float diameter, out float length)
    {
        // The diameter is 0.6 times the smaller end size and the length is 2.5 times the diameter,
        // so sizes 1.0 and 0.5 give a diameter of 0.3 and a length of 0.75.
        var min = Math.Min(sp2.StartSize, sp2.EndSize);
        diameter = 0.6f * min;
        length = diameter * 2.5f;
    }

    public float GetWeight()
    {
        var fl = this;
        var num = 0f;
        if (fl.Mode == ElementKind.B3)
        {
            // The weight is brace length times Scale times RenderWidth, and B2 and any other mode
            // weigh 0.
            num = (ComputeStartPoint() - ComputeEndPoint()).GetLength() * Scale * RenderWidth;
        }

        return num;
    }

    public void AppendMesh(Triangle2[] triangleArray, Vector33[] vArray, ref int tci, ref int rci)
    {
        var st0 = ComputeStartPoint();
        var st1 = ComputeEndPoint();
        // tci and rci are passed by reference so the helper can advance them past what it appends;
        // B2 appends a cone, B3 a cube and other modes append nothing, and the two helpers take
        // their arguments in different orders.
        if (Mode == ElementKind.B2)
        {
            Drawing2.Cone.AppendVertices(triangleArray, vArray, ref tci, ref rci, ref st0, RenderWidth, ref st1, Scale);
        }
        else if (Mode == ElementKind.B3)
        {
            Drawing2.Cube.TransformVertices(triangleArray, vArray, ref tci, ref rci, ref st0, ref st1, RenderWidth, Scale);
        }
    }
}
