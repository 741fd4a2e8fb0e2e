/*
 * Panel that keeps a tree of settings items, up to three levels deep, in sync with the scene's
 * machine list and with the view tree. The machines root's children are rebuilt from SceneState
 * settings, and the FTreeItem node under machinesNode is reconciled to match them. A selection
 * from the tree or from a TextMessage finds an item by key and shows its resource in contentSeries
 * under its caption. Initialization and reload both call ApplySettings, which saves the current
 * settings and refreshes the main window. Dispose unsubscribes the three message handlers before
 * refreshing every item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.code;
using FTreeListObjects;

internal sealed partial class MachineTreeSync : PanelBase
{
    /// <summary>
    /// These are the root items. Both flattening helpers read only three levels below them.
    /// </summary>
    private List<TreeCommandBase> items;
    private IFrameSettings frameSettings;
    private IFrameSettings detailFrameSettings;
    private Button2 reloadButton;
    private ITreeSelection treeSelection;
    private INamedColorItem titleItem;
    private ToolbarService toolbarService;
    private ChartSeries contentSeries;
    private FTreeItem machinesNode;
    private static int panelWidth = 700;
    private static int panelHeight = 1000;

    /// <summary>
    /// Returns flat list of the enabled items of the tree
    /// </summary>
    private List<TreeCommandBase> GetEnabledItems()
    {
        // Each level is checked on its own, so an enabled child is kept even under a disabled
        // root. The order is each root, then each child followed by its grandchildren.
        var result = new List<TreeCommandBase>();
        foreach (var root in items)
        {
            if (root.GetIsEnabled())
            {
                result.Add(root);
            }

            foreach (var child in root.GetChildren())
            {
                if (child.GetIsEnabled())
                {
                    result.Add(child);
                }
                foreach (var grandChild in child.GetChildren())
                {
                    if (grandChild.GetIsEnabled())
                    {
                        result.Add(grandChild);
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Returns flat list of all items of the tree
    /// </summary>
    private List<TreeCommandBase> GetAllItems()
    {
        // This uses the same order as GetEnabledItems but ignores enabled state; items deeper than
        // grandchildren are not included.
        var result = new List<TreeCommandBase>();
        foreach (var root in items)
        {
            result.Add(root);
            foreach (var child in root.GetChildren())
            {
                result.Add(child);
                foreach (var grandChild in child.GetChildren())
                {
                    result.Add(grandChild);
                }
            }
        }

        return result;
    }

    private void OnRemoveRequested(TextLabel4 message)
    {
        RemoveItem(message.Label);
    }

    private void UpdateMachineItems()
    {
        // The machines root is found by a looked-up key; if it is absent, nothing changes.
        var machinesRoot = items.FirstOrDefault(item => item.GetKey().Equals(EncodedStringTable.LookupString(-2032513212)));
        if (machinesRoot == null)
        {
            return;
        }

        var machineItems = new List<TreeCommandBase>();
        // Machines are listed by name. An existing child is reused when its key equals the
        // looked-up prefix plus the machine Id; otherwise a new MachineSettingsPanel is created.
        foreach (var machine in SceneState.GetSettings().Machines2.OrderBy(entry => entry.Name))
        {
            var machineItem = machinesRoot.GetChildren().FirstOrDefault(child => child.GetKey().Equals(EncodedStringTable.LookupString(-2032654425) + machine.Id));
            if (machineItem == null)
            {
                machineItem = new MachineSettingsPanel(machine);
            }
            // The caption and the 16-pixel icon are refreshed even for reused items.
            machineItem.SetCaption(machine.Name);
            machineItem.SetIcon(machine.RenderImage(16, false, false));
            machineItems.Add(machineItem);
        }

        // Replacing the whole list drops children whose machine no longer exists.
        machinesRoot.SetChildren(machineItems);
    }

    private void OnMachineListChanged(MachineListChangedMessage message)
    {
        // This does nothing until machinesNode has been set.
        if (machinesNode == null)
        {
            return;
        }

        UpdateMachineItems();
        var removedNodes = new List<FTreeItem>();
        var machinesRoot = items.FirstOrDefault(item => item.GetKey().Equals(EncodedStringTable.LookupString(-2032513212)));
        if (machinesRoot == null)
        {
            return;
        }

        // Nodes to remove are collected first and removed afterwards, because removing from
        // FChildren while enumerating it would throw. Nodes that are kept take their item's
        // caption and icon.
        foreach (var node in machinesNode.FChildren)
        {
            var machineItem = machinesRoot.GetChildren().FirstOrDefault(child => child.GetKey().Equals(node.FKey));
            if (machineItem == null)
            {
                removedNodes.Add(node);
            }
            else
            {
                node.FName = machineItem.GetCaption();
                node.FIcon = machineItem.GetIcon();
            }
        }

        foreach (var node in removedNodes)
        {
            machinesNode.FChildren.Remove(node);
        }
        // Items that have no node with a matching key get a new tree node.
        foreach (var machineItem in machinesRoot.GetChildren())
        {
            if (machinesNode.FChildren.FirstOrDefault(node => node.FKey == machineItem.GetKey()) == null)
            {
                machinesNode.FChildren.Add(machineItem.ToTreeItem());
            }
        }
        treeSelection.AddItem(machinesNode);
    }

    private void OnTextMessage(TextMessage message)
    {
        SelectItem(message.Text);
    }

    private void OnTreeSelectionChanged(object sender, EventArgs e)
    {
        // Selection goes through the key, so the matching item comes from the flattened list
        // rather than from the node itself.
        var selected = treeSelection.GetSelected();
        SelectItem(selected.FKey);
    }

    protected override void OnInitialized(object sender, EventArgs e)
    {
        ApplySettings();
    }

    protected void OnReloadRequested(object sender, EventArgs e)
    {
        ApplySettings();
    }

    protected override void OnUnloaded(object sender, EventArgs e)
    {
        AppStartup.GetMainWindow().RefreshView();
        MessageBus.GetInstance().Publish<ModelLoadedMessage>(new ModelLoadedMessage());
    }

    private void ApplySettings()
    {
        var anyReady = false;
        // The loop does not stop at the first ready item, so IsReady is called on every enabled
        // item.
        foreach (var item in GetEnabledItems())
        {
            if (item.IsReady())
            {
                anyReady = true;
            }
        }
        // The message appears only if an item was ready. Saving, resetting material sets,
        // refreshing and publishing happen every time.
        if (anyReady)
        {
            AppStartup.GetErrorLogger().ShowMessage(LocalizedStrings.SettingsAppliedText(), LocalizedStrings.LocalizedText1902());
        }
        SettingsManager.SaveSettings(SceneState.GetSettings(), string.Empty);
        SceneState.ResetMaterialSets();
        AppStartup.GetMainWindow().RefreshView();
        MessageBus.GetInstance().Publish<ModelLoadedMessage>(new ModelLoadedMessage());
    }

    private void SelectItem(string key)
    {
        // Disabled items are searched too, and an unknown key is ignored.
        var item = GetAllItems().FirstOrDefault(candidate => candidate.GetKey().Equals(key));
        if (item != null)
        {
            SelectItem(item);
        }
    }

    /// <summary>
    /// After an option is clicked, replace the panel and set the title accordingly.
    /// </summary>
    private void SelectItem(TreeCommandBase item, string subKey = null)
    {
        if (item == null)
        {
            return;
        }

        // Selecting a MachineSettingsPanel that has changes is refused unless IsSelectedMachine
        // returns true. In that case the title and content stay as they are.
        if (item is MachineSettingsPanel)
        {
            var machinePanel = (MachineSettingsPanel)item;
            if (machinePanel.hasChanges) {
                if(!machinePanel.IsSelectedMachine()) {
                    return;
                }
            }
        }
        titleItem.SetTitle(item.GetCaption());
        contentSeries.Reset();
        toolbarService.ClearItems();
        // A disabled item goes through one activate and deactivate cycle and is then marked
        // enabled, before its resource is shown.
        if (!item.GetIsEnabled())
        {
            item.OnActivate();
            item.OnDeactivate();
            item.SetIsEnabled(true);
        }
        contentSeries.SetContent(item.GetResource());
        // subKey is null unless given; OnLoaded runs last, after the content is in place.
        item.OnKeyChanged(subKey);
        item.OnLoaded();
    }

    private void RemoveItem(string key)
    {
        foreach (var root in items)
        {
            // Only direct children of the roots are matched. A child is removed only when exactly
            // one child under that root has the key, and the search stops at the first root where
            // that holds.
            if (root.GetChildren().Count(child => child.GetKey().Equals(key)) == 1)
            {
                var match = root.GetChildren().FirstOrDefault(child => child.GetKey().Equals(key));
                root.GetChildren().Remove(match);
                break;
            }
        }
    }

    public override void Dispose()
    {
        // Handlers are removed first, so no message reaches items while they are being refreshed
        // or after disposal.
        MessageBus.GetInstance().Unsubscribe<TextMessage>(OnTextMessage);
        MessageBus.GetInstance().Unsubscribe<MachineListChangedMessage>(OnMachineListChanged);
        MessageBus.GetInstance().Unsubscribe<TextLabel4>(OnRemoveRequested);
        foreach (var item in GetAllItems())
        {
            item.OnRefresh();
        }
        base.Dispose();
    }
}
