using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using SkiaSharp;

public partial class MainForm : Form, IItemCollection
{
    private TableLayoutPanel toolPanelsLayout;
    private Panel toolPanelsScroller;
    private SplitterPanel viewportPanel;
    private SplitterPanel toolPanelsHost;
    private GlView glView;
    private EventHandler? shownHandlers;
    private EventHandler? resizeHandlers;
    private EventHandler? keyHandlers;
    private EventHandler? fileDropHandlers;
    private readonly List<ToolPanel> toolPanels = new();
    private ToolStrip? leftToolStrip;
    private static Cursor handPanCursor;
    private static Cursor moveCursor;
    private static Cursor slideXCursor;
    private static Cursor fallCursor;
    private static Cursor offCursor;
    private static Cursor onCursor;
    private IContainer components;

    public MainForm()
    {
        KeyPreview = true;
        InitializeComponent();
        InitStandardCursors();
        SuspendLayout();
        if (AppSettings.GetAppSettings().ToolPanelsOnLeft)
        {
            toolPanelsHost = panelToolbeltSplitContainer.Panel1;
            viewportPanel = panelToolbeltSplitContainer.Panel2;

            var oldMin1 = panelToolbeltSplitContainer.Panel1MinSize;
            var oldMin2 = panelToolbeltSplitContainer.Panel2MinSize;

            panelToolbeltSplitContainer.SplitterDistance = panelToolbeltSplitContainer.Width - panelToolbeltSplitContainer.SplitterDistance;
            if (panelToolbeltSplitContainer.FixedPanel == FixedPanel.Panel2)
            {
                panelToolbeltSplitContainer.FixedPanel = FixedPanel.Panel1;
            }
            else if (panelToolbeltSplitContainer.FixedPanel == FixedPanel.Panel1)
            {
                panelToolbeltSplitContainer.FixedPanel = FixedPanel.Panel2;
            }
            
            panelToolbeltSplitContainer.Panel1MinSize = oldMin2;
            panelToolbeltSplitContainer.Panel2MinSize = oldMin1;
        }
        else
        {
            toolPanelsHost = panelToolbeltSplitContainer.Panel2;
            viewportPanel = panelToolbeltSplitContainer.Panel1;
        }

        Icon = WindowIconHelper.ToIcon(ThemeConfig.GetLogoBitmap());
        Name = ThemeConfig.GetTitleLabel();
        Text = ThemeConfig.GetTitleLabel();
        toolPanelsLayout = new TableLayoutPanel();
        toolPanelsLayout.Dock = DockStyle.Fill;
        toolPanelsLayout.AutoSize = true;
        toolPanelsLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        toolPanelsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

        toolPanelsLayout.Dock = DockStyle.Top;
        toolPanelsLayout.AutoSize = true;
        toolPanelsLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        toolPanelsLayout.AutoScroll = false;

        toolPanelsScroller = new Panel();
        toolPanelsScroller.Dock = DockStyle.Fill;
        toolPanelsScroller.AutoScroll = true;
        toolPanelsScroller.AutoSize = false;
        toolPanelsScroller.Controls.Add(toolPanelsLayout);
        toolPanelsHost.Controls.Add(toolPanelsScroller);
        glView = (GlView)AppHost.Locator.__n6aa9ff5cef853b07f9fab4ff(SettingsHelper.GetAntiAliasingSamples(AppSettings.GetAppSettings()));
        viewportPanel.Controls.Add(glView);
        glView.BringToFront();
        ResumeLayout();
    }

    public void AddItemAddedHandler(EventHandler handler)
    {
        var newly = shownHandlers;
        var previously = default(EventHandler);
        do {
            previously = newly;
            var after = (EventHandler)Delegate.Combine(previously, handler);
            newly = Interlocked.CompareExchange(ref shownHandlers, after, previously);
        } while (!ReferenceEquals(newly, previously));
    }

