using System;

namespace FCore.fobject;

/// <summary>The selection names the edit commands use on a linked copy (it has one selected flag).</summary>
public sealed partial class FLinkedCopy
{
  public Boolean IsSelected() => IsSelected(0u);

  /// <summary>Deselects the copy (the name the scene objects use for it, Bag.Finish).</summary>
  public void Finish(UInt32 id) => OnDeselected(id);
}
