using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

/// <summary>
/// The LabelControl built by ElementFactory.CreateGroup: a GroupBox whose caption is the group name
/// and whose content control fills it.
/// </summary>
public sealed partial class Group : GroupBox, LabelControl
{
    List<IPersistable> m_children;
    IPersistable m_content;
    string m_tooltip;
    int m_span;
    int m_size;

    public Group(string name, List<IPersistable> children = null)
    {
        Text = name ?? string.Empty;
        m_children = children ?? new List<IPersistable>();
        foreach (var child in m_children)
        {
            if (child is Control control)
                Controls.Add(control);
        }

        Dock = DockStyle.Fill;
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        BackColor = Color.Transparent;
    }

    public void SetContent(IPersistable content)
    {
        if (m_content is Control old)
        {
            Controls.Remove(old);
            m_children.Remove(m_content);
        }

        m_content = content;
        if (content == null)
            return;

        m_children.Add(content);
        if (content is Control control)
        {
            control.Dock = DockStyle.Fill;
            Controls.Add(control);
        }
    }

    public IPersistable GetContent()
        => m_content;

    public List<IPersistable> GetChildren()
        => m_children;

    public void SetChildren(List<IPersistable> children)
        => m_children = children ?? new List<IPersistable>();

    /// <summary>The label of a group is its caption.</summary>
    public string GetLabel()
        => Text;

    public void SetLabel(string label)
        => Text = label ?? string.Empty;

    public string GetTooltip()
        => m_tooltip;

    public void SetTooltip(string tooltip)
        => m_tooltip = tooltip;

    public bool IsActive()
        => Enabled;

    public void SetActive(bool value)
        => Enabled = value;

    public int GetHeight()
        => Height;

    public void SetHeight(int value)
        => Height = value;

    public void SetOrder(int value)
        => Width = value;

    public bool IsVisible()
        => Visible;

    public void SetVisible(bool value)
        => Visible = value;

    public int GetIndent()
        => Location.X;

    public void SetIndent(int value)
        => Location = new Point(value, Location.Y);

    public int GetLevel()
        => Location.Y;

    public void SetLevel(int value)
        => Location = new Point(Location.X, value);

    /// <summary>The number of table columns the group spans when placed in a table layout.</summary>
    public int GetOffset()
        => m_span;

    public void SetOffset(int value)
        => m_span = value;

    public object GetTag()
        => Tag;

    public void SetTag(object tag)
        => Tag = tag;

    public int GetSize()
        => m_size;

    public void SetSize(int value)
        => m_size = value;
}
