/*
 * Holds a named group of SliceItem entries with a visibility flag and two integer positions,
 * current_slice and current_support, all kept as plain settable state.
 */
using System.Collections.Generic;

internal sealed class SliceGroup
{
    private string name;
    private bool isVisible;
    /// <summary>
    /// Both ints start at 0 and are not checked against the size of the slice list, which itself
    /// starts null.
    /// </summary>
    private int currentSlice;
    private int currentSupport;
    private System.Collections.Generic.List<SliceItem> slices;
    public string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            this.name = value;
        }
    }
    public bool visible
    {
        get
        {
            return this.isVisible;
        }
        set
        {
            this.isVisible = value;
        }
    }
    public int current_slice
    {
        get
        {
            return this.currentSlice;
        }
        set
        {
            this.currentSlice = value;
        }
    }
    public int current_support
    {
        get
        {
            return this.currentSupport;
        }
        set
        {
            this.currentSupport = value;
        }
    }
    /// <summary>
    /// Returns the stored list itself, so edits made through it change this group.
    /// </summary>
    public System.Collections.Generic.List<SliceItem> slice
    {
        get
        {
            return this.slices;
        }
        set
        {
            this.slices = value;
        }
    }
}
