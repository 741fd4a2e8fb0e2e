/*
 * Tracks one boolean flag per triangle id for a single object group, addressed by absolute index
 * starting at a base value taken from the first mesh's pick mask. Callers translate absolute
 * indices with ContainsIndex, then set, test or clear flags.
 */
using System;
using System.Linq;
using FCore.objects;

internal sealed class FlagRange
{
  private Guid _recordId;
  private uint _baseIndex;
  private bool[] _flags;

  public FlagRange(ObjectGroup affectedStl)
  {
    MeshModel meshModel = affectedStl.GetGeometryData().First();
    this.SetBaseIndex(meshModel.GetPickMask());
    this.SetFlags(new bool[meshModel.GetTriangleIdCount()]);
    this.SetRecordId(affectedStl.Id);
  }

  public Guid GetRecordId() => this._recordId;

  public void SetRecordId(Guid value) => this._recordId = value;

  public uint GetBaseIndex() => this._baseIndex;

  public void SetBaseIndex(uint value) => this._baseIndex = value;

  public bool[] GetFlags() => this._flags;

  public void SetFlags(bool[] value) => this._flags = value;

  public bool ContainsIndex(uint targetStart)
  {
    if (targetStart < this.GetBaseIndex())
      return false;
    // The sum is done in long so a base near uint.MaxValue plus the array length cannot wrap; for
    // example, base 4294967290 with 10 flags covers indices up to 4294967299 without overflow.
    return (long) targetStart < (long) this.GetBaseIndex() + this.GetFlags().Length;
  }

  public void MarkIndex(uint index)
  {
    // The offset is relative to the base index; an index below the base wraps in uint and, in an
    // unchecked context, casts to a negative int (base 100, index 99 gives -1) before the bounds
    // check.
    int offset = (int) (index - this.GetBaseIndex());
    if (!ArrayExtensions.IsValidIndex(this.GetFlags(), offset))
      return;
    this.GetFlags()[offset] = true;
  }

  public bool IsMarked(uint index)
  {
    int offset = (int) (index - this.GetBaseIndex());
    if (!ArrayExtensions.IsValidIndex(this.GetFlags(), offset))
      return false;
    return this.GetFlags()[offset];
  }

  public void ClearFlags() => Array.Clear((Array) this.GetFlags());
}