    public void RemoveItemAddedHandler(EventHandler handler)
    {
        var newly = shownHandlers;
        var previously = default(EventHandler);
        do {
            previously = newly;
            var after = (EventHandler?)Delegate.Remove(previously, handler);
            newly = Interlocked.CompareExchange(ref shownHandlers, after, previously);
        } while (!ReferenceEquals(newly, previously));
    }

    public void AddItemsChangedHandler(EventHandler handler)
    {
        var newly = resizeHandlers;
        var previously = default(EventHandler);
        do {
            previously = newly;
            var after = (EventHandler)Delegate.Combine(previously, handler);
            newly = Interlocked.CompareExchange(ref resizeHandlers, after, previously);
        } while (!ReferenceEquals(newly, previously));
    }

    public void RemoveItemsChangedHandler(EventHandler handler)
    {
        var newly = resizeHandlers;
        var previously = default(EventHandler);
        do {
            previously = newly;
            var after = (EventHandler?)Delegate.Remove(previously, handler);
            newly = Interlocked.CompareExchange(ref resizeHandlers, after, previously);
        } while (!ReferenceEquals(newly, previously));
    }

    public void AddItemRemovedHandler(EventHandler handler)
    {
        var newly = keyHandlers;
        var previously = default(EventHandler);
        do {
            previously = newly;
            var after = (EventHandler)Delegate.Combine(previously, handler);
            newly = Interlocked.CompareExchange(ref keyHandlers, after, previously);
        } while (!ReferenceEquals(newly, previously));
    }

    public void RemoveItemRemovedHandler(EventHandler handler)
    {
        var newly = keyHandlers;
        var previously = default(EventHandler);
        do {
            previously = newly;
            var after = (EventHandler?)Delegate.Remove(previously, handler);
            newly = Interlocked.CompareExchange(ref keyHandlers, after, previously);
        } while (!ReferenceEquals(newly, previously));
    }

    public void AddSelectionChangedHandler(EventHandler handler)
    {
        var newly = fileDropHandlers;
        var previously = default(EventHandler);
        do {
            previously = newly;
            var after = (EventHandler)Delegate.Combine(previously, handler);
            newly = Interlocked.CompareExchange(ref fileDropHandlers, after, previously);
        } while (!ReferenceEquals(newly, previously));
    }

    public void RemoveSelectionChangedHandler(EventHandler handler)
    {
        var newly = fileDropHandlers;
        var previously = default(EventHandler);
        do {
            previously = newly;
            var after = (EventHandler?)Delegate.Remove(previously, handler);
            newly = Interlocked.CompareExchange(ref fileDropHandlers, after, previously);
        } while (!ReferenceEquals(newly, previously));
    }

    public string Code() => Text;

    public void SetCode(string value) => Text = value;

    public IPrinterControl History() => glView;

    private void OnPanelStateChanged(object? sender, EventArgs e)
    {
    }

    public void InvokeAction(Action action)
    {
        if (InvokeRequired)
        {
            if (IsHandleCreated && !IsDisposed)
            {
                Invoke(action);
            }
        }
        else
        {
            action();
        }
    }

    public void SetModified(bool visible)
    {
        if (toolStripContainer != null)
        {
            toolStripContainer.TopToolStripPanel.Visible = visible;
        }

        var panel = FindPanel(ItemKind2.Toolbelt);
        if (panel != null)
        {
            panel.Visible = visible;
        }
    }

    public void AddItems(List<IProfileItem> items, string category, string title)
    {
        var menu = new ToolStripMenuItem();
        menu.Text = title;
        menu.Tag = title;
        foreach (var item in items)
        {
            if (!item.IsLocked())
            {
                continue;
            }

            menu.DropDownItems.Add(CreateMenuItem(item));
            if (item.IsReadOnly())
            {
                menu.DropDownItems.Add(new ToolStripSeparator());
            }
        }

        if (menu.HasDropDownItems)
        {
            mainMenuStrip.Items.Add(menu);
        }


        if (!toolStripContainer.TopToolStripPanel.Controls.Contains(mainMenuStrip))
        {
            toolStripContainer.TopToolStripPanel.Controls.Add(mainMenuStrip);
        }
    }

