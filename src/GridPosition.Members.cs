using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// The mesh-edge names of GridPosition (MeshModel, HalfEdge, SupportGenerator): Column and Row are
/// the two vertex indices, ColumnSpan and RowSpan the faces on either side, Origin the edge normal
/// and Extent its transformed normal (or direction), PositionX the length and IsActive whether the
/// edge is a crease behind its face plane. The vectors return the field by reference so callers
/// can pass them as ref/out arguments.
/// </summary>
public partial struct GridPosition
{
    public int FaceA { readonly get => ColumnSpan; set => ColumnSpan = value; }

    public int FaceB { readonly get => RowSpan; set => RowSpan = value; }

    public int LeftId { readonly get => ColumnSpan; set => ColumnSpan = value; }

    public int RightId { readonly get => RowSpan; set => RowSpan = value; }

    public int ColumnValue { readonly get => ColumnSpan; set => ColumnSpan = value; }

    public int RowValue { readonly get => RowSpan; set => RowSpan = value; }

    [UnscopedRef] public ref Vector33 Normal => ref Origin;

    [UnscopedRef] public ref Vector33 TransformedNormal => ref Extent;

    public Vector33 NormalVector { readonly get => Origin; set => Origin = value; }

    public Vector33 DirectionVector { readonly get => Extent; set => Extent = value; }

    public float Length { readonly get => PositionX; set => PositionX = value; }

    public bool IsBehind { readonly get => IsActive; set => IsActive = value; }

    public bool IsCrease { readonly get => IsActive; set => IsActive = value; }
}
