/*
 * Connects a dockable item collection to one 3D workspace container and to at most one active tool
 * panel. The constructor wires collection callbacks and event-bus messages to handlers that redraw
 * the view, rebuild the object tree or open dropped files. OnApplicationStart builds the toolbars
 * and panels in a fixed order, then starts the workspace. Only after that does it mark the host as
 * started, which lets SetHostEnabled take effect. Key input goes first to command shortcuts, then
 * to object rotate and move, view navigation, view presets and Enter/Escape handling. ActivateTool
 * and CloseActiveTool keep the active tool and the "Tool" item in step, and many one-line members
 * forward to these methods under other names.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FClip;
using FCore;
using FCore.dxobjects;
using FCore.enums;
using FCore.fassets;
using FCore.fdlg;
using FCore.fdraw;
using FCore.fdraw.gpu;
using FCore.fext;
using FCore.fform;
using FCore.fify;
using FCore.finterfaces;
using FCore.flanguage;
using FCore.fmath;
using FCore.fobjects;
using FCore.fobjects.heights;
using FCore.fobjects.multitexts;
using FCore.fobjects.polygons;
using FCore.fobjects.roundedpolygons;
using FCore.fobjects.text;
using FCore.fobjects.texts;
using FCore.fobjects.texts.zcontrols;
using FCore.fobjects.texts.zgroups;
using FCore.fobjects.texts.zwords;
using FCore.fobjects.winding;
using FCore.fobjects.xdxf;
using FCore.fobjects.zdilatedpolygon;
using FCore.fservices;
using FCore.fservices.KeyService;
using FCore.pelleria;
using FCore.pelleria.info;
using FCore.pelleria.presets;
using FCore.pelleria.profiles;
using FCore.pelleria.ui.primitives;
using FCore.pelleria.ui;
using FCore.pelleria.user;
using FCore.pelleria.workflow;
using FCore.fstats;
using FCore.fsupport;
using FCore.fux;
using FCore.fvectors;
using FCore.fvectors.basic;
using FCore.fvectors.fmagnitude;
using FCore.fwindings;
using FCore.objects;
using static FCore.WhiteLabel;
using RenderingEngine.fsp;
using SkiaSharp;

/// <summary>
/// Holds the item collection, the workspace and the active tool, and is the single place that
/// opens, replaces and closes the tool item.
/// </summary>
internal sealed class ToolHostController
{
    /// <summary>
    /// Every host call (toolbars, panels, item titles, icons, layout) goes through this collection,
    /// so it must be set before any handler runs; the constructor does this first.
    /// </summary>
    private IItemCollection items;
    /// <summary>
    /// Created once in the constructor from the collection's history; the alias properties below
    /// all return this same instance.
    /// </summary>
    public Container workspace;
    /// <summary>The 3D view under the name the AppHost layer's callers use (its marks and previews).</summary>
    public Container pdd => workspace;
    /// <summary>The 3D view under the name the tree support tool's live help calls it by on AppHost.TrayWorker3ds().</summary>
    public Container trayworker3ds_3d_state => workspace;
    /// <summary>The 3D view under the name the pick-buffer refresh (RenderBuffer.Render) and the internal tree support's live help call it by on AppHost.GetController().</summary>
    public Container Scene => workspace;

    /// <summary>
    /// Set only by CreatePanels; it stays null until OnApplicationStart has run, so
    /// SetMachineViewActive needs start-up to have finished.
    /// </summary>
    private MachinePrintPanel machinePrintPanel;
    /// <summary>
    /// Also set only by CreatePanels; every tree rebuild goes through the null-conditional getter,
    /// so a rebuild before start-up does nothing.
    /// </summary>
    private ObjectTreePanel objectTreePanel;
    private DataBoundControl dataBoundControl;
    /// <summary>
    /// The single active tool, or null when none; ActivateTool and CloseActiveTool are the only
    /// methods that change it.
    /// </summary>
    private IPreviewProvider activeTool;

    /// <summary>
    /// Becomes true at the end of OnApplicationStart and never goes back to false; SetHostEnabled
    /// ignores calls until then.
    /// </summary>
    private bool isStarted;

    /// <summary>
    /// Assigns the collection and the workspace before registering any handler, so the handlers can
    /// rely on both being set.
    /// </summary>
    public ToolHostController(IItemCollection collection)
    {
        items = collection;
        workspace = new Container(collection.History());
        // The item-added, item-removed and selection-changed callbacks are bound to
        // OnApplicationStart, OnKeyDown and OnFilesDropped; each handler casts the sender to the
        // type it expects.
        items.AddItemAddedHandler(this.OnApplicationStart);
        collection.AddItemRemovedHandler(this.OnKeyDown);
        collection.AddSelectionChangedHandler(this.OnFilesDropped);
        collection.AddItemsChangedHandler(this.OnItemsChanged);
        // The three message subscriptions use default(Guid); RegisterMessageHandlers subscribes
        // the same handlers again through the overload without a Guid.
        EventBus.GetRegistry().Subscribe<ViewportMessage>(this.OnViewportMessage, default(Guid));
        EventBus.GetRegistry().Subscribe<DimensionsEvent>(this.OnDimensionsChanged, default(Guid));
        EventBus.GetRegistry().Subscribe<ChangedMessage>(this.OnChanged, default(Guid));
    }
    private MachinePrintPanel GetMachinePrintPanel() { return this.machinePrintPanel; }
    private void SetMachinePrintPanel(MachinePrintPanel panel) { this.machinePrintPanel = panel; }

    private ObjectTreePanel GetObjectTreePanel() { return this.objectTreePanel; }
    private void SetObjectTreePanel(ObjectTreePanel panel) { this.objectTreePanel = panel; }

    private DataBoundControl GetDataBoundControl() { return this.dataBoundControl; }
    private void SetDataBoundControl(DataBoundControl control) { this.dataBoundControl = control; }

    private IPreviewProvider GetActiveTool() { return this.activeTool; }
    private void SetActiveTool(IPreviewProvider tool) { this.activeTool = tool; }

    /// <summary>
    /// Runs all work on the UI thread, in a fixed order: view reset, then invalidate and redraw,
    /// then apply changes, then tree rebuild. ApplyChanges is reached only when Redraw is also set,
    /// so a message with ApplyChanges alone changes nothing.
    /// </summary>
    private void OnChanged(ChangedMessage message)
    {
        Profiler.RunOnUiThread(() =>
        {
            if (message.ResetView) { this.workspace.ResetView(); }

            if (message.Redraw)
            {
                AppSettings.ViewState.Invalidate();
                this.workspace.Redraw(message.RedrawFull);
                if (message.ApplyChanges) { AppSettings.ApplyChanges(); }
            }

            if (message.RebuildTree) { this.GetObjectTreePanel()?.RequestRebuild(); }
        });
    }
    /// <summary>
    /// Unlike OnChanged, takes no flags: every dimensions event invalidates the view state, forces
    /// a full redraw and asks for a tree rebuild.
    /// </summary>
    private void OnDimensionsChanged(DimensionsEvent message)
    {
        Profiler.RunOnUiThread(() =>
        {
            AppSettings.ViewState.Invalidate();
            this.workspace.Redraw(true);
            this.GetObjectTreePanel()?.RequestRebuild();
        });
    }
    /// <summary>
    /// Opens the layer range to 0..int.MaxValue before running the reset command, so the reset sees
    /// every layer. Unlike the other two bus handlers, this one runs on the caller's thread.
    /// </summary>
    private void OnViewportMessage(ViewportMessage message)
    {
        this.workspace.SetMinLayer(0);
        this.workspace.SetMaxLayer(int.MaxValue);
        CommandRegistry.ViewportResetCommand.Execute(EventArgs.Empty);
    }
    /// <summary>
    /// Items-changed notifications are accepted and ignored.
    /// </summary>
    private void OnItemsChanged(object sender, EventArgs e) {
    }
    /// <summary>
    /// The sender must be a string array of file paths. Each path is opened in turn with all four
    /// flags false and a null final argument, and an empty array opens nothing.
    /// </summary>
    private void OnFilesDropped(object sender, EventArgs e) {
        string[] paths = (string[]) sender;
        if (paths.Length > 0)
        {
            foreach (string path in paths)
            {
                FileWorkflow.OpenFile(path, false, false, false, false, null);
            }
        }
    }

    /// <summary>
    /// Reports whether the collection has changes; OnKeyDown reads the same value once per key
    /// press as its hostReady gate.
    /// </summary>
    public bool IsHostReady() { return this.items.HasChanges(); }
    /// <summary>IsHostReady under the name the support column designer's Enter asks it by (between pdd and pdz in the declaration order).</summary>
    public bool pdw() => IsHostReady();
    /// <summary>
    /// Before start-up this is a no-op, which is why OnApplicationStart sets isStarted before
    /// calling it.
    /// </summary>
    public void SetHostEnabled(bool enabled)
    {
        if (!this.isStarted) { return; }
        this.items.SetModified(enabled);
    }

    /// <summary>
    /// The sender is an FKey value, and 0 means no key. Stages run in order: shortcut commands,
    /// embedded commands, rotate, move, navigation, then view presets, Enter or Escape, and last a
    /// redraw. The rotate, move and navigation stages return early and skip the final redraw.
    /// </summary>
    private void OnKeyDown(object sender, EventArgs e)
    {
        bool hostReady = this.items.HasChanges();
        FCore.fservices.KeyService.FKey b = (FCore.fservices.KeyService.FKey)sender;
        if (b == 0) { return; }

        // A shortcut command fires only when it is enabled, expanded and selected, the host is
        // ready, and its shortcut equals the whole key value. Several commands sharing one
        // shortcut all fire.
        foreach (CommandBase c in CommandRegistry.ShortcutCommands.GetCommands())
        {
            if (c.IsEnabled() && c.IsExpanded() && c.IsSelected() && hostReady && c.Shortcut() == b)
            {
                c.RaiseChanged();
            }
        }

        // In embedded mode eight further command groups are merged into one list, and for these
        // IsSelected is not checked. A command present in two groups fires once per occurrence.
        if (AppHost.IsEmbedded)
        {
            List<CommandBase> commands = new List<CommandBase>();
            commands.AddRange(CommandRegistry.EmbeddedCommands1.GetCommands());
            commands.AddRange(CommandRegistry.EmbeddedCommands2.GetCommands());
            commands.AddRange(CommandRegistry.EmbeddedCommands3.GetCommands());
            commands.AddRange(CommandRegistry.EmbeddedCommands4.GetCommands());

            commands.AddRange(CommandRegistry.EmbeddedCommands5.GetCommands());
            commands.AddRange(CommandRegistry.EmbeddedCommands6.GetCommands());
            commands.AddRange(CommandRegistry.EmbeddedCommands7.GetCommands());
            commands.AddRange(CommandRegistry.EmbeddedCommands8.GetCommands());

            foreach (CommandBase c in commands)
            {
                if (c.IsEnabled() && c.IsExpanded() && c.Shortcut() == b && hostReady)
                {
                    c.RaiseChanged();
                }
            }
        }

        if (hostReady)
        {
            // Two fixed composite key values rotate the selection: the first gives direction +1,
            // the second -1. The direction goes in the third of the Rotate axis arguments, with
            // the view state's move step as the amount.
            if ( b == (FKey.Escape | FKey.F1 | FKey.F3 | FKey.OemBackslash | FKey.Shift)
              || b == (FKey.F7 | FKey.OemBackslash | FKey.Shift))
            {
                float direction = 0; if (b == (FKey.Escape | FKey.F1 | FKey.F3 | FKey.OemBackslash | FKey.Shift)) { direction =  1; }
                                if (b == (FKey.F7     |          FKey.OemBackslash | FKey.Shift))           { direction = -1; }
                                // The batch flag brackets the loop over selected objects, and a
                                // single NotifyObjectsChanged(false) follows it after the flag is
                                // cleared.
                                AppSettings.IsBatchUpdating = true;
                                foreach (RenderContext obj in AppSettings.Objects)
                                { if (obj.IsSelected()) { obj.Rotate(0F, 0F, direction, AppSettings.ViewState.GetMoveStep()); } }
                                AppSettings.IsBatchUpdating = false;
                                AppSettings.NotifyObjectsChanged(false);
                return;
            }
        }

        if (hostReady)
        {
            if ( b == (FKey.Escape | FKey.F1 | FKey.F3 | FKey.OemBackslash | FKey.Control)
              || b == (FKey.F7     |          FKey.OemBackslash          | FKey.Control)
              || b == (FKey.F1     | FKey.F7 | FKey.OemBackslash          | FKey.Control)
              || b == (FKey.Escape |          FKey.OemBackslash | FKey.F7 | FKey.Control))
            {
                // Four composite key values map to unit offsets -X, +X, -Y and +Y. Vector3.Zero2
                // stays only if none matches, which the enclosing condition rules out.
                Vector3 offset = Vector3.Zero2;
                        if (b == (FKey.Escape | FKey.F1 | FKey.F3 | FKey.OemBackslash | FKey.Control)) { offset = -1 * Vector3.UnitX; }
                   else if (b == (FKey.F7 | FKey.OemBackslash | FKey.Control))                         { offset =  1 * Vector3.UnitX; }
                   else if (b == (FKey.F1 | FKey.F7 | FKey.OemBackslash | FKey.Control))               { offset = -1 * Vector3.UnitY; }
                   else if (b == (FKey.Escape | FKey.OemBackslash| FKey.F7 | FKey.Control))             { offset =  1 * Vector3.UnitY; }
                                AppSettings.IsBatchUpdating = true;
                                foreach (RenderContext obj in AppSettings.Objects)
                                { if (obj.IsSelected()) { obj.Translate(offset); } }
                                AppSettings.IsBatchUpdating = false;
                                AppSettings.NotifyObjectsChanged(false);
                return;
            }
        }

        if (hostReady)
        {
            // Page, Home, End and the Up and Down arrows go to the workspace's navigation handling
            // and return, so they cause no full redraw here.
            if (b == FKey.PageUp || b == FKey.PageDown || b == FKey.Home || b == FKey.End || b == FKey.Up || b == FKey.Down)
            {
                this.workspace.HandleNavigationKey(b);
                return;
            }
        }

        // These five composite values select view presets 0 to 4. Unlike the stages above, this
        // one does not depend on hostReady.
        if (b == (FKey.Escape | FKey.F1 | FKey.F15 | FKey.Control)
         || b == (FKey.F3     | FKey.F15 | FKey.Control)
         || b == (FKey.Escape | FKey.F3  | FKey.F15 | FKey.Control)
         || b == (FKey.F1     | FKey.F3  | FKey.F15 | FKey.Control)
         || b == (FKey.Escape | FKey.F1  | FKey.F3  | FKey.F15 | FKey.Control))
        {
                if (b == (FKey.Escape | FKey.F1 | FKey.F15 | FKey.Control)) { AppSettings.SetViewPreset(0); } // Escape F1
            else if (b == (FKey.F3 | FKey.F15 | FKey.Control))              { AppSettings.SetViewPreset(1); } // F3
            else if (b == (FKey.Escape | FKey.F3 | FKey.F15 | FKey.Control)){ AppSettings.SetViewPreset(2); } // Escape F3
            else if (b == (FKey.F1 | FKey.F3 | FKey.F15 | FKey.Control))    { AppSettings.SetViewPreset(3); } // F1 F3
            else if (b == (FKey.Escape | FKey.F1 | FKey.F3 | FKey.F15 | FKey.Control)) { AppSettings.SetViewPreset(4); } // Escape F1 F3
        }
        else if (b == FKey.Enter)
        {
            // An active mode takes Enter first and is confirmed only if it can be. With no mode,
            // the active tool is released only when the Tool item reports CanRemove and the tool
            // reports ready.
            if (AppSettings.HasActiveMode()) { if (AppSettings.ActiveMode.CanConfirm()) { AppSettings.ActiveMode.Confirm(); } }
            else
            {
                if (this.GetActiveTool() != null && this.items.CanRemove(ItemKind2.Tool))
                {
                    if (this.GetActiveTool().IsReady()) { this.GetActiveTool().Release(); }
                }
            }
        }
        else if (b == FKey.Escape) { this.CloseActiveContext(); }

        // Shift or Control alone cause no redraw. Any other key reaching this point, including one
        // that matched nothing above, invalidates the view, redraws fully and asks the tree to
        // rebuild; with no tree panel the method just ends.
        switch (b)
        {
            case FKey.Shift: break;
            case FKey.Control: break;
            default:
                AppSettings.ViewState.Invalidate();
                this.workspace.Redraw(true);
                ObjectTreePanel treePanel = this.GetObjectTreePanel();
                if (treePanel == null) { return; } treePanel.RequestRebuild();
                break;
        }
    }

    /// <summary>
    /// Closes one layer per call, in priority order: UV selection, then a cancellable mode, then
    /// the active tool. For example, with both a UV selection and a tool active, the first Escape
    /// clears only the UV selection and the second closes the tool.
    /// </summary>
    public void CloseActiveContext()
    {
        if (AppSettings.GetUvSelection() != null)
        {
            AppSettings.GetUvSelection().ClearSelection();
            AppSettings.GetUvSelection().EndEdit();
            // Clearing the UV selection is announced on the event bus before returning, so the
            // mode and the tool stay untouched on this call.
            EventBus.GetRegistry().Register<UvSelectionClearedMessage>(new UvSelectionClearedMessage());
            return;
        }

        // A cancellable mode is replaced by a PlaceholderMode instead of being set to null.
        if (AppSettings.HasActiveMode() && AppSettings.ActiveMode.CanCancel()) { AppSettings.SetMode(new PlaceholderMode(), true); return; }

        if (this.GetActiveTool() != null) { this.CloseActiveTool(); }
    }
    /// <summary>CloseActiveContext under the name a settings panel's main button calls it by (its place in the declaration order, between pdd and peh).</summary>
    public void pdz() => CloseActiveContext();

    /// <summary>
    /// The start-up order matters. The host is initialised from the collection handle, shortcuts
    /// are applied before the toolbars are built, and panels are created after OnToolbarsBuilt. The
    /// workspace is made ready and started before the start-up commands and the view reset run.
    /// </summary>
    public void OnApplicationStart(object sender, EventArgs e)
    {
        AppHost.Initialize(this.items.Handle());
        this.items.Refresh();
        this.ApplyToolbarShortcuts();
        this.BuildToolbars();
        this.BuildSelectableToolbars();
        this.ApplyInitialSelection();
        this.items.Refresh();
        AppHost.OnToolbarsBuilt();
        this.CreatePanels();
        AppSettings.ApplyChanges();
        AppHost.OnPanelsCreated();
        // The start-up report of commands added since the settings were saved (a StartUp setting).
        CommandRegistry.ReportNewCommands(AppSettings.GetSettings());
        this.workspace.SetReady(true);
        this.workspace.Start();
        CommandRegistry.StartupCommand1.Execute();
        CommandRegistry.StartupCommand2.Execute();
        this.ResetViewState();

        // Must come before the SetHostEnabled calls below, which do nothing while isStarted is
        // false.
        this.isStarted = true;

        // If any workflow is marked LoadAtStartup, the first such one starts and the host is not
        // enabled here. A null list, or no marked workflow, enables the host instead.
        if (AppSettings.GetUserSettings().WorkFlows != null)
        {
            if (AppSettings.GetUserSettings().WorkFlows.Count(o => o.LoadAtStartup) > 0)
            {
                AppSettings.StartWorkflow(AppSettings.GetUserSettings().WorkFlows.FirstOrDefault(o => o.LoadAtStartup));
            }
            else { this.SetHostEnabled(true); }
        }
        else { this.SetHostEnabled(true); }

        // Startup files open last, after panels exist and any workflow has started.
        FileWorkflow.OpenStartupFiles();
    }

    /// <summary>
    /// CommonCommand is in both the select list and the deselect list, and the deselect call runs
    /// second. The three toggled commands are toggled once on each start.
    /// </summary>
    private void ApplyInitialSelection()
    {
        List<IProfileItem> a = new List<IProfileItem>();
        a.Add(CommandRegistry.SelectedCommand1);
        a.Add(CommandRegistry.SelectedCommand2);
        a.Add(CommandRegistry.SelectedCommand3);
        a.Add(CommandRegistry.SelectedCommand4);
        a.Add(CommandRegistry.SelectedCommand5);
        a.Add(CommandRegistry.SelectedCommand6);
        a.Add(CommandRegistry.SelectedCommand7);
        a.Add(CommandRegistry.SelectedCommand8);
        a.Add(CommandRegistry.SelectedCommand9);
        a.Add(CommandRegistry.SelectedCommand10);
        a.Add(CommandRegistry.SelectedCommand11);
        a.Add(CommandRegistry.SelectedCommand12);
        a.Add(CommandRegistry.SelectedCommand13);
        a.Add(CommandRegistry.CommonCommand);
        this.items.SelectItems(a);

        List<IProfileItem> b = new List<IProfileItem>();
        b.Add(CommandRegistry.DeselectedCommand1);
        b.Add(CommandRegistry.CommonCommand);
        b.Add(CommandRegistry.DeselectedCommand2);
        this.items.DeselectItems(b);

        List<IProfileItem> c = new List<IProfileItem>();
        c.Add(CommandRegistry.ToggledCommand1);
        c.Add(CommandRegistry.ToggledCommand2);
        c.Add(CommandRegistry.ToggledCommand3);
        this.items.ToggleItems(c);
    }
    /// <summary>
    /// Pairs shortcut i with command id i on every toolbar except the support toolbar. A toolbar is
    /// skipped whole if either list is null, empty or of a different length; for example, 3 ids and
    /// 2 shortcuts assign nothing. Unknown ids are skipped one by one.
    /// </summary>
    private void ApplyToolbarShortcuts()
    {
        foreach (FToolbar toolbar in AppSettings.GetUserSettings().ToolBars.Where(a => a.NameKey != "FMenu_MachinePrint_Support"))
        {
            if (toolbar.FShortCuts == null || toolbar.CommandsIds == null) { continue; }
            if (toolbar.FShortCuts.Count == 0 || toolbar.CommandsIds.Count == 0) { continue; }
            if (toolbar.CommandsIds.Count != toolbar.FShortCuts.Count) { continue; }

            for (int i = 0; i < toolbar.CommandsIds.Count; i++)
            {
                CommandBase command = CommandRegistry.FindCommandById(toolbar.CommandsIds[i]);
                if (command != null) { command.SetShortcut(EnumText.ParseKeyString(toolbar.FShortCuts[i])); }
            }
        }
    }
    /// <summary>
    /// Only expanded and pinned commands are placed. Left placement calls RemoveItems with the
    /// localised name; top placement walks the shown toolbars in reverse and calls MoveItems with
    /// the key and the localised name. A toolbar with no matching command still gets a call with an
    /// empty list.
    /// </summary>
    private void BuildToolbars()
    {
        if (AppSettings.GetUserSettings().ToolBarOnLeft)
        {
            foreach (FToolbar toolbar in AppSettings.GetUserSettings().ToolBars.Where(a => a.IsShownInToolbar()))
            {
                List<IProfileItem> leftCommands = new List<IProfileItem>();
                foreach (string id in toolbar.CommandsIds)
                {
                    CommandBase command = CommandRegistry.FindCommandById(id);
                    if (command != null && command.IsExpanded() && command.IsPinned())
                    {
                        leftCommands.Add(command);
                    }
                }
                this.items.RemoveItems(leftCommands, LocalizedText.Localize(toolbar.NameKey));
            }
        }
        else
        {
            foreach (FToolbar toolbar in AppSettings.GetUserSettings().ToolBars.Where(a => a.IsShownInToolbar()).Reverse())
            {
                List<IProfileItem> topCommands = new List<IProfileItem>();
                foreach (string id in toolbar.CommandsIds)
                {
                    CommandBase command = CommandRegistry.FindCommandById(id);
                    if (command != null && command.IsExpanded() && command.IsPinned())
                    {
                        topCommands.Add(command);
                    }
                }
                this.items.MoveItems(topCommands, toolbar.NameKey, LocalizedText.Localize(toolbar.NameKey));
            }
        }
    }
    /// <summary>
    /// Menu toolbars take only commands that are expanded and locked, added under both the toolbar
    /// key and its localised name.
    /// </summary>
    private void BuildSelectableToolbars()
    {
        foreach (FToolbar toolbar in AppSettings.GetUserSettings().ToolBars.Where(a => a.IsShownInMenu()))
        {
            List<IProfileItem> commands = new List<IProfileItem>();
            foreach (string id in toolbar.CommandsIds)
            {
                CommandBase command = CommandRegistry.FindCommandById(id);
                if (command != null && command.IsExpanded() && command.IsLocked())
                {
                    commands.Add(command);
                }
            }
            this.items.AddItems(commands, toolbar.NameKey, LocalizedText.Localize(toolbar.NameKey));
        }
    }

    /// <summary>
    /// The custom control item exists only for one white-label value in embedded mode, and only
    /// when the SDK returns a control. Machine print and part list items are always created and
    /// stored in the fields used by later redraws.
    /// </summary>
    private void CreatePanels()
    {
        if (ThemeConfig.GetWhiteLabel() == FCore.WhiteLabel.Axtra3d && AppHost.IsEmbedded)
        {
            ISceneNode customNode = AppHost.NodeFactory.CreateNode(ResourceStrings.GetString(1582385233), false);
            this.SetDataBoundControl(SdkHost.CreateControl(customNode));
            if (this.GetDataBoundControl() != null)
            {
                this.items.CreateItem(ItemKind2.CustomControl, customNode, typeof(CustomControlPanel), this.GetDataBoundControl().GetName(), true, true, false);
            }
        }

        ISceneNode machineNode = AppHost.NodeFactory.CreateNode(ResourceStrings.GetString(1582385263), true);
        this.SetMachinePrintPanel(new MachinePrintPanel(machineNode));
        this.items.CreateItem(ItemKind2.MachinePrintProfile, machineNode, this.GetMachinePrintPanel().GetType2(),
                                             this.GetMachinePrintPanel().GetName(), true, true, false);

        ISceneNode partListNode = AppHost.NodeFactory.CreateNode(ResourceStrings.GetString(1582385177), true);
        this.SetObjectTreePanel(new ObjectTreePanel(partListNode));
        this.items.CreateItem(ItemKind2.PartList, partListNode, this.GetObjectTreePanel().GetType2(),
                                             this.GetObjectTreePanel().GetName(), true, true, false);

        // Outside embedded mode the toolbelt item is added, and every expanded command of the
        // support toolbar is selected.
        if (!AppHost.IsEmbedded)
        {
            this.items.CreateItem(ItemKind2.Toolbelt, null, typeof(ToolbeltPanel), ResourceStrings2.GetToolbeltTitle(), true, true, false);

            FToolbar toolbar = AppSettings.GetUserSettings().ToolBars.Where(o => o.NameKey == "FMenu_MachinePrint_Support").FirstOrDefault();
            if (toolbar != null)
            {
                foreach (string command_id in toolbar.CommandsIds)
                {
                    CommandBase command = CommandRegistry.FindCommandById(command_id);
                    if (command != null && command.IsExpanded())
                    {
                        this.items.SelectItem(command);
                    }
                }
            }
        }
        // The tool item starts with an empty title; ActivateTool later gives it the tool's name
        // and icon.
        this.items.CreateItem(ItemKind2.Tool, null, typeof(ToolPanel), string.Empty, true, false, true);

        // When welcome media exists, a support profile tool is activated through the normal path
        // with b false, and the SupportProfile item is then opened with both flags false.
        ProductMediaDto product_media_dto = ProductMediaDto.FindWelcomeMedia();
        if (product_media_dto != null)
        {
            ISceneNode supportNode = AppHost.NodeFactory.CreateNode(ResourceStrings.GetString(1582385166), true);

            this.ActivateTool(new SupportProfileTool(supportNode, product_media_dto), supportNode, false);
            this.items.OpenKind(ItemKind2.SupportProfile, false, false);
        }
    }

    /// <summary>
    /// If a tool of exactly the same type is already active and b is false, the existing tool is
    /// kept, and the Tool item is opened only when CanRemove is false. Otherwise the old tool is
    /// disposed through CloseActiveTool and the Tool item is set up with the new node, icon and
    /// name before the new tool is stored and marked ready.
    /// </summary>
    public void ActivateTool(IPreviewProvider control, ISceneNode c, bool b)
    {
        if (this.GetActiveTool() != null && this.GetActiveTool().GetType().Equals(control.GetType()) && !b)
        {
            if (!this.items.CanRemove(ItemKind2.Tool))
            {
                this.items.OpenKind(ItemKind2.Tool, true, false);
            }
            return;
        }

        this.items.Refresh();
        this.CloseActiveTool();
        this.items.ConfigureItem(ItemKind2.Tool, c);
        this.items.SetIcon(ItemKind2.Tool, control.GetBitmap());
        this.items.RenameItem(ItemKind2.Tool, control.GetName());
        this.items.OpenKind(ItemKind2.Tool, true, false);

        this.SetActiveTool(control);
        this.GetActiveTool().SetReady(true);

        // With the user option on, the machine and part list items are closed only where the
        // collection reports CanRemove for them.
        if (AppSettings.GetUserSettings().HideMachineAndPartListWhenEnteringTool)
        {
            if (this.items.CanRemove(ItemKind2.MachinePrintProfile))
            {
                this.items.OpenKind(ItemKind2.MachinePrintProfile, false, false);
            }
            if (this.items.CanRemove(ItemKind2.PartList))
            {
                this.items.OpenKind(ItemKind2.PartList, false, false);
            }
        }
        this.items.Refresh();
    }
    /// <summary>
    /// Compares exact runtime types, so a subclass of T counts as a different type. It returns true
    /// when there is no tool or the tool is another type. When the tool is exactly T it returns
    /// false, and on the UI thread it also opens the Tool item when CanRemove is false. It never
    /// changes activeTool.
    /// </summary>
    public bool ClearToolIfNotOfType<T>()
    {
        if (this.GetActiveTool() == null) { return true; }
        if (this.GetActiveTool().GetType().Equals(typeof(T)) == false) { return true; }

        if (Profiler.IsUiThread())
        {
            if (this.items.CanRemove(ItemKind2.Tool) == false)
            {
                this.items.OpenKind(ItemKind2.Tool, true, false);
            }
        }

        return false;
    }
    public bool peh<T>() => ClearToolIfNotOfType<T>();
    /// <summary>SetHostBitmap under the name the brush tool (SupportTool) and the smoothing panel set the view's cursor image by.</summary>
    public void pex(SKBitmap bitmap) => SetHostBitmap(bitmap);
    public IPreviewProvider PeekActiveTool() { return this.GetActiveTool(); }

    /// <summary>
    /// Falls back to 0.5 unless the active tool is exactly AttachedSettingsEditor; for example,
    /// with no tool the first check returns true and 0.5 is returned.
    /// </summary>
    public float GetToolScale()
    {
        float val = 0.5F;

        if (this.ClearToolIfNotOfType<AttachedSettingsEditor>()) { return val; }

        if (this.GetActiveTool() != null) { if (this.GetActiveTool() is AttachedSettingsEditor editor) { if (editor != null) { return editor.GetPreviewScale(); } } }

        return val;
    }
    /// <summary>
    /// Copies the active tool's current name and bitmap onto the Tool item; with no tool it does
    /// nothing.
    /// </summary>
    public void SyncToolPanelState()
    {
        if (this.GetActiveTool() == null) { return; }

        this.items.RenameItem(ItemKind2.Tool, this.GetActiveTool().GetName());
        this.items.SetIcon(ItemKind2.Tool, this.GetActiveTool().GetBitmap());
    }
    /// <summary>SyncToolPanelState under the name a settings editor calls it by after loading (its place in the declaration order, between peh and pem).</summary>
    public void pek() => SyncToolPanelState();
    /// <summary>
    /// Acts only on the UI thread and only on an exact type match; called from any other thread it
    /// leaves the tool open.
    /// </summary>
    public void CloseToolOfType<T>()
    {
        if (this.GetActiveTool() == null) { return; }
        if (Profiler.IsUiThread())
        {
            if (this.GetActiveTool().GetType() == typeof(T))
            {
                this.CloseActiveTool();
            }
        }
    }
    /// <summary>
    /// Disposes the tool before clearing the field, then closes the Tool item and compacts memory;
    /// this runs each time ActivateTool replaces a tool.
    /// </summary>
    public void CloseActiveTool()
    {
        if (this.GetActiveTool() == null) { return; }
        this.GetActiveTool().Dispose();
        this.SetActiveTool(null);
        this.items.CloseKind(ItemKind2.Tool);

        MemoryCompactor.CompactMemory();
    }
    public void pem() => CloseActiveTool();
    public bool HasNoActiveTool() { return this.GetActiveTool() == null; }
    /// <summary>
    /// The three type checks are independent, so a tool that is more than one of these types gets
    /// each step in the order written.
    /// </summary>
    public void RefreshToolView()
    {
        if (this.GetActiveTool() == null) { return; }
        if (this.GetActiveTool() is AttachedSettingsEditor) { ((AttachedSettingsEditor)this.GetActiveTool()).SaveToProfile(); }
        if (this.GetActiveTool() is ProfileBoundTool) { ((ProfileBoundTool)this.GetActiveTool()).ApplyProfile(AppSettings.GetActiveProfile()); }
        if (this.GetActiveTool() is PreviewComponent preview) { preview.SaveToProfile(AppSettings.GetSupportProfile()); }
    }
    /// <summary>
    /// The outside-table colour is reset to a zero plane, then set from half the machine's usable
    /// size only when the warning is enabled. Every command is reset and the placement, drag,
    /// measure, slice and paint states are cleared before the workspace resets and a redraw message
    /// goes through OnChanged.
    /// </summary>
    public void ResetViewState()
    {
        AppSettings.OutsideBuildTableColor = new Plane(0F);
        if (AppSettings.GetUserSettings().DrawOutsideBuildTableWarning)
        { AppSettings.OutsideBuildTableColor = new Plane(AppSettings.GetMachine().GetHalfUsableSize(), 1F); }

        foreach (CommandBase obj in CommandRegistry.CollectAllCommands()) { obj.Reset(); }

        PlacementState.IsPlacing = false;
        ToolbeltState.IsDragging = false;

        AppSettings.SetMeasuring(false);
        AppSettings.SetSlicing(false);
        AppSettings.SetPainting(false);

        this.workspace?.ResetState();

        ViewRefresher.ReleaseResources();
        OnChanged(new ChangedMessage(true, false, false, true, false, true));
    }

    public void ResetHostLayout()
    {
        this.items.Clear();
    }
    public int GetHostIndex() { return this.items.GetCount(); }
    /// <summary>
    /// Clamps the index to 0..1000 before RemoveAt; for example, -5 becomes 0 and 2000 becomes
    /// 1000.
    /// </summary>
    public void SetHostLevel(int level)
    {
        level = Math.Clamp(level, 0, 1_000);
        this.items.RemoveAt(level);
    }
    /// <summary>
    /// Both mode switches are deferred to the UI thread, so they run after the calling code returns
    /// there.
    /// </summary>
    public void QueueDefaultMode()
    {
        Profiler.RunOnUiThread(this.ApplyDefaultMode);
    }
    public void QueueAlternateMode()
    {
        Profiler.RunOnUiThread(this.ApplyAlternateMode);
    }
    /// <summary>
    /// The following setters pass their arguments straight to the collection: ApplyStyle, SetImage,
    /// Code, SwapItems, MoveItem, ReorderItem and InvokeAction.
    /// </summary>
    public void SetHostMode(CursorKind mode)
    {
        this.items.ApplyStyle(mode);
    }
    public void SetHostBitmap(SKBitmap bitmap)
    {
        this.items.SetImage(bitmap);
    }
    public void SetHostTitle(string title)
    {
        this.items.Code(title);
    }
    public void SetHostOffset(int x, int y)
    {
        this.items.SwapItems(x, y);
    }
    public void SetHostExtent(int x, int y)
    {
        this.items.MoveItem(x, y);
    }
    public void SetHostAnchor(int x, int y)
    {
        this.items.ReorderItem(x, y);
    }
    public void SetHostCallback(Action callback)
    {
        this.items.InvokeAction(callback);
    }
    /// <summary>SetHostCallback under the name Profiler hands the window a step to run on its thread.</summary>
    public void pfc(Action callback) => SetHostCallback(callback);
    /// <summary>ClearToolIfNotOfType and ActivateTool under the names the commands call the panel host's by (AppHost.GetPanelHost, Windows: the window registers the tool host for them).</summary>
    public bool CanAdd<T>() => ClearToolIfNotOfType<T>();
    /// <summary>
    /// These aliases share ClearToolIfNotOfType's result: false only when the active tool is
    /// exactly T.
    /// </summary>
    public bool CanOpen<T>() => ClearToolIfNotOfType<T>();
    public bool HasPanel<T>() => ClearToolIfNotOfType<T>();
    public bool CanShow<T>() => ClearToolIfNotOfType<T>();
    public bool HasMesh<T>() => ClearToolIfNotOfType<T>();
    public void Open(IPreviewProvider control, ISceneNode c, bool b) => ActivateTool(control, c, b);
    public void ShowPanel(IPreviewProvider control, ISceneNode c, bool b) => ActivateTool(control, c, b);
    // ActivateTool under the name the support tools call it by on AppHost.ajpy() (declared before ClearToolIfNotOfType, which is peh).
    public void peg(IPreviewProvider control, ISceneNode c, bool b) => ActivateTool(control, c, b);
    // ActivateTool under the name the tree support tool calls it by on AppHost.TrayWorker3ds().
    public void StartTagAction(IPreviewProvider control, ISceneNode c, bool b) => ActivateTool(control, c, b);
    // The AppHost layer's main window (AppHost.GetMainWindow) under its callers' names: the same steps as the scene layer's
    // window (DocumentManager: SetToolbarsEnabled, CloseActiveTool, SaveAttachedSettings, SetMachineViewActive, SceneView) in AppSettings' workflow, tool, profile and view steps.
    public Container Toolbar => workspace;
    /// <summary>
    /// Same instance as workspace, pdd, Scene and Toolbar.
    /// </summary>
    public Container Viewport => workspace;
    /// <summary>
    /// The one-line members from here to RefreshViews forward unchanged to the methods they name on
    /// the right.
    /// </summary>
    public void SetCursor(CursorKind mode) => SetHostMode(mode);
    public void SetNoWorkflow(bool enabled) => SetHostEnabled(enabled);
    public IPreviewProvider GetActivePanel() => GetActiveTool();
    public void ResetPrinter() => RefreshToolView();
    public void RefreshWorkflowStep() => CloseActiveTool();
    public void RefreshViews(bool active) => SetMachineViewActive(active);
    /// <summary>
    /// Requires CreatePanels to have run, since both panels are used without null checks. Editing
    /// and the tree refresh timer are switched together before the workspace is told.
    /// </summary>
    public void SetMachineViewActive(bool active)
    {
        if (active) { this.GetMachinePrintPanel().EnableEditing(); this.GetObjectTreePanel().StartRefreshTimer(); } else { this.GetMachinePrintPanel().DisableEditing(); this.GetObjectTreePanel().StopRefreshTimer(); }
        this.workspace.SetMachineViewActive(active);
    }
    /// <summary>
    /// Closes the collection; ResetHostLayout clears it instead.
    /// </summary>
    public void ResetHost()
    {
        this.items.Close();
    }
    /// <summary>
    /// Subscribes the three bus handlers and, outside embedded mode, stops the workspace.
    /// </summary>
    public void RegisterMessageHandlers()
    {
        EventBus.GetRegistry().Subscribe<ViewportMessage>(this.OnViewportMessage);
        EventBus.GetRegistry().Subscribe<DimensionsEvent>(this.OnDimensionsChanged);
        EventBus.GetRegistry().Subscribe<ChangedMessage>(this.OnChanged);
        if (AppHost.IsEmbedded == false) { this.workspace.Stop(); }
    }
    /// <summary>
    /// Both modes reach the workspace through AppHost.GetToolHost(). The default mode sets the HMI
    /// cursor and disables edit mode last; the alternate mode enables edit mode before turning HMI
    /// mode off.
    /// </summary>
    private void ApplyDefaultMode() { this.SetHostMode(CursorKind.HMI_MODE); AppHost.GetToolHost().workspace.SetHmiMode(true); AppSettings.SetEditMode(false); }
    private void ApplyAlternateMode() { this.SetHostMode(CursorKind.SCREEN_PROTECTOR_EDIT); AppSettings.SetEditMode(true); AppHost.GetToolHost().workspace.SetHmiMode(false); }
}