    public void RemoveItems(List<IProfileItem> items, string toolTip) {
        var leftPanel = toolStripContainer.LeftToolStripPanel;
        if (leftToolStrip == null) {
            leftToolStrip = new ToolStrip();
            leftToolStrip.GripStyle = ToolStripGripStyle.Hidden;
        }

        var dropDown = new ToolStripDropDownButton();
        foreach (var item in items) {
            var bitmap = item.GetPreviewImage(null);
            if (item.IsLocked() && bitmap != null) {
                dropDown.DropDownItems.Add(CreateToolButton(item, TypeHelper.GetIconSize()));
            }

            if (item.IsDirty()) {
                if (bitmap != null) {
                    dropDown.Image = BitmapConverter.ToDrawingImage(bitmap)!;
                }

                dropDown.ToolTipText = toolTip;
            }
        }

        leftToolStrip.Items.Add(dropDown);
        if (leftToolStrip.Items.Count > 0 && !leftPanel.Controls.Contains(leftToolStrip)) {
            leftPanel.Controls.Add(leftToolStrip);
        }
    }

    public void MoveItems(List<IProfileItem> items, string category, string title) {
        var topPanel = toolStripContainer.TopToolStripPanel;
        var strip = new ToolStrip();
        MouseHandlers.ConfigureStripToolTip(strip);
        strip.ImageScalingSize = new Size(TypeHelper.GetIconSize(), TypeHelper.GetIconSize());
        strip.GripStyle = ToolStripGripStyle.Hidden;
        foreach (var item in items) {
            var bitmap = item.GetPreviewImage(null);
            if (item.IsLocked() && bitmap != null) {
                strip.Items.Add(CreateToolButton(item, TypeHelper.GetIconSize()));
            }
        }

        if (strip.Items.Count > 0) {
            topPanel.Controls.Add(strip);
        }
    }

    public ToolStripButton CreateToolButton(IProfileItem item, int size) {
        var button = new ToolStripButton();
        var bitmap = item.GetPreviewImage(null);
        if (bitmap != null) {
            button.Image = BitmapConverter.ToDrawingImage(bitmap)!;
            button.DisplayStyle = ToolStripItemDisplayStyle.Image;
            button.ImageScaling = ToolStripItemImageScaling.SizeToFit;
        }

        if (item.GetDescriptionText() != null) {
            button.ToolTipText = item.GetDescriptionText();
        }

        button.Enabled = item.IsEnabled();

        button.Click += (sender, e) => item.RunCommand();

        button.Checked = item.IsVisible();
        button.Visible = item.IsExpanded();

        button.Tag = item.GetCommandId();

        var callbacks = new CallbackSet {
            OnSelectionChanged = b => button.Checked = b,
            OnEnabledChanged = b => button.Visible = b,
            OnVisibilityChanged = b => button.Enabled = b,
            OnImageReady = b => button.Image = BitmapConverter.ToDrawingImage(b)!
        };

        item.Entries().Add(callbacks);
        return button;
    }

