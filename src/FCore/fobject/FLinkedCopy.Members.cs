using System;
using System.Collections.Generic;
using FCore.objects;

namespace FCore.fobject;

/// <summary>
/// Names callers use for the linked copy's members, each forwarding to the member that does the
/// same.
/// </summary>
public sealed partial class FLinkedCopy
{
  public string CopyName { get => Name; set => Name = value; }
  public string DisplayName { get => Name; set => Name = value; }
  public string ObjectName => Name;

  /// <summary>Shown and printed.</summary>
  public bool IsVisible { get => Visible; set => Visible = value; }
  public bool IsShown { get => Visible; set => Visible = value; }
  public bool IsEnable => Visible;
  public bool Printable => Visible;

  public GumballFlags GumballHandles { get => GumballState; set => GumballState = value; }
  public BoundingBox GetBounds(Boolean secondary) => GetBoundingShape(secondary);

  public void MoveBy(Vector3 offset) => TranslateBy(offset);
  public void DeselectByPickId(UInt32 oldId) => OnDeselected(oldId);

  public void SetScale(Single value) => SetWeight(value);
  public Boolean ResolveSourceModel() => EnsureLinkedObject();
  public RenderContext GetSource() => GetSourceModel();
  public Matrix4 pCopyOfTransformationMatrix => GetTransform();
  public Matrix4 ConsumeTransform() => TakePendingTransform();
  public Boolean OwnsIndex(UInt32 index) => MatchesPenIndex(index);
  public void Reset() => Render();
  public void AppendDescription(List<String> lines) => AppendInfo(lines);

  /// <summary>The pick id is this copy's own id.</summary>
  public Boolean MatchesLayerIndex(UInt32 id) => MatchesPenIndex(id);
  public Boolean IsSelectedId(UInt32 id) => IsSelected(id);
}
