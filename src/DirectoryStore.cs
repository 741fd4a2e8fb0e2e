using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SkiaSharp;

/// <summary>
/// The dialog window a panel (PanelBase) is shown in. Controls added with AddItems are stacked top
/// to bottom. Show() shows the window modally. Closing it with the OK result (an OK button's
/// ApplyOkResult) raises Completed, any other close raises Closed; SetCanSave can refuse
/// an OK close, SetCanClose any close.
/// Width and height are set with SetPriority and SetOrder.
/// </summary>
public sealed class DirectoryStore : Form, IPrintMachine
{
    private readonly FlowLayoutPanel content;
    private readonly List<IPersistable> children = new List<IPersistable>();
    private EventHandler completed;
    private EventHandler changed;
    private EventHandler closed;
    private Func<bool> canClose;
    private Func<bool> canSave;
    private bool isChecked;
    private bool selected = true;
    private bool locked;
    private bool buildable;
    private bool active;
    private bool dirty;
    private int layer;
    private int index;

    public DirectoryStore(string title, bool create = true)
    {
        Text = title ?? string.Empty;
        StartPosition = FormStartPosition.CenterParent;
        ShowInTaskbar = false;
        MinimizeBox = false;
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(480, 360);
        content = new FlowLayoutPanel
        {
            Dock = DockStyle.Fill,
            FlowDirection = FlowDirection.TopDown,
            WrapContents = false,
            AutoScroll = true,
            Padding = new Padding(6)
        };
        Controls.Add(content);
        FormClosing += OnFormClosing;
        FormClosed += OnFormClosed;
    }

    private void OnFormClosing(object sender, FormClosingEventArgs e)
    {
        // OK (a button's ApplyOkResult) closes only when the panel's SetCanSave check agrees.
        if ((DialogResult == DialogResult.OK && canSave != null && !canSave()) || (canClose != null && !canClose()))
        {
            e.Cancel = true;
        }
    }

    private void OnFormClosed(object sender, FormClosedEventArgs e)
    {
        if (DialogResult == DialogResult.OK)
        {
            completed?.Invoke(this, EventArgs.Empty);
        }
        else
        {
            closed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>Shows the window modally and returns when it is closed.</summary>
    public new void Show()
    {
        if (Visible)
        {
            Activate();
            return;
        }
        ShowDialog();
    }

    public string GetCaption() => Text;

    public void SetCaption(string caption) => Text = caption ?? string.Empty;

    public bool IsChecked() => isChecked;

    public void SetChecked(bool value) => isChecked = value;

    public void AddItems(List<IPersistable> items)
    {
        if (items != null)
        {
            AddItems(items.ToArray());
        }
    }

    public void AddItems(IPersistable[] items)
    {
        if (items == null)
        {
            return;
        }
        content.SuspendLayout();
        foreach (IPersistable item in items)
        {
            AddChild(item);
        }
        content.ResumeLayout();
    }

    public void AddItems(IToolItem item)
    {
        if (item is Control control)
        {
            content.Controls.Add(control);
        }
    }

    public List<IBindableControl> GetChildren() => children.OfType<IBindableControl>().ToList();

    public void Remove() => Close();

    public string GetName() => Text;

    public void SetName(string name) => Text = name ?? string.Empty;

    public void SetPreview(SKBitmap preview) => SetIcon(preview);

    /// <summary>Enabled windows can be resized.</summary>
    public bool IsEnabled() => FormBorderStyle == FormBorderStyle.Sizable;

    public void SetEnabled(bool value)
    {
        FormBorderStyle = value ? FormBorderStyle.Sizable : FormBorderStyle.FixedDialog;
        MaximizeBox = value;
    }

    /// <summary>Selected windows show their close box.</summary>
    public bool IsSelected() => selected;

    public void SetSelected(bool value)
    {
        selected = value;
        ControlBox = value;
    }

    /// <summary>Locked windows stay on top of the other windows.</summary>
    public bool IsLocked() => locked;

    public void SetLocked(bool value)
    {
        locked = value;
        TopMost = value;
    }

    public bool IsHidden() => !Visible;

    public void SetHidden(bool value) => Visible = !value;

    public bool IsReady() => IsHandleCreated && !IsDisposed;

    public void Reload() => content.PerformLayout();

    public void Redraw() => Refresh();

    public void AddCompletedHandler(EventHandler handler) => completed += handler;

    public void RemoveCompletedHandler(EventHandler handler) => completed -= handler;

    public void AddChangedHandler(EventHandler handler) => changed += handler;

    public void RemoveChangedHandler(EventHandler handler) => changed -= handler;

    public void AddClosedHandler(EventHandler handler) => closed += handler;

    public void RemoveClosedHandler(EventHandler handler) => closed -= handler;

    public bool IsBuildable() => buildable;

    public void SetBuildable(bool value) => buildable = value;

    public Func<bool> GetCanClose() => canClose;

    public void SetCanClose(Func<bool> canClose) => this.canClose = canClose;

    public Func<bool> GetCanSave() => canSave;

    public void SetCanSave(Func<bool> canSave) => this.canSave = canSave;

    public void InvokeAction(Action action)
    {
        if (action == null)
        {
            return;
        }
        if (IsHandleCreated && InvokeRequired)
        {
            Invoke(action);
        }
        else
        {
            action();
        }
    }

    public bool IsActive() => active;

    public void SetActive(bool value) => active = value;

    public void AddChild(IPersistable child)
    {
        if (child == null)
        {
            return;
        }
        children.Add(child);
        if (child is Control control)
        {
            content.Controls.Add(control);
        }
    }

    /// <summary>The client width in pixels.</summary>
    public int GetPriority() => ClientSize.Width;

    public void SetPriority(int value) => ClientSize = new Size(value, ClientSize.Height);

    /// <summary>The client height in pixels.</summary>
    public int GetOrder() => ClientSize.Height;

    public void SetOrder(int value) => ClientSize = new Size(ClientSize.Width, value);

    public int GetLayer() => layer;

    public void SetLayer(int value) => layer = value;

    public int GetIndex() => index;

    public void SetIndex(int value) => index = value;

    public void SetIcon(SKBitmap icon)
    {
        if (icon == null)
        {
            return;
        }
        using (Bitmap bitmap = GraphicsExtensions.ToDrawingBitmap(icon))
        {
            if (bitmap != null)
            {
                Icon = Icon.FromHandle(bitmap.GetHicon());
            }
        }
    }

    public bool IsDirty() => dirty;

    /// <summary>Marking the window dirty raises Changed.</summary>
    public void SetDirty(bool value)
    {
        dirty = value;
        if (value)
        {
            changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public void FBringToFront() => BringToFront();
}