    public ToolStripMenuItem CreateMenuItem(IProfileItem item) {
        var menuItem = new ToolStripMenuItem(item.Code());
        var bitmap = item.GetPreviewImage(null);
        if (bitmap != null) {
            menuItem.Image = BitmapConverter.ToDrawingImage(bitmap)!;
        }

        if (item.GetDescriptionText() != null && !item.Code().Equals(item.GetDescriptionText())) {
            menuItem.MouseEnter += (sender, e) => {
                if (sender is ToolStripMenuItem hovered) {
                    toolTip.SetToolTip(hovered.Owner, item.GetDescriptionText());
                }
            };
        }

        menuItem.Tag = item.GetCommandId();
        menuItem.Enabled = item.IsEnabled();

        menuItem.Click += (sender, e) => item.RunCommand();

        menuItem.Checked = item.IsVisible();
        if (item.Shortcut() != default) {
            menuItem.ShowShortcutKeys = true;
            if (item.IsSelected()) {
                menuItem.ShortcutKeyDisplayString = EnumText.ToDisplayString(item.Shortcut());
            }
            else {
                try {
                    menuItem.ShortcutKeys = (Keys)AppHost.GetKeyConverter().ConvertToKeys(item.Shortcut());
                }
                catch (Exception e) {
                    DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582430626) + e.Message);
                }
            }
        }

        menuItem.Visible = item.IsExpanded();

        var children = item.Children();
        if (children.Count > 0) {
            foreach (var child in children) {
                var subItem = new ToolStripMenuItem(child.Title, BitmapConverter.ToDrawingImage(child.Thumbnail));

                subItem.Click += (sender, e) => {
                    var args = new FileOpenedEventArgs();
                    args.SetValue(child.Description);
                    item.RunCommand(args);
                };

                subItem.ToolTipText = child.Description;
                menuItem.DropDownItems.Add(subItem);
            }
        }

        var callbacks = new CallbackSet {
            OnSelectionChanged = b => menuItem.Checked = b,
            OnEnabledChanged = b => menuItem.Visible = b,
            OnVisibilityChanged = b => menuItem.Enabled = b,
            OnImageReady = b => menuItem.Image = BitmapConverter.ToDrawingImage(b)!,
            OnItemsReady = entries => {
                menuItem.DropDownItems.Clear();
                foreach (var child in entries) {
                    var subItem = new ToolStripMenuItem(child.Title, BitmapConverter.ToDrawingImage(child.Thumbnail));
                    subItem.Click += (sender, e) => {
                        var args = new FileOpenedEventArgs();
                        args.SetValue(child.Description);
                        item.RunCommand(args);
                    };
                    subItem.ToolTipText = child.Description;
                    menuItem.DropDownItems.Add(subItem);
                }
            }
        };

        item.Entries().Add(callbacks);


        return menuItem;
    }

    public void Clear() {
        if (!AppSettings.GetAppSettings().ToolPanelsOnLeft) {
            panelToolbeltSplitContainer.Panel2Collapsed = !panelToolbeltSplitContainer.Panel2Collapsed;
        }
        else {
            panelToolbeltSplitContainer.Panel1Collapsed = !panelToolbeltSplitContainer.Panel1Collapsed;
        }
    }

    public static Cursor CursorFor(CursorKind kind) {
        if (kind == CursorKind.Off) {
            return offCursor;
        }

        if (kind == CursorKind.On) {
            return onCursor;
        }

        return offCursor;
    }

    public void SetImage(SKBitmap? bitmap = null) {
        if (bitmap != null) {
            int centerX = bitmap.Width / 2;
            int centerY = bitmap.Height / 2;

            offCursor = (Cursor)AppHost.GetPlatformServices().__n9f16e6d78880b03eb1a26e8b(bitmap, centerX, centerY);
            onCursor = offCursor;
        }
        else {
            offCursor = Cursors.Default;
            onCursor = Cursors.Hand;
        }
    }

    public void ApplyStyle(CursorKind kind) {
        if (!IsHandleCreated) {
            return;
        }

        var cursor = Cursors.Default;
        if (kind == CursorKind.On) {
            cursor = Cursors.Hand;
        }

        if (kind == CursorKind.Wait) {
            cursor = Cursors.WaitCursor;
        }

        if (kind == CursorKind.HandPan) {
            cursor = handPanCursor;
        }

        if (kind == CursorKind.CursorMove) {
            cursor = moveCursor;
        }

        if (kind == CursorKind.SlideX) {
            cursor = slideXCursor;
        }

        if (kind == CursorKind.Fall) {
            cursor = fallCursor;
        }

        Profiler.RunOnUiThread(() => Cursor = cursor);
    }

    private void InitStandardCursors() {
        offCursor = Cursors.Default;
        onCursor = Cursors.Hand;
        try {
            handPanCursor = (Cursor)AppHost.GetPlatformServices().__n9f16e6d78880b03eb1a26e8b(TypeHelper.GetIcon(typeof(CornerMarkIcon), 24), 0, 0);
            slideXCursor = (Cursor)AppHost.GetPlatformServices().__n9f16e6d78880b03eb1a26e8b(TypeHelper.GetIcon(typeof(SlideXCursorIcon), 24), 0, 0);
            fallCursor = (Cursor)AppHost.GetPlatformServices().__n9f16e6d78880b03eb1a26e8b(TypeHelper.GetIcon(typeof(FallCursorIcon), 24), 0, 0);
            moveCursor = (Cursor)AppHost.GetPlatformServices().__n9f16e6d78880b03eb1a26e8b(TypeHelper.GetIcon(typeof(MoveCursorIcon), 24), 0, 0);
        } catch (Exception) {
            handPanCursor = Cursors.SizeAll;
            moveCursor = Cursors.NoMove2D;
            slideXCursor = Cursors.HSplit;
            fallCursor = Cursors.VSplit;
        }
    }

    public void OpenKind(ItemKind2 kind, bool show, bool hideOthers = false) {
        SuspendLayout();
        foreach (var panel in toolPanels) {
            panel.SuspendLayout();
        }

        if (hideOthers) {
            foreach (var panel in toolPanels) {
                panel.SetOpen(false);
            }
        }

        var target = FindPanel(kind);
        if (target != null) {
            if (show) {
                target.Visible = true; //ensure visibility
            }

            target.SetOpen(show);
        }

        foreach (var panel in toolPanels) {
            panel.EndLayoutBatch();
        }

        ResumeLayout();
    }

    public void RenameItem(ItemKind2 kind, string title) {
        var panel = FindPanel(kind);
        panel?.SetTitle(title);
    }

    public void SetIcon(ItemKind2 kind, SKBitmap icon) {
        var panel = FindPanel(kind);
        panel?.SetIcon(icon);
    }

    public void ConfigureItem(ItemKind2 kind, ISceneNode content) {
        var panel = FindPanel(kind);
        if (panel != null) {
            var handle = (FileHandleImpl)content;
            handle.Dock = DockStyle.Fill;
            panel.SetContent(handle);
        }
    }

    public void CreateItem(ItemKind2 kind, ISceneNode content, Type iconType, string title, bool isOpen = true, bool visible = true, bool option = false) {
        SuspendLayout();
        var panel = new ToolPanel(title, TypeHelper.GetIcon(iconType, null), true);
        panel.SetInitiallyOpen(isOpen);
        panel.Visible = visible;
        panel.Tag = kind;
        panel.AddStateChangedHandler(OnPanelStateChanged);
        if (content != null) {
            var handle = (FileHandleImpl)content;
            handle.Dock = DockStyle.Fill;
            panel.SetContent(handle);
        }

        toolPanels.Add(panel);
        toolPanelsLayout.Controls.Add(panel);
        ResumeLayout();
    }

    public void SelectItem(IProfileItem item) {
        var button = CreateToolButton(item, TypeHelper.GetIconSize());
        FindPanel(ItemKind2.Toolbelt)!.AddToolButton(button, ToolStripItemAlignment.Left);
    }

    private ToolPanel? FindPanel(ItemKind2 kind) {
        foreach (var panel in toolPanels) {
            if (panel.Tag == null) {
                continue;
            }

            if ((ItemKind2)panel.Tag == kind) {
                return panel;
            }
        }

        return null;
    }

    public bool CanRemove(ItemKind2 kind) {
        var panel = FindPanel(kind);
        if (panel == null) {
            return false;
        }

        return panel.IsRemovable;
    }

    public void HidePanel(ItemKind2 kind) {
        var panel = FindPanel(kind);
        if (panel != null) {
            panel.Visible = false;
            panel.CloseOnHide();
        }
    }

    public bool HasChanges() {
        if (viewportPanel.ContainsFocus) {
            return true;
        }

        var partList = FindPanel(ItemKind2.PartList);
        if (partList != null) {
            if (partList.ContainsFocus) {
                return true;
            }
        }

        return false;
    }

    public new nint Handle() {
        var handle = base.Handle;
        return handle;
    }

    private void OnFormShown(object? sender, EventArgs e) {
        MouseHandlers.ConfigureToolTip(toolTip);
        shownHandlers!.Invoke(this, EventArgs.Empty);
    }

    private void OnDragEnter(object? sender, DragEventArgs e) {
        if (e.Data!.GetDataPresent(DataFormats.FileDrop)) {
            e.Effect = DragDropEffects.Copy;
        }
    }

    private void OnDragDrop(object? sender, DragEventArgs e) {
        var files = (string[]?)e.Data!.GetData(DataFormats.FileDrop);
        fileDropHandlers!.Invoke(files, EventArgs.Empty);
    }

    private void HandleKeyDown(object? sender, KeyEventArgs e) {
        AppSettings.SetControlDown(e.Control);
        AppSettings.SetAltDown(e.Alt);
        AppSettings.SetShiftDown(e.Shift);
        SceneState.SetOverlayVisible(e.Control);
        SceneState.SetPreviewVisible(e.Shift);
    }

    private void HandleKeyUp(object? sender, KeyEventArgs e) {
        AppSettings.SetAltDown(e.Alt);
        AppSettings.SetControlDown(e.Control);
        AppSettings.SetShiftDown(e.Shift);
        SceneState.SetOverlayVisible(e.Control);
        SceneState.SetPreviewVisible(e.Shift);
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
        var keyCode = keyData & Keys.KeyCode;
        var modifiers = keyData & Keys.Modifiers;
        var ctrl = (modifiers & Keys.Control) == Keys.Control;
        var alt = (modifiers & Keys.Alt) == Keys.Alt;
        var shift = (modifiers & Keys.Shift) == Keys.Shift;
        var key = AppHost.GetKeyConverter().ConvertToFKey((int)keyCode, ctrl, alt, shift, false);
        keyHandlers!.Invoke(key, EventArgs.Empty);
        var handled = base.ProcessCmdKey(ref msg, keyData);
        return handled;
    }

    [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.Demand, Name="FullTrust")]

    protected override void WndProc(ref Message msg) {
        if (FCore.fcode.ui.SiApp.IsSpaceMouseMessage(msg.Msg)) {
            var spaceMouseEvent = new FCore.fcode.ui.SiApp.dje_zBVWC4BM8W3BSB3Q_ejd();
            FCore.fcode.ui.SiApp.SiGetEventWinInit(spaceMouseEvent, msg.Msg, msg.WParam, msg.LParam);
            AppHost.ajpy()?.pdd?.aagh(spaceMouseEvent);
        }

        base.WndProc(ref msg);
    }

    private void OnFormResize(object? sender, EventArgs e) {
        resizeHandlers!.Invoke(this, EventArgs.Empty);
        if (WindowState == FormWindowState.Minimized) {
            WindowCommander.SendCommand(1124);
        }
        else if (WindowState == FormWindowState.Maximized) {
            WindowCommander.SendCommand(1125);
        }
        else if (WindowState == FormWindowState.Normal) {
            WindowCommander.SendCommand(1126);
        }
    }

    protected override void Dispose(bool disposing) {
        if (disposing && components != null) {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent() {
        components = new System.ComponentModel.Container();
        _ = new ComponentResourceManager(typeof(MainForm));
        mainMenuStrip = new MenuStrip();
        panelToolbeltSplitContainer = new SplitContainer();
        checkBoxColumn = new DataGridViewCheckBoxColumn();
        textBoxColumn1 = new DataGridViewTextBoxColumn();
        textBoxColumn2 = new DataGridViewTextBoxColumn();
        textBoxColumn3 = new DataGridViewTextBoxColumn();
        buttonColumn = new DataGridViewButtonColumn();

        toolTip = new ToolTip(components);
        toolStripContainer = new ToolStripContainer();
        ((ISupportInitialize)panelToolbeltSplitContainer).BeginInit();
        panelToolbeltSplitContainer.SuspendLayout();

        toolStripContainer.ContentPanel.SuspendLayout();
        toolStripContainer.SuspendLayout();
        SuspendLayout();

        mainMenuStrip.Dock = DockStyle.None;
        mainMenuStrip.Location = new Point(0, 0);
        mainMenuStrip.Name = ResourceStrings.GetString(1582430847);
        mainMenuStrip.Size = new Size(100, 24);
        mainMenuStrip.TabIndex = 9;
        mainMenuStrip.Text = ResourceStrings.GetString(1582430847);

        panelToolbeltSplitContainer.Dock = DockStyle.Fill;
        panelToolbeltSplitContainer.FixedPanel = FixedPanel.Panel2;
        panelToolbeltSplitContainer.Location = new Point(0, 0);
        panelToolbeltSplitContainer.Name = ResourceStrings.GetString(1582430830);

        panelToolbeltSplitContainer.Panel2.AutoScroll = true;
        panelToolbeltSplitContainer.Panel2MinSize = 350;
        panelToolbeltSplitContainer.Size = new Size(1195, 1036);
        panelToolbeltSplitContainer.SplitterDistance = 591;
        panelToolbeltSplitContainer.SplitterWidth = 6;
        panelToolbeltSplitContainer.TabIndex = 74;

        checkBoxColumn.Name = ResourceStrings.GetString(1582430740);
        textBoxColumn1.Name = ResourceStrings.GetString(1582406549);
        textBoxColumn2.Name = ResourceStrings.GetString(1582430730);
        textBoxColumn3.Name = ResourceStrings.GetString(1582382783);
        buttonColumn.Name = ResourceStrings.GetString(1582430777);

        toolStripContainer.ContentPanel.AutoScroll = true;
        toolStripContainer.ContentPanel.Controls.Add(panelToolbeltSplitContainer);
        toolStripContainer.ContentPanel.Size = new Size(1195, 1036);
        toolStripContainer.Dock = DockStyle.Fill;
        toolStripContainer.Location = new Point(0, 0);
        toolStripContainer.Name = ResourceStrings.GetString(1582430766);
        toolStripContainer.RightToolStripPanelVisible = false;
        toolStripContainer.Size = new Size(1195, 1061);
        toolStripContainer.TabIndex = 0;
        toolStripContainer.Text = ResourceStrings.GetString(1582430766);

        AllowDrop = true;
        AutoScaleMode = AutoScaleMode.None;
        ClientSize = new Size(1195, 1061);
        Controls.Add(toolStripContainer);
        MainMenuStrip = mainMenuStrip;
        Name = ResourceStrings.GetString(1582430928);
        RightToLeft = RightToLeft.No;
        StartPosition = FormStartPosition.CenterScreen;
        Text = ResourceStrings.GetString(1582514234);
        WindowState = FormWindowState.Maximized;
        FormClosing += (_, e) => {
            if (!CommandRegistry.Exit.IsSaveStarted && CommandRegistry.Exit.TrySaveAndExit()) {
                e.Cancel = true;
            }
        };

        Shown += OnFormShown;
        DragDrop += OnDragDrop;
        DragEnter += OnDragEnter;
        KeyDown += HandleKeyDown;
        KeyUp += HandleKeyUp;
        Resize += OnFormResize;

        ((ISupportInitialize)panelToolbeltSplitContainer).EndInit();
        panelToolbeltSplitContainer.ResumeLayout(false);
        toolStripContainer.ContentPanel.ResumeLayout(false);
        toolStripContainer.ResumeLayout(false);
        toolStripContainer.PerformLayout();
        ResumeLayout(false);
    }

    private MenuStrip mainMenuStrip;
    private SplitContainer panelToolbeltSplitContainer;
    private ToolTip toolTip;
    private DataGridViewCheckBoxColumn checkBoxColumn;
    private DataGridViewTextBoxColumn textBoxColumn1;
    private DataGridViewTextBoxColumn textBoxColumn2;
    private DataGridViewTextBoxColumn textBoxColumn3;
    private DataGridViewButtonColumn buttonColumn;
    private ToolStripContainer toolStripContainer;
    void IItemCollection.Refresh() => SuspendLayout();
    void IItemCollection.EndRefresh() => ResumeLayout();
}
