/*
 * Builds a panel whose row 0 holds a toolbar header and row 1 holds one content control, so that
 * clicking the header shows or hides the content. Clicks on the image, the label or the
 * right-aligned arrow button all call SetExpanded with the opposite of the public Expanded field.
 * SetExpanded updates the tooltips and the arrow icon together with Expanded, then raises the
 * handlers added through AddExpandedChanged. When the panel is built with canCollapse false, a
 * plain label replaces the clickable label, the arrow is hidden and SetExpanded does nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SkiaSharp;

public sealed class CollapsiblePanel : TableLayoutPanel
{
    private Control content;

    private ToolStrip toolStrip;

    private ToolStripButton labelButton;

    private ToolStripButton imageButton;

    private ToolStripButton expandButton;

    private EventHandler expandedChanged;

    /// <summary>
    /// Only stored and returned through GetPinned and SetPinned; it does not affect layout or
    /// collapsing here.
    /// </summary>
    private bool pinned;

    public bool Expanded = true;

    private bool collapsible = true;

    public CollapsiblePanel(string text = null, SKBitmap image = null, bool canCollapse = true)
    {
        Dock = DockStyle.Fill;
        AutoSize = true;
        // GrowOnly lets the panel grow to fit its rows but not shrink below its set size when the
        // content is hidden.
        AutoSizeMode = AutoSizeMode.GrowOnly;
        ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        RowCount = 2;
        ColumnCount = 1;

        toolStrip = new ToolStrip();
        toolStrip.GripStyle = ToolStripGripStyle.Hidden;
        // A square icon size from IconCache makes every header image, including buttons added
        // later, scale to the same box.
        toolStrip.ImageScalingSize = new Size(IconCache.GetIconSize(), IconCache.GetIconSize());

        imageButton = new ToolStripButton();
        imageButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        imageButton.Image = GraphicsExtensions.ToDrawingBitmap(image);
        if(canCollapse)
            imageButton.ToolTipText = LocalizedStrings.GetCollapseHint();
        imageButton.Click += OnToggleClick;
        toolStrip.Items.Add(imageButton);

        labelButton = new ToolStripButton();
        labelButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
        if(canCollapse)
            labelButton.ToolTipText = LocalizedStrings.GetCollapseHint();
        labelButton.Click += OnToggleClick;
        toolStrip.Items.Add(labelButton);

        expandButton = new ToolStripButton();
        if(canCollapse)
            expandButton.ToolTipText = LocalizedStrings.GetCollapseHint();
        expandButton.Image = GraphicsExtensions.ToDrawingBitmap(new ExpandIcon(ColorPalette.IconColor).Bitmap);
        expandButton.Visible = collapsible;
        expandButton.Alignment = ToolStripItemAlignment.Right;
        // Has the same effect as OnToggleClick, which the image and label buttons use.
        expandButton.Click += (sender, e) => SetExpanded(!Expanded);
        toolStrip.Items.Add(expandButton);

        Controls.Add(toolStrip, 0, 0);

        // Runs before the non-collapsible branch, so labelButton keeps the text even after it is
        // taken off the strip, and GetLabelText still returns it.
        if(!string.IsNullOrEmpty(text))
            SetLabelText(text);

        collapsible = canCollapse;
        if(!canCollapse)
        {
            toolStrip.Items.Remove(labelButton);
            ToolStripLabel label = new ToolStripLabel(text);
            label.ToolTipText = string.Empty;
            // Index 1 puts the plain label right after imageButton, where labelButton stood.
            toolStrip.Items.Insert(1, label);
            expandButton.Visible = false;
        }

        ToolTipHelper.ConfigureStripToolTip(toolStrip);
    }

    public void AddExpandedChanged(EventHandler handler)
    {
        expandedChanged += handler;
    }

    public void RemoveExpandedChanged(EventHandler handler)
    {
        expandedChanged -= handler;
    }

    public bool GetPinned()
    {
        return pinned;
    }

    public void SetPinned(bool value)
    {
        pinned = value;
    }

    public void AddButton(ToolStripButton button, ToolStripItemAlignment alignment)
    {
        button.Alignment = alignment;
        toolStrip.Items.Add(button);
    }

    public void SetImage(SKBitmap image)
    {
        imageButton.Image = GraphicsExtensions.ToDrawingBitmap(image);
    }

    /// <summary>
    /// Fills cell (0, 1) and replaces only the stored reference, so an earlier content control
    /// stays in Controls unless RemoveContent is called first.
    /// </summary>
    public void SetContent(Control control)
    {
        control.Dock = DockStyle.Fill;
        Controls.Add(control, 0, 1);
        content = control;
    }

    public void RemoveContent()
    {
        // Two controls means the strip plus the content, and the content is at index 1 because it
        // was added after the strip; content must have been set, since it is disposed without a
        // null check.
        if(Controls.Count == 2)
            Controls.RemoveAt(1);
        content.Dispose();
        content = null;
    }

    public Control GetContent()
    {
        return content;
    }

    public void SuspendContentLayout()
    {
        content?.SuspendLayout();
    }

    public void ResumeContentLayout()
    {
        content?.ResumeLayout();
    }

    public string GetLabelText()
    {
        return labelButton.Text;
    }

    public void SetLabelText(string text)
    {
        labelButton.Text = text;
    }

    /// <summary>
    /// Does nothing at all when the panel is not collapsible, so Expanded stays true and no handler
    /// fires; with no content, only the tooltips and icon change.
    /// </summary>
    public void SetExpanded(bool expanded)
    {
        if(!collapsible)
            return;

        if(content != null)
            content.Visible = expanded;

        if(!expanded)
        {
            labelButton.ToolTipText = LocalizedStrings.GetExpandHint();
            expandButton.ToolTipText = LocalizedStrings.GetExpandHint();
            imageButton.ToolTipText = LocalizedStrings.GetExpandHint();
        }
        else
        {
            labelButton.ToolTipText = LocalizedStrings.GetCollapseHint();
            expandButton.ToolTipText = LocalizedStrings.GetCollapseHint();
            imageButton.ToolTipText = LocalizedStrings.GetCollapseHint();
        }

        Expanded = expanded;
        // Shows ExpandIcon while expanded and DropdownArrowIcon while collapsed, both taken from
        // IconCache.
        expandButton.Image = Expanded
            ? GraphicsExtensions.ToDrawingBitmap(IconCache.GetIcon(typeof(ExpandIcon), null))
            : GraphicsExtensions.ToDrawingBitmap(IconCache.GetIcon(typeof(DropdownArrowIcon), null));
        // Fires after Expanded and the icon are updated, so handlers read the new state; it fires
        // even when the value did not change.
        expandedChanged?.Invoke(this, EventArgs.Empty);
    }

    private void OnToggleClick(object sender, EventArgs e)
    {
        SetExpanded(!Expanded);
    }
}
