using System;
using System.Drawing;
using System.Windows.Forms;
using SkiaSharp;

/// <summary>
/// A collapsible side panel of the main window: a header with icon, title, optional tool buttons
/// and an open/close toggle, above one content control. Opening or closing it raises the state
/// changed handlers.
/// </summary>
internal sealed class ToolPanel : UserControl
{
    private const int HeaderHeight = 26;

    private readonly Panel header;
    private readonly PictureBox iconBox;
    private readonly Label titleLabel;
    private readonly ToolStrip tools;
    private readonly Button toggle;
    private readonly Panel body;
    private Control content;
    private bool open = true;
    private int openHeight = 200;
    private EventHandler stateChanged;

    public ToolPanel(string title, SKBitmap icon, bool removable)
    {
        IsRemovable = removable;
        Dock = DockStyle.Top;
        Height = HeaderHeight + openHeight;

        header = new Panel { Dock = DockStyle.Top, Height = HeaderHeight };
        iconBox = new PictureBox { Dock = DockStyle.Left, Width = HeaderHeight, SizeMode = PictureBoxSizeMode.CenterImage };
        titleLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, Text = title ?? string.Empty };
        tools = new ToolStrip { Dock = DockStyle.Right, GripStyle = ToolStripGripStyle.Hidden, AutoSize = true, BackColor = Color.Transparent };
        toggle = new Button { Dock = DockStyle.Right, Width = HeaderHeight, FlatStyle = FlatStyle.Flat, Text = "-" };
        toggle.FlatAppearance.BorderSize = 0;
        toggle.Click += (sender, e) => SetOpen(!open);
        titleLabel.DoubleClick += (sender, e) => SetOpen(!open);
        header.Controls.Add(titleLabel);
        header.Controls.Add(tools);
        header.Controls.Add(toggle);
        header.Controls.Add(iconBox);

        body = new Panel { Dock = DockStyle.Fill };
        Controls.Add(body);
        Controls.Add(header);
        SetIcon(icon);
    }

    /// <summary>Whether the user may remove the panel.</summary>
    public bool IsRemovable { get; set; }

    public bool IsOpen => open;

    /// <summary>Adds a handler run when the panel is opened or closed.</summary>
    public void AddStateChangedHandler(EventHandler handler) => stateChanged += handler;

    /// <summary>Sets whether the panel starts open, without raising the state event.</summary>
    public void SetInitiallyOpen(bool isOpen) => ApplyOpen(isOpen);

    /// <summary>Adds a tool button to the header.</summary>
    public void AddToolButton(ToolStripItem button, ToolStripItemAlignment alignment)
    {
        if (button == null)
        {
            return;
        }
        button.Alignment = alignment;
        tools.Items.Add(button);
    }

    public void SetIcon(SKBitmap icon)
    {
        iconBox.Image = icon == null ? null : GraphicsExtensions.ToDrawingBitmap(icon);
    }

    /// <summary>Replaces the panel's content control.</summary>
    public void SetContent(Control control)
    {
        body.SuspendLayout();
        body.Controls.Clear();
        content = control;
        if (control != null)
        {
            control.Dock = DockStyle.Fill;
            body.Controls.Add(control);
        }
        body.ResumeLayout();
    }

    /// <summary>Runs when the panel is hidden: it closes.</summary>
    public void CloseOnHide() => ApplyOpen(false);

    /// <summary>Ends a batch of layout changes.</summary>
    public void EndLayoutBatch() => ResumeLayout(true);

    public void SetTitle(string title) => titleLabel.Text = title ?? string.Empty;

    /// <summary>Opens or closes the panel and raises the state event when it changes.</summary>
    public void SetOpen(bool show)
    {
        if (show == open)
        {
            return;
        }
        ApplyOpen(show);
        stateChanged?.Invoke(this, EventArgs.Empty);
    }

    public Control GetContent() => content;

    private void ApplyOpen(bool show)
    {
        if (open && !show)
        {
            openHeight = Math.Max(HeaderHeight, Height - HeaderHeight);
        }
        open = show;
        body.Visible = show;
        toggle.Text = show ? "-" : "+";
        Height = show ? HeaderHeight + openHeight : HeaderHeight;
    }
}
