/*
 * Hosts property controls in a single full-width column of a WinForms table panel and exposes them
 * as a scene node. AddChildren docks each control to fill, lets a SelectableItem fill its empty
 * cells, and passes every property with the panel's shared tooltip to MouseHandlers.ClearAndAdd. A
 * nested panel is added whole. GetChildren walks the control tree to collect captioned items, and
 * name and visibility are plain fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

public class FileHandleImpl : TableLayoutPanel, ISceneNode
{
    #region getter/settter
    string _showname;
    public string GetName()
    {
        return _showname;
    }

    public void SetName(string name)
    {
        _showname = name;
    }

    bool _visible;
    public bool GetVisible()
    {
        return _visible;
    }

    /// <summary>
    /// Only stores the flag that IsVisible returns; it does not change the control's own Visible
    /// property.
    /// </summary>
    public void SetVisible(bool visible)
    {
        _visible = visible;
    }

    ToolTip _tooltip;

    private ToolTip tooltip
    {
        get { return _tooltip; }
        set { _tooltip = value; }
    }

    event EventHandler _changed;

    public void AddChangedHandler(EventHandler handler)
    {
        _changed += handler;
    }

    public void RemoveChangedHandler(EventHandler handler)
    {
        _changed -= handler;
    }
    #endregion

    public FileHandleImpl(string name, bool visible = false)
    {
        SetName(name);
        SetVisible(visible);
        Dock = DockStyle.Fill;
        Height = 20;
        AutoSize = true;
        //用这个值不然第一个不在中间
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
        ColumnCount = 1;
        this.tooltip = new ToolTip();
        MouseHandlers.InitToolTip(tooltip);
    }

    public void AddChildren(List<IPropertyBag> controls)
    {
        // An empty list returns before layout is suspended, so nothing changes.
        if (controls.Count == 0)
        {
            return;
        }
        SuspendLayout();
        // The foreach casts each IPropertyBag to Control, so every item must be a Control, or an
        // InvalidCastException is thrown.
        foreach (Control item in controls)
        {
            item.Dock = DockStyle.Fill;
            if (item is SelectableItem)
            {
                ((SelectableItem)item).FillEmptyCells();
            }
            Controls.Add(item);
        }
        // Tooltips are wired in a second pass, after all items are in Controls.
        foreach (IPropertyBag property in controls)
        {
            MouseHandlers.ClearAndAdd(tooltip, property);
        }
        ResumeLayout();
    }

    public void AddChildren(params IPropertyBag[] controls)
    {
        AddChildren(controls.ToList<IPropertyBag>());
    }

    public void AddChildren(ISceneNode panel)
    {
        SuspendLayout();
        // The node must be a TableLayoutPanel, or this cast throws.
        TableLayoutPanel table = (TableLayoutPanel)panel;
        table.Dock = DockStyle.Fill;
        Controls.Add(table);
        ResumeLayout();
    }

    #region 获取所有值

    /// <summary>
    /// 收集所有曲性
    /// </summary>
    public List<ICaptionedItem> getallproperty()
    {
        List<ICaptionedItem> controllps = new List<ICaptionedItem>();
        // Results come out in depth-first order of the Controls collections.
        foreach (Control ucc in this.Controls)
        {
            loopablecontrol(controllps, ucc);
        }
        return controllps;
    }

    /// <summary>
    /// 循环检查控件，如果是 ipe 就加入
    /// </summary>
    /// <param name="controllps"></param>
    /// <param name="paren"></param>
    private void loopablecontrol(List<ICaptionedItem> controllps, Control paren)
    {
        //basictable直接加入
        if (paren is ICaptionedItem)
        {
            // Descent stops here, so a captioned item nested inside another captioned item is not
            // collected.
            controllps.Add((ICaptionedItem)paren);
        }
        else//否则继续找basictable
        {
            foreach (Control ucc in paren.Controls)
            {
                loopablecontrol(controllps, ucc);
            }
        }
    }

    #endregion

    public void RefreshControls()
    {
    }

    protected override void Dispose(bool disposing)
    {
        // The tooltip is created in the constructor and disposed before the base panel.
        tooltip.Dispose();
        base.Dispose(disposing);
    }

    public void Reset()
    {
        // Application.DoEvents only processes pending window messages; no state is reset.
        Application.DoEvents();
    }

    // ISceneNode names for the members above.
    public bool IsVisible() => GetVisible();
    public List<ICaptionedItem> GetChildren() => getallproperty();
}
