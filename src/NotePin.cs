using SkiaSharp;

/// <summary>
/// Pickable note pin in the viewport: AnchorPoint is the anchor point on the model, LabelPoint the point where
/// the pin's label sits. Moving the pin moves both; dragging the label moves LabelPoint only. IsActive()
/// tells whether the pin is the active one, SetActive sets it.
/// </summary>
internal sealed class NotePin : IPickable
{
    public Vector33 AnchorPoint;

    public Vector33 LabelPoint;

    private bool active;

    private uint pickMask;

    private uint pickFlags;

    public NotePin(Vector33 anchor, Vector33 label)
    {
        AnchorPoint = anchor;
        LabelPoint = label;
    }

    public bool IsActive()
    {
        return active;
    }

    public void SetActive(bool value)
    {
        active = value;
    }

    public uint GetPickMask()
    {
        return pickMask;
    }

    public void SetPickMask(uint value)
    {
        pickMask = value;
    }

    public uint GetPickFlags()
    {
        return pickFlags;
    }

    public void SetPickFlags(uint value)
    {
        pickFlags = value;
    }

    /// <summary>
    /// A pick matches when it lies in [mask, mask + GetPickId()) and was written in the current
    /// render generation.
    /// </summary>
    public bool HasPick(uint pick)
    {
        if (pick < GetPickMask() || pick >= GetPickMask() + GetPickId())
        {
            return false;
        }
        return GetPickFlags() == RenderTarget.generation;
    }

    public int GetPickId()
    {
        return Drawing2.HelperSphere.TriangleCount();
    }

    /// <summary>
    /// Takes a pick id, then renders the label marker with the pick mask as its flags.
    /// </summary>
    public void ClearPick()
    {
        ((IPickable)this).SetPick();
        Drawing2.HelperSphere.DrawMeshWithFlags(LabelPoint, 0.5f, SKColors.Gray, GetPickMask());
    }
}
