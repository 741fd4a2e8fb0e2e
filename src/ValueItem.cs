using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Drop-down list of objects of type T, shown by their Name property when they have one, otherwise
/// by ToString(). The change handler given to the constructor runs when the user or code changes
/// the selection.
/// </summary>
public sealed class ValueItem<T> : ComboBox, MachineSelectorBase<T>, IPersistable
{
    private List<T> objects = new List<T>();
    private string tooltipText = string.Empty;
    private readonly ToolTip toolTip = new ToolTip();
    private int level;
    private int indent;
    private int offset;
    private int size;
    private object tag;

    public ValueItem(EventHandler onChanged, string name, string description = null)
    {
        Name = name ?? string.Empty;
        DropDownStyle = ComboBoxStyle.DropDownList;
        Width = 200;
        if (!string.IsNullOrEmpty(description))
        {
            SetTooltip(description);
        }
        if (onChanged != null)
        {
            SelectedIndexChanged += onChanged;
        }
    }

    public List<T> FObjects
    {
        get => new List<T>(objects);
        set
        {
            T selected = FSelectedObject;
            bool hadSelection = SelectedIndex >= 0;
            objects = value == null ? new List<T>() : new List<T>(value);
            BeginUpdate();
            Items.Clear();
            foreach (T item in objects)
            {
                Items.Add(DisplayText(item));
            }
            EndUpdate();
            // A new list with nothing selected before selects its first entry (as a bound list does).
            int index = hadSelection ? objects.IndexOf(selected) : (objects.Count > 0 ? 0 : -1);
            SelectedIndex = index;
        }
    }

    public T FSelectedObject
    {
        get => SelectedIndex >= 0 && SelectedIndex < objects.Count ? objects[SelectedIndex] : default;
        set => SelectedIndex = value == null ? -1 : objects.IndexOf(value);
    }

    public void AddSelectionChanged(EventHandler handler)
    {
        SelectedIndexChanged += handler;
    }

    public void RemoveSelectionChanged(EventHandler handler)
    {
        SelectedIndexChanged -= handler;
    }

    private static string DisplayText(T item)
    {
        if (item == null)
        {
            return string.Empty;
        }
        var nameProperty = item.GetType().GetProperty("Name", typeof(string));
        if (nameProperty != null && nameProperty.GetIndexParameters().Length == 0)
        {
            string text = nameProperty.GetValue(item) as string;
            if (!string.IsNullOrEmpty(text))
            {
                return text;
            }
        }
        return item.ToString();
    }

    public string GetLabel() => Name;

    public void SetLabel(string label) => Name = label;

    public string GetTooltip() => tooltipText;

    public void SetTooltip(string tooltip)
    {
        tooltipText = tooltip ?? string.Empty;
        toolTip.SetToolTip(this, tooltipText);
    }

    public bool IsActive() => Enabled;

    public void SetActive(bool value) => Enabled = value;

    public int GetHeight() => Height;

    public void SetHeight(int value) => Height = value;

    /// <summary>Sets the width (the pair of GetWidth in the controls of this program).</summary>
    public void SetOrder(int value) => Width = value;

    public bool IsVisible() => Visible;

    public void SetVisible(bool value) => Visible = value;

    public int GetIndent() => indent;

    public void SetIndent(int value) => indent = value;

    public int GetLevel() => level;

    public void SetLevel(int value) => level = value;

    public int GetOffset() => offset;

    public void SetOffset(int value) => offset = value;

    public object GetTag() => tag;

    public void SetTag(object value) => tag = value;

    public int GetSize() => size;

    public void SetSize(int value) => size = value;
}
