/*
 * Holds state for one view: an X, Y, Z offset, an enabled flag, a selected index, page and flag
 * counts, and a map from integer id to BeamNode. Every accessor is a plain get or set with no
 * checks. A negative count, or a selected index that matches no map entry, is stored as given.
 * Values start at zero or false and the map starts empty.
 */
using System.Collections.Generic;

internal sealed class ViewState
{
    private float offsetX;
    private float offsetY;
    private float offsetZ;
    private bool isEnabled;
    private int selectedIndex;
    private int pageCount;
    private int flagCount;

    /// <summary>
    /// The map is a public field created once per instance, so callers add and remove entries on it
    /// directly.
    /// </summary>
    public Dictionary<int, BeamNode> itemsById = new Dictionary<int, BeamNode>();

    public ViewState()
    {
    }

    public float GetOffsetX()
    {
        return offsetX;
    }

    public void SetOffsetX(float value)
    {
        offsetX = value;
    }

    public float GetOffsetY()
    {
        return offsetY;
    }

    public void SetOffsetY(float value)
    {
        offsetY = value;
    }

    public float GetOffsetZ()
    {
        return offsetZ;
    }

    public void SetOffsetZ(float value)
    {
        offsetZ = value;
    }

    public bool GetIsEnabled()
    {
        return isEnabled;
    }

    public void SetIsEnabled(bool value)
    {
        isEnabled = value;
    }

    public int GetSelectedIndex()
    {
        return selectedIndex;
    }

    public void SetSelectedIndex(int value)
    {
        selectedIndex = value;
    }

    public int GetPageCount()
    {
        return pageCount;
    }

    public void SetPageCount(int value)
    {
        pageCount = value;
    }

    public int GetFlagCount()
    {
        return flagCount;
    }

    public void SetFlagCount(int value)
    {
        flagCount = value;
    }
}
