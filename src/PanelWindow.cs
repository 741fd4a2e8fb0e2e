using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SkiaSharp;

/// <summary>
/// The dialog window a ChartViewBase panel is shown in (its ItemEventArgs model). The panel adds
/// its controls through ISceneNode.AddChildren; they are stacked top to bottom under an optional
/// header text, with a status line at the bottom (DebugShow). Refresh shows the window modally.
/// Closing it with the OK result (an accept button's Activate) runs the Next step and raises the
/// primary change handlers, any other close the secondary ones; the Next step and the close and
/// cancel checks can keep it open.
/// </summary>
public sealed class PanelWindow : Form, ItemEventArgs, ISceneNode
{
    private readonly Label header;
    private readonly FlowLayoutPanel content;
    private readonly Label statusLine;
    private readonly List<Control> children = new List<Control>();
    private EventHandler primaryChanged;
    private EventHandler secondaryChanged;
    private Func<bool> canClose;
    private Func<bool> onNext;
    private Func<bool> onStart;
    private Func<bool> onCancel;
    private bool ready = true;
    private bool expanded = true;
    private bool collapsible;
    private bool initialized;
    private bool closing;

    public PanelWindow(string title, bool resizable = true)
    {
        Text = title ?? string.Empty;
        StartPosition = FormStartPosition.CenterParent;
        ShowInTaskbar = false;
        MinimizeBox = false;
        FormBorderStyle = resizable ? FormBorderStyle.Sizable : FormBorderStyle.FixedDialog;
        ClientSize = new Size(520, 420);
        header = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 0, Padding = new Padding(6, 4, 6, 4) };
        content = new FlowLayoutPanel
        {
            Dock = DockStyle.Fill,
            FlowDirection = FlowDirection.TopDown,
            WrapContents = false,
            AutoScroll = true,
            Padding = new Padding(6)
        };
        statusLine = new Label { Dock = DockStyle.Bottom, Height = 0, AutoSize = false, Padding = new Padding(6, 2, 6, 2) };
        Controls.Add(content);
        Controls.Add(header);
        Controls.Add(statusLine);
        FormClosing += OnFormClosing;
        FormClosed += OnFormClosed;
        content.SizeChanged += (sender, e) => FitChildWidths();
    }

    private void OnFormClosing(object sender, FormClosingEventArgs e)
    {
        bool accepted = DialogResult == DialogResult.OK;
        if (accepted && (!ready || (onStart != null && !onStart()) || !Next()))
        {
            e.Cancel = true;
            return;
        }
        if (!accepted && onCancel != null && !onCancel())
        {
            e.Cancel = true;
            return;
        }
        if (canClose != null && !canClose())
        {
            e.Cancel = true;
            return;
        }
        closing = true;
    }

    private void OnFormClosed(object sender, FormClosedEventArgs e)
    {
        if (DialogResult == DialogResult.OK)
        {
            primaryChanged?.Invoke(this, EventArgs.Empty);
        }
        else
        {
            secondaryChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    private void FitChildWidths()
    {
        int width = Math.Max(50, content.ClientSize.Width - content.Padding.Horizontal - SystemInformation.VerticalScrollBarWidth);
        foreach (Control child in children)
        {
            if (child.Dock == DockStyle.Fill || child.Dock == DockStyle.Top || child.Anchor.HasFlag(AnchorStyles.Right))
            {
                child.Width = width;
            }
        }
    }

    // ItemEventArgs

    public void SetTitle(string title) => Text = title ?? string.Empty;

    /// <summary>Whether accepting (OK) is allowed.</summary>
    public void SetReady(bool value) => ready = value;

    public void SetExpanded(bool value) => expanded = value;

    public void SetCollapsible(bool value)
    {
        collapsible = value;
        MinimizeBox = value;
    }

    public void SetInitialized(bool value) => initialized = value;

    public bool IsExpanded() => expanded;

    public bool IsCollapsible() => collapsible;

    public bool IsInitialized() => initialized;

    public void SetVisible(bool visible) => Visible = visible;

    public void SetHeight(int height) => ClientSize = new Size(ClientSize.Width, height);

    public void SetInteractive(bool interactive) => content.Enabled = interactive;

    public void AllowRemoval(bool allow) => ControlBox = allow;

    public void AddPrimaryChangedHandler(EventHandler handler) => primaryChanged += handler;

    public void AddSecondaryChangedHandler(EventHandler handler) => secondaryChanged += handler;

    public void AddCloseHandler(Func<bool> check) => canClose += check;

    public void AddNextHandler(Func<bool> next) => onNext = next;

    /// <summary>Runs the Next step; true when it went on.</summary>
    public bool Next() => onNext == null || onNext();

    /// <summary>Shows the window modally and returns when it is closed.</summary>
    void ItemEventArgs.Refresh() => ShowModal();

    public void ShowModal()
    {
        if (Visible)
        {
            Activate();
            return;
        }
        closing = false;
        FitChildWidths();
        ShowDialog();
    }

    public void Reload()
    {
        content.PerformLayout();
        FitChildWidths();
    }

    public void FBringToFront() => BringToFront();

    public void DebugShow(string message)
    {
        statusLine.Text = message ?? string.Empty;
        statusLine.Height = string.IsNullOrEmpty(statusLine.Text) ? 0 : 22;
    }

    public void UpdateItem(object item)
    {
        (item as Control)?.Invalidate();
    }

    public void SetHeaderText(string text)
    {
        header.Text = text ?? string.Empty;
        header.Height = string.IsNullOrEmpty(header.Text) ? 0 : 26;
    }

    public string GetHeaderText() => header.Text;

    public bool IsClosing() => closing || IsDisposed;

    public void AddStartHandler(Func<bool> start) => onStart = start;

    public void AddCancelHandler(Func<bool> cancel) => onCancel = cancel;

    public void SetWidth(int width) => ClientSize = new Size(width, ClientSize.Height);

    public void SetMinimumHeight(int height) => MinimumSize = new Size(MinimumSize.Width, height);

    public void RunOnUiThread(Action action)
    {
        if (action == null)
        {
            return;
        }
        if (IsHandleCreated && InvokeRequired)
        {
            BeginInvoke(action);
        }
        else
        {
            action();
        }
    }

    public void SetWindowIcon(SKBitmap image)
    {
        if (image == null)
        {
            return;
        }
        using (Bitmap bitmap = GraphicsExtensions.ToDrawingBitmap(image))
        {
            if (bitmap != null)
            {
                Icon = Icon.FromHandle(bitmap.GetHicon());
            }
        }
    }

    public void SetTopMost(bool topMost) => TopMost = topMost;

    // ISceneNode

    public string GetName() => Text;

    public void SetName(string name) => Text = name ?? string.Empty;

    public bool IsVisible() => Visible;

    public void AddChildren(List<IPropertyBag> items)
    {
        if (items != null)
        {
            AddChildren(items.ToArray());
        }
    }

    public void AddChildren(IPropertyBag[] items)
    {
        if (items == null)
        {
            return;
        }
        content.SuspendLayout();
        foreach (IPropertyBag item in items)
        {
            if (item is Control control)
            {
                AddControl(control);
            }
        }
        content.ResumeLayout();
        FitChildWidths();
    }

    public void AddChildren(ISceneNode child)
    {
        if (child is Control control)
        {
            AddControl(control);
            FitChildWidths();
        }
    }

    private void AddControl(Control control)
    {
        if (control.Dock == DockStyle.Fill)
        {
            control.Dock = DockStyle.None;
            control.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
        }
        children.Add(control);
        content.Controls.Add(control);
    }

    public List<ICaptionedItem> GetChildren() => children.OfType<ICaptionedItem>().ToList();

    public void Reset()
    {
        content.Controls.Clear();
        children.Clear();
    }
}
