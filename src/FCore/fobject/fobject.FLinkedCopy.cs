/*
 * Draws a repositioned extra copy of an existing part. It stores the source part's Id and an
 * absolute position, finds the part in AppSettings.AllParts only when first needed, and draws the
 * part's meshes shifted by the gap between that position and the part's current secondary-box
 * center. During a gizmo drag or move, Translate collects movement in a pending matrix: Render
 * applies it and TakePendingTransform returns and clears it. At other times Translate changes the
 * stored position. A per-copy stencil id links PrintOutline's picking pass to MatchesPenIndex.
 * LoadModel and ReadModel save and load the Id, position, gumball flags and weight in one fixed
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.io;
using FCore.objects;
using SkiaSharp;

namespace FCore.fobject;

[CriticalFeature(FTypes.FLinkedCopy)]
public sealed partial class FLinkedCopy : EditableObject, IModelProvider
{
  private Guid _linkedTo;
  private Vector3 _offset;
  public GumballFlags GumballState;
  private Single _weight;
  /// <summary>
  /// Cached source part. It stays null until EnsureLinkedObject finds a match, and clones share the
  /// same reference.
  /// </summary>
  protected RenderContext _linkedCopy;
  /// <summary>
  /// Picking id that PrintOutline draws and MatchesPenIndex compares. The constructor, CloneCore
  /// and ResetIdentity each take a fresh value from AppSettings.NextUniqueId.
  /// </summary>
  private uint _stencilId;
  /// <summary>
  /// Pending movement collected by Translate during a drag or move. Render multiplies it in last,
  /// and TakePendingTransform returns it and resets it.
  /// </summary>
  private Matrix4 _tempMove = Matrix4.None2;
  
  public FLinkedCopy()
  {
  }

  public FLinkedCopy(RenderContext partToLink, Vector3 offset) : base(partToLink.Name)
  {
    SetLinkedId(partToLink.Id);
    // The stored offset is absolute: the source's secondary-box center plus the given offset. For
    // example, a center of (10,0,0) and an offset of (5,0,0) store (15,0,0), and GetRelativeOffset
    // returns (5,0,0) as long as the source does not move.
    SetOffset(partToLink.GetSecondaryBox().Center() + offset);
    _stencilId = AppSettings.NextUniqueId(1);
    Visible = true;
    SetWeight(partToLink.GetBaseHeight());

    GumballState = default;

    ResetAppearance();
  }

  public Guid GetLinkedId()
  {
    return _linkedTo;
  }

  public void SetLinkedId(Guid val)
  {
    _linkedTo = val;
  }

  public Vector3 GetOffset()
  {
    return _offset;
  }

  public void SetOffset(Vector3 val)
  {
    _offset = val;
  }

  public Single GetWeight()
  {
    return _weight;
  }

  public void SetWeight(Single val)
  {
    _weight = val;
  }

  /// <summary>
  /// Must match the number of values LoadModel writes after the count, which is four.
  /// </summary>
  public override Int16 PropertyCount => 4;

  public override void LoadModel(IValueSetter writer)
  {
    if (!SerializationHelper.SkipBaseProperties)
      base.LoadModel(writer);

    // SerializationHelper.ReadHeader reads this count on load, before the four values.
    SerializationHelper.WritePropertyCount(writer, PropertyCount);
    writer.Assign(GetLinkedId());
    writer.Assign(GetOffset());
    writer.Assign<GumballFlags>(GumballState);
    writer.Assign(GetWeight());
  }

  /// <summary>Reads what LoadModel writes, in its order (the project file's reader, GeometryBinaryReader.ReadList).</summary>
  public override void ReadModel(IValueReader reader)
  {
    if (!SerializationHelper.SkipBaseProperties)
      base.ReadModel(reader);

    SerializationHelper.ReadHeader(reader);
    SetLinkedId(reader.ReadGuid());
    SetOffset(reader.ReadProfileValue());
    GumballState = reader.ReadItem<GumballFlags>();
    SetWeight(reader.ReadFloat());
  }

  public FLinkedCopy CloneCopy()
  {
    return (FLinkedCopy)CloneCore();
  }

  protected override EditableObject CloneCore()
  {
    FLinkedCopy baseclone = (FLinkedCopy)base.CloneCore();
    FLinkedCopy clone = baseclone;
    // The clone shares the cached source reference but gets a new stencil id, so picking can tell
    // it apart from the original. Pending movement and gumball flags are not carried over.
    clone._linkedCopy = _linkedCopy;
    clone._stencilId = AppSettings.NextUniqueId(1);
    clone._tempMove = Matrix4.None2;
    clone.SetLinkedId(GetLinkedId());
    clone.SetOffset(GetOffset());
    clone.GumballState = default;

    clone.ResetAppearance();
    return baseclone;
  }

  public void ResetIdentity()
  {
    // Unlike AssignNewId, this also renews the picking id.
    _stencilId = AppSettings.NextUniqueId(1);
    Id = Guid.NewGuid();
  }

  public Boolean EnsureLinkedObject()
  {
    if (_linkedCopy != null) return true;
    // Only a successful lookup is cached, so each call scans AllParts again until some part has
    // the Id. If several parts share the Id, the first one wins.
    _linkedCopy = AppSettings.AllParts.Where(IsTheSame).FirstOrDefault();
    return _linkedCopy != null;
  }

  public RenderContext GetLinkedObject()
  {
    if (!EnsureLinkedObject()) return null;
    return _linkedCopy;
  }

  public Matrix4 GetTransform()
  {
    if (!EnsureLinkedObject()) return Matrix4.None2;
    // This is a translation only. The source's own placement comes from each mesh's world matrix
    // in Render.
    return Matrix4.CreateTranslation(GetRelativeOffset());
  }

  public Vector3 GetRelativeOffset()
  {
    if (!EnsureLinkedObject()) return Vector3.Zero2;

    // Example: with (15,0,0) stored and the source center moved to (12,0,0), the result is
    // (3,0,0). The copy's shifted box therefore stays centered at (15,0,0) wherever the source
    // goes.
    return GetOffset() - _linkedCopy.GetSecondaryBox().Center();
  }

  public override void Render()
  {
    if (!Visible) return;
    if (!EnsureLinkedObject()) return;

    Matrix4 bm;
    SKColor color;
    BoundingBox box;
    Mesh mainMesh = _linkedCopy.Models().First();
    // If the first mesh is hidden, the whole copy is hidden, children included.
    if (mainMesh.IsHidden()) return;

    Matrix4 linkTransform = GetTransform();
    // The order matters: the source's world matrix, then the link offset, then any pending drag
    // movement.
    bm = mainMesh.CurrentWorld(false) * linkTransform * _tempMove;
    color = Selected() ? AppSettings.Config().SelectionColor : AppSettings.Config().LinkedCopyColor;

    if (AppSettings.Config().BoundingBoxLinkedCopies)
    {
      // In bounding-box mode only the box is drawn. During a drag, a black preview moved by the
      // gizmo transform is drawn as well, and the corners are transformed back afterwards.
      box = GetBoundingShape(true);
      box.Draw(color);
      if (AppSettings.Gizmo.IsDragging && Selected() && AppSettings.Gizmo.IsShown())
      {
        box.TransformCorners(AppSettings.Gizmo.Transform);
        box.Draw(SKColors.Black);
        box.TransformCorners(AppSettings.Gizmo.Transform.Inverted());
      }

      AppHost.Instance().Scene.BoxRenderer.DrawBox(Matrix4.CreateTranslation(GetOffset()), BitmapHelpers.ToNormalizedColor(color), 30f);
      return;
    }

    // Only the first mesh is drawn highlighted, and only when the scene's highlight id equals this
    // copy's stencil id.
    Graphics2.Main().DrawMesh(bm, bm.Inverted(), BitmapHelpers.ToNormalizedColor(color), AppSettings.DefaultShader, 1f, false, AppHost.Instance().Scene.HighlightId == _stencilId, null, null);
    mainMesh.AfterDraw();
    foreach (Mesh modelSegment in _linkedCopy.ActiveEntries())
    {
      bm = modelSegment.CurrentWorld(false) * linkTransform * _tempMove;
      Graphics2.Main().DrawMesh(bm, bm.Inverted(), BitmapHelpers.ToNormalizedColor(color), AppSettings.DefaultShader, 1f, false, false, null, null);
      modelSegment.AfterDraw();
    }

    foreach (ChildItem child in _linkedCopy.GetChildren())
    {
      // Only children of these four types are drawn along with the source.
      if (child is FileItem || child is SupportBasePlate || child is FolderItem || child is NodeGroup)
      {
        foreach (Mesh modelSegment in child.Models())
        {
          bm = modelSegment.CurrentWorld(false) * linkTransform * _tempMove;
          Graphics2.Main().DrawMesh(bm, bm.Inverted(), BitmapHelpers.ToNormalizedColor(color), AppSettings.DefaultShader, 1f, false, false, null, null);
          modelSegment.AfterDraw();
        }
      }
    }

    Graphics2.Main().Flush();
  }

  public void AppendInfo(List<String> writer)
  {
    if (!EnsureLinkedObject()) writer.Add(Language.T("Export", "Is_LinkedCopy"));
    else
    {
      writer.Add(String.Empty);
      writer.Add(StringUtils.PadAlternating(Name, 60, '-'));
      writer.Add(Language.T("Export", "LinkedObject") + _linkedCopy.Name);
    }
  }

  /// <summary>
  /// Picking pass that writes the stencil id over the first mesh only, or over the box in
  /// bounding-box mode, so a hit maps back through MatchesPenIndex. Unlike Render, it leaves out
  /// _tempMove.
  /// </summary>
  public void PrintOutline()
  {
    if (!Visible) return;
    if (!EnsureLinkedObject()) return;
    Mesh mainMesh = _linkedCopy.Models().First();

    if (mainMesh.IsHidden()) return;
    
    if (AppSettings.Config().BoundingBoxLinkedCopies)
    {
      AppHost.Instance().Scene.BoxRenderer.DrawBoxHidden(Matrix4.CreateTranslation(GetOffset()), _stencilId);
      return;
    }

    Matrix4 linkTransform = GetTransform();
    Matrix4 m = mainMesh.CurrentWorld(false) * linkTransform;

    Graphics2.Picking().DrawId(m, PenStyle.Stencil, _stencilId, false);
    mainMesh.AfterDraw();
    Graphics2.Picking().Flush();
  }

  public void ResetAppearance()
  {
    // Clears every flag, then turns Visible and Active back on.
    GumballState.SetAll(false);
    GumballState.Visible = true;
    GumballState.Active = true;
  }

  public Boolean MatchesPenIndex(UInt32 hiddenId)
  {
    return _stencilId == hiddenId;
  }

  public void OnSelected(UInt32 newId)
  {
    // The id argument is unused; selection depends only on the object's own flag.
    Selected(true);
  }

  private void OnDeselected(UInt32 oldId)
  {
    Selected(false);
  }

  public Boolean IsSelected(UInt32 checkId)
  {
    return Selected();
  }

  public Vector3 GetBoundsOrigin()
  {
    if (!EnsureLinkedObject()) return Vector3.Zero2;
    return GetBoundingShape(true).Center();
  }

  public BoundingBox GetBoundingShape(Boolean secondary)
  {
    // Returns null when the source can't be resolved. Otherwise it returns a shifted clone, so the
    // source's own box is left unchanged.
    if (!EnsureLinkedObject()) return null;
    if (secondary)
    {
      BoundingBox secondaryBox = _linkedCopy.GetSecondaryBox().Clone();
      secondaryBox.TransformCorners(GetTransform());
      return secondaryBox;
    }

    BoundingBox primaryBox = _linkedCopy.GetPrimaryBox().Clone();
    primaryBox.TransformCorners(GetTransform());
    return primaryBox;
  }

  public override void Translate(Single x, Single y, Single z)
  {
    // While dragging or moving, movement only goes into _tempMove as a preview. The stored offset
    // changes only outside those states.
    if (AppSettings.Gizmo.IsDragging || AppSettings.IsMoving)
    {
      _tempMove *= Matrix4.CreateTranslation(x, y, z);
      return;
    }

    SetOffset(GetOffset() + new Vector3(x, y, z));
  }

  public Matrix4 TakePendingTransform()
  {
    // Returns identity when nothing is pending; otherwise returns the accumulated matrix and
    // resets it.
    Matrix4 bmatrix = Matrix4.Identity;
    if (_tempMove != Matrix4.None2)
    {
      bmatrix = _tempMove;
      _tempMove = Matrix4.None2;
    }

    return bmatrix;
  }

  public Single GetLinkedLength()
  {
    if (!EnsureLinkedObject()) return 0;
    return _linkedCopy.GetTotalSize();
  }

  public Single GetLinkedDepth()
  {
    if (!EnsureLinkedObject()) return 0;
    return _linkedCopy.GetTotalHeight();
  }

  private Boolean IsTheSame(RenderContext part)
  {
    return part.Id == GetLinkedId();
  }
  // Members of the other copy (FLinkedCopy.cs) that callers use, ported under its names.
  public Guid GetSourceId() => GetLinkedId();

  public void SetSourceId(Guid value) => SetLinkedId(value);

  public RenderContext GetSourceModel() => EnsureLinkedObject() ? GetLinkedObject() : null;

  public Single GetSourceHeight() => GetLinkedLength();

  /// <summary>
  /// The floor height taken from the linked part (the other copy called it scale).
  /// </summary>
  public Single GetScale() => GetWeight();

  public void AssignNewId() => Id = Guid.NewGuid();

  public FLinkedCopy Duplicate() => CloneCopy();

  public BoundingBox CreateLabel(Boolean secondary) => GetBoundingShape(secondary);

  public BoundingBox GetBoundingBox(Boolean secondary) => GetBoundingShape(secondary);
}
