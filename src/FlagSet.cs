/*
 * Keeps one boolean per triangle of the first mesh in a render context, addressed by global face
 * index minus that mesh's base index, and tags the set with the context's id. Callers mark faces
 * with SetFlag, test them with GetFlag or IsInRange, and reset them all with ClearFlags.
 */
using System;
using System.Linq;

sealed class FlagSet
{
    Guid id;
    uint baseIndex;
    bool[] flags;

    /// <summary>
    /// Only the first mesh counts, and Enumerable.First throws when the context has no meshes.
    /// </summary>
    public FlagSet(FCore.objects.RenderContext pStl)
    {
        var _frs = pStl.GetMeshes().First();
        SetBaseIndex(_frs.GetBaseIndexValue());
        SetFlags(new bool[_frs.CountTriangles()]);
        SetId(pStl.Id);
    }

    public Guid GetId()
    { return id; }

    public void SetId(Guid pV)
    { id = pV; }

    #region CHEAP FACE SELECTION
    public uint GetBaseIndex()
    { return baseIndex; }

    public void SetBaseIndex(uint pV)
    { baseIndex = pV; }

    public bool[] GetFlags()
    { return flags; }

    public void SetFlags(bool[] pV)
    { flags = pV; }

    public bool IsInRange(uint pFaceIndex)
    {
        if (pFaceIndex < GetBaseIndex())
            return false;

        // With base 100 and 50 triangles, faces 100 to 149 are in range and 150 is not; uint plus
        // int is computed as long, so the sum cannot wrap.
        return pFaceIndex < (GetBaseIndex() + GetFlags().Length);
    }
    public void SetFlag(uint pFaceIndex)
    {
        int _l = (int)(pFaceIndex - GetBaseIndex());
        if (!ArrayExtensions.IsValidIndex(GetFlags(), _l))
            return;

        GetFlags()[_l] = true;
    }
    public bool GetFlag(uint pFaceIndex)
    {
        int _l = (int)(pFaceIndex - GetBaseIndex());
        if (!ArrayExtensions.IsValidIndex(GetFlags(), _l))
            return false;

        return GetFlags()[_l];
    }
    public void ClearFlags()
    {
        // Sets every flag back to false and keeps the array length.
        Array.Clear(GetFlags());
    }
    #endregion
}
