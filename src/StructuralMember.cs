/*
 * Models one node of a support lattice as a sphere, cone or pyramid placed by Position, with two
 * sizes, a pick id range and links to NodeLine connections. Vertical members stand from Z = 0 up
 * to twice Position.Z, while other orientations are treated as a shape centred on Position, and
 * the bounds, move, transform and draw methods each branch on that split. Selection state is
 * mirrored into the lattice's selected and active lists and into its connection graph.
 * Serialization writes a fixed seven-value record that Deserialize reads back in the same order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SkiaSharp;

[FileType(FCore.io.FTypes.FNodeV2)]
public sealed partial class StructuralMember : ElementBase, ISerializableSettings, IPickable {
    public Guid Id;
    public Vector33 Position;
    public ElementKind Kind;
    public AxisMode Orientation;
    public float BaseRadius, TopRadius; public bool IsSelected;
    public bool IsHighlighted;
    /// <summary>
    /// Backing list for GetProfileIndices and SetProfileIndices; no constructor sets it, so it
    /// stays null until it is set or deserialized.
    /// </summary>
    private List<int> _Layers;
    /// <summary>
    /// Start of this member's pick id range, exposed through GetPickMask and SetPickMask.
    /// </summary>
    private uint _ObId;
    /// <summary>
    /// Exposed through GetPickFlags; HasPick accepts a hit only while this equals
    /// RenderTarget.generation.
    /// </summary>
    private uint _LocalId;
    public List<NodeLine> Connections=[];
    public StructuralMember() { }
    // Without a kind the member keeps the default shape, as the parameterless constructor leaves it.
    public StructuralMember(AxisMode orientation, ref Vector33 position, float radius, float topRadius = 0.0f) : this(default(ElementKind), orientation, ref position, radius, topRadius) { }
    /// <summary>
    /// Each call assigns a fresh Id, Connections starts empty and the profile indices stay unset.
    /// </summary>
    public StructuralMember(ElementKind kind, AxisMode orientation, ref  Vector33 position, float radius, float topRadius=0.0f) {
        this.Id = Guid.NewGuid();
        this.Kind = kind;
        this.Orientation = orientation;
        this.BaseRadius = radius; this.TopRadius = topRadius;
        this.Position = position;
    }
    public List<int> GetProfileIndices() { return this._Layers; }
    public void SetProfileIndices(List<int> value) { this._Layers = value; }
    [SpecialName]
    public uint GetPickMask() { return this._ObId; }
    [SpecialName]
    public void SetPickMask(uint value) { this._ObId = value; }
    [SpecialName]
    public uint GetPickFlags() { return this._LocalId; }
    [SpecialName]
    public void SetPickFlags(uint value) { this._LocalId = value; }
    /// <summary>
    /// MemberwiseClone copies every field, then the copy gets its own Id, an empty connection list
    /// and cleared selection and highlight flags. The profile list is assigned by reference, so the
    /// copy and the original share one list object.
    /// </summary>
    public  StructuralMember Duplicate() {
        StructuralMember elm = ((StructuralMember)this.MemberwiseClone());
        elm.Id = Guid.NewGuid();
        elm.Connections = new List<NodeLine>();
        elm.SetProfileIndices(GetProfileIndices());
        elm.IsSelected = false;
        elm.IsHighlighted = false;
        return elm;
    }
    [SpecialName]
    public  Guid GetId() { return this.Id; }
    /// <summary>
    /// Must equal the number of values Serialize writes: Id, Position, Kind, Orientation, both
    /// sizes and the profile indices.
    /// </summary>
    public short PropertyCount => 7;
    /// <summary>
    /// The write order defines the record layout, and Deserialize reads the same fields in the same
    /// order. Enums are stored as ints.
    /// </summary>
    public void Serialize(SettingsWriter serializer) {
        SerializationHelper.ApplyDepth(serializer, PropertyCount);
        serializer.Write(this.Id); serializer.Write(this.Position); serializer.Write((int)this.Kind);
        serializer.Write((int)this.Orientation);
        serializer.Write(this.BaseRadius); serializer.Write(this.TopRadius);
        serializer.Write(GetProfileIndices());
    }
    public void Deserialize(IValueReader deserializer) {
        SerializationHelper.LoadDepth(deserializer);
        this.Id = deserializer.ReadGuid();
        this.Position = deserializer.ReadVertex();
        this.Kind = (ElementKind)deserializer.ReadInt();
        this.Orientation = (AxisMode)deserializer.ReadInt();
        this.BaseRadius = deserializer.ReadFloat(); this.TopRadius = deserializer.ReadFloat();
        SetProfileIndices(deserializer.ReadInts());
    }
    public  bool GetIsSelected() { return this.IsSelected; }
    /// <summary>
    /// Vertical members span from the ground to twice Position.Z, so Position.Z is half the height.
    /// For example, Position (1, 2, 5) gives base (1, 2, 0) and top (1, 2, 10).
    /// </summary>
    public Vector33 GetBasePoint() {
        return new Vector33(this.Position.X, this.Position.Y, 0f);
    }
    public Vector33 GetTopPoint() {
        return new Vector33(this.Position.X, this.Position.Y, this.Position.Z * 2f);
    }
    /// <summary>
    /// Inflated members grow by 3%, so a base size of 2 becomes 2.06. Every other orientation
    /// returns BaseRadius unchanged.
    /// </summary>
    public float GetEffectiveRadius() {
        float mu = 1f;
        if (this.Orientation == AxisMode.Inflated) { mu = 1.03f; }
        return this.BaseRadius * mu;
    }
    /// <summary>
    /// Marks the member, adds it once to the selected list, highlights it, and then puts each of
    /// its connections into the lattice graph.
    /// </summary>
    public void Select(SupportLattice adp) {
        this.IsSelected = true;
        ListUtil.AddUnique<StructuralMember>(adp.GetSelectedNodes(), this);
        Highlight(adp);
        UpdateConnections(adp);
    }
    public void Highlight(SupportLattice adp) {
        this.IsHighlighted = true;
        ListUtil.AddUnique<StructuralMember>(adp.GetActiveNodes(), this);
    }
    public void UpdateConnections(SupportLattice adp) {
        foreach (NodeLine sfr in this.Connections) { sfr.AddToGraph(adp);
        }
    }
    public void Deselect(SupportLattice adp) {
        this.IsSelected = false;
        adp.GetSelectedNodes().Remove(this);
        Unhighlight(adp);
        RemoveConnections(adp);
    }
    public void Unhighlight(SupportLattice adp) {
        this.IsHighlighted = false; adp.GetActiveNodes().Remove(this);
    }
    /// <summary>
    /// A line whose other end is still selected stays in the graph, so a connection remains while
    /// either of its ends is selected.
    /// </summary>
    public void RemoveConnections(SupportLattice adp) {
        foreach (NodeLine line in this.Connections) {
            if (line.GetOtherNode(this).GetIsSelected()) {
                continue;
            }
            line.RemoveFromGraph(adp);
        }
    }
    /// <summary>
    /// Only ever lowers components of the running minimum. Vertical members reach out by the larger
    /// of the two sizes in X and Y, and their Z floors at 0. Other members use a cube of half-size
    /// 0.5·BaseRadius: Position (4, 0, 3) with size 2 pulls min to at most (3, −1, 2).
    /// </summary>
    public void ClampMin(ref Vector33 min) {
        if (this.Orientation == AxisMode.Vertical) {
            float r = this.BaseRadius > this.TopRadius ? this.BaseRadius : this.TopRadius;
            min.X = this.Position.X - r < min.X ? this.Position.X - r : min.X;
            min.Y = this.Position.Y - r < min.Y ? this.Position.Y - r : min.Y;
            min.Z = 0f < min.Z ? 0f : min.Z;
            return;
        }
        float half = 0.5f * this.BaseRadius;
        min.X = this.Position.X - half < min.X ? this.Position.X - half : min.X;
        min.Y = this.Position.Y - half < min.Y ? this.Position.Y - half : min.Y;
        min.Z = this.Position.Z - half < min.Z ? this.Position.Z - half : min.Z;
    }
    /// <summary>
    /// Mirror of ClampMin that only raises components: vertical tops reach 2·Position.Z, and other
    /// members reach Position plus 0.5·BaseRadius on each axis.
    /// </summary>
    public void ClampMax(ref Vector33 max) {
        if (this.Orientation == AxisMode.Vertical) {
            float r = this.BaseRadius > this.TopRadius ? this.BaseRadius : this.TopRadius;
            max.X = this.Position.X + r > max.X ? this.Position.X + r : max.X;
            max.Y = this.Position.Y + r > max.Y ? this.Position.Y + r : max.Y;
            max.Z = this.Position.Z * 2f > max.Z ? this.Position.Z * 2f : max.Z;
            return;
        }
        float half = 0.5f * this.BaseRadius;
        max.X = this.Position.X + half > max.X ? this.Position.X + half : max.X;
        max.Y = this.Position.Y + half > max.Y ? this.Position.Y + half : max.Y;
        max.Z = this.Position.Z + half > max.Z ? this.Position.Z + half : max.Z;
    }
    public void Translate(ref Vector33 offset) {
        // A zero offset leaves the member untouched.
        if (offset.LengthSquared() == 0f) {
            return;
        }
        this.Position.X += offset.X;
        this.Position.Y += offset.Y;
        // Vertical members keep their Z because it sets their height, not their elevation.
        if (this.Orientation != AxisMode.Vertical) {
            this.Position.Z += offset.Z;
        }
    }
    /// <summary>
    /// Z is saved first so that vertical members can take the new X and Y while keeping their
    /// height.
    /// </summary>
    public void ApplyTransform(ref Matrix42 matrix) {
        float z = this.Position.Z;
        Vector33.Transform(ref this.Position, ref matrix, out this.Position);
        if (matrix.GetScaleX() > 0)
        {
            // Sizes scale only when all three scale factors are positive and none of them equals
            // 1, and then by the X factor alone. Scale (2, 2, 2) turns size 1.5 into 3, while (2,
            // 1, 2) leaves the sizes unchanged. Connected lines get the same factor on the end
            // that touches this member.
            if (matrix.GetScaleY() > 0 && matrix.GetScaleZ() > 0 && matrix.GetScaleX() != 1 && matrix.GetScaleY() != 1 && matrix.GetScaleZ() != 1) {
                float rxi = matrix.GetScaleX();
                this.BaseRadius *= rxi;
                this.TopRadius *= rxi;
                foreach (NodeLine rshjey in this.Connections) {
                    if (rshjey.StartNode == this) { rshjey.StartSize *= rxi; }
                    if (rshjey.EndNode == this) { rshjey.EndSize *= rxi; }
                }
            }
        }
        if (this.Orientation == AxisMode.Vertical) { this.Position.Z = z; }
    }
    /// <summary>
    /// Appends this member's mesh through the shared arrays and the nobj and parts counters. Kinds
    /// other than the three shapes add nothing.
    /// </summary>
    public void Tessellate(Triangle2[] dp, Vector33[] dv, ref int nobj, ref int parts) {
        if (this.Kind == ElementKind.Sphere) {
            Drawing2.Sphere.Tessellate(dp,dv, ref nobj, ref parts, ref this.Position, this.BaseRadius);
            return;
        }
        if (this.Kind == ElementKind.Cone) {
            Vector33 dbsr = this.GetBasePoint();
            Vector33 nfis = this.GetTopPoint();
            Drawing2.Cone.Tessellate(dp,dv, ref nobj, ref parts, ref dbsr, this.BaseRadius, ref nfis, this.TopRadius);
            return;
        }
        if (this.Kind == ElementKind.Pyramid) {
            Vector33 basePoint = this.GetBasePoint();
            Vector33 topPoint = this.GetTopPoint();
            Drawing2.Pyramid.Tessellate(dp,dv, ref nobj, ref parts, ref basePoint, this.BaseRadius, ref topPoint, this.TopRadius);
        }
    }
    /// <summary>
    /// Returns zero for kinds without a mesh. HasPick also uses this count as the width of the pick
    /// range.
    /// </summary>
    public int GetIndexCount() {
        if (this.Kind == ElementKind.Sphere) {
            return Drawing2.Sphere.GetIndexCount();
        }
        if (this.Kind == ElementKind.Cone) {
            return Drawing2.Cone.GetIndexCount();
        }
        if (this.Kind == ElementKind.Pyramid) {
            return Drawing2.Pyramid.GetIndexCount();
        }
        return 0;
    }
    public int GetVertexCount() {
        if (this.Kind == ElementKind.Sphere) {
            return Drawing2.Sphere.MeshVertices.Length;
        }
        if (this.Kind == ElementKind.Cone) {
            return Drawing2.Cone.MeshVertices.Length;
        }
        if (this.Kind == ElementKind.Pyramid) {
            return Drawing2.Pyramid.MeshVertices.Length;
        }
        return 0;
    }
    public float GetVolume() {
        // Frustum volume uses height 2Z; the sizes are diameters. For example, Z = 5 with both
        // sizes 2 gives π/12 · 10 · 12 ≈ 31.4.
        if (this.Kind == ElementKind.Cone) { return MathUtil.Pi * 0.33333334f * 0.25f * this.Position.Z * 2f * (this.BaseRadius * this.BaseRadius + this.BaseRadius * this.TopRadius + this.TopRadius * this.TopRadius); }
        // Sphere volume is π/6·d³ with BaseRadius as the diameter, so size 2 gives about 4.19.
        if (this.Kind == ElementKind.Sphere) { return MathUtil.Pi * 0.16666667f * this.BaseRadius * this.BaseRadius * this.BaseRadius; }
        if (this.Kind == ElementKind.Pyramid) {
            // Square frustum with sides BaseRadius and TopRadius and a height equal to the
            // base-to-top distance, |2Z|. For example, Z = 3 with sides 2 and 0 gives 0.3333·6·4 ≈
            // 8.0.
            float gamavalue2 = 0.3333f;
            Vector33 difI22 = this.GetTopPoint() - this.GetBasePoint();
            return gamavalue2 * difI22.Length() * (this.BaseRadius * this.BaseRadius + this.BaseRadius * this.TopRadius + this.TopRadius * this.TopRadius);
        }
        return 0;
    }
    /// <summary>
    /// Attached members show in every display mode; all others show only in DisplayState.Default.
    /// </summary>
    public bool IsVisibleInView() {
        DisplayState hyt = SupportLattice.GetDisplayMode();
        if (this.Orientation != AxisMode.Attached) {
            if (hyt != DisplayState.Default) { return false; }
        }
        return true;
    }
    public void Draw(SkiaSharp.SKColor color) {
        if (!this.IsVisibleInView()) {
            return;
        }
        // Any non-vertical member is drawn as a sphere at Position with the effective size,
        // whatever its Kind. Vertical members draw a cone or pyramid from Z = 0 up to 2·Z.
        if (this.Orientation != AxisMode.Vertical) {
            Drawing2.Sphere.Draw(this.Position, this.GetEffectiveRadius(), color);
            return;
        }
        if (this.Kind == ElementKind.Cone) {
            Drawing2.Cone.Draw(new Vector33(this.Position.GetXY(), 0f), this.BaseRadius, new Vector33(this.Position.GetXY(), this.Position.Z * 2f), this.TopRadius, color);
            return;
        }
        if (this.Kind == ElementKind.Pyramid) {
            Drawing2.Pyramid.Draw(new Vector33(this.Position.GetXY(), 0f), this.BaseRadius, new Vector33(this.Position.GetXY(), this.Position.Z * 2f), this.TopRadius, color);
        }
    }
    public void ClearPick() {
        if (!this.IsVisibleInView()) {
            return;
        }
        ((IPickable)this).SetPick();
        // Pick geometry follows the same shape choice as Draw and uses the selection color. It
        // passes the pick mask, which HasPick treats as the first id of this member's range.
        if (this.Orientation != AxisMode.Vertical) {
            Drawing2.Sphere.DrawPick(this.Position, this.GetEffectiveRadius(), SceneState.GetSettings().SelectionColor, this.GetPickMask());
            return;
        }
        if (this.Kind == ElementKind.Cone) {
            Drawing2.Cone.DrawPick(new Vector33(this.Position.GetXY(), 0f), this.BaseRadius, new Vector33(this.Position.GetXY(), this.Position.Z * 2f), this.TopRadius, SceneState.GetSettings().SelectionColor, this.GetPickMask());
            return;
        }
        if (this.Kind == ElementKind.Pyramid) {
            Drawing2.Pyramid.DrawPick(new Vector33(this.Position.GetXY(), 0f), this.BaseRadius, new Vector33(this.Position.GetXY(), this.Position.Z * 2f), this.TopRadius, SceneState.GetSettings().SelectionColor, this.GetPickMask());
        }
    }
    public  int GetPickId() {
        return this.GetIndexCount();
    }
    public  bool HasPick(uint id) {
        // Accepts ids from the pick mask up to, but not including, the mask plus the index count.
        // The uint and int add as long, so the upper end cannot wrap. For example, mask 100 with
        // 30 indices accepts ids 100 to 129.
        if (id < this.GetPickMask() || id >= this.GetPickMask() + this.GetPickId()) {
            return false;
        }
        // An id inside the range still fails unless the pick flags match the current render
        // generation.
        return RenderTarget.generation == this.GetPickFlags();
    }
    /// <summary>
    /// Secondary handles are always cleared. Vertical members also lose FourthFlag and
    /// PrimarySecond, attached members lose all three primary flags, and any other orientation
    /// loses only FourthFlag.
    /// </summary>
    public void ClearRenderFlags(ref GumballOptions options) {
        options.SecondaryAll = false;
        options.SecondaryFirst = false;
        options.SecondarySecond = false;
        if (this.Orientation == AxisMode.Vertical) {
            options.FourthFlag = false;
            options.PrimarySecond = false;
            return;
        }
        if (this.Orientation == AxisMode.Attached) {
            options.PrimaryAll = false;
            options.PrimaryFirst = false;
            options.PrimarySecond = false;
            return;
        }
        options.FourthFlag = false;
    }
}
