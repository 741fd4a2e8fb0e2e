/*
 * Holds the settings of one image blur value as mutable properties, each backed by its own private
 * field with no validation, so any value, including null, is stored and returned unchanged.
 */
using System.Collections.Generic;

sealed class ImageBlurPixelValue
{
    private string valueType;
    private int current;
    private int defaultVal;
    private string tooltipText;
    private string displayName;
    private bool isVisible;
    private bool isEnabled;
    /// <summary>
    /// Both lists stay null until assigned, and the setters keep the caller's list reference, so
    /// later changes to that list show through here.
    /// </summary>
    private List<string> showItems;
    private List<string> valueItems;

    public string ValueType {
        get { return valueType; }
        set { valueType = value; }
    }

    public int currentvalue
    {
        get { return current; }
        set { current = value; }
    }
    public int defaultvalue
    {
        get { return defaultVal; }
        set { defaultVal = value; }
    }
    public string tooltip
    {
        get { return tooltipText; }
        set { tooltipText = value; }
    }
    public string showname
    {
        get { return displayName; }
        set { displayName = value; }
    }
    public bool visible
    {
        get { return isVisible; }
        set { isVisible = value; }
    }

    public bool enable
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }
    public List<string> showlist
    {
        get { return showItems; }
        set { showItems = value; }
    }
    public List<string> valuelist
    {
        get { return valueItems; }
        set { valueItems = value; }
    }
}
