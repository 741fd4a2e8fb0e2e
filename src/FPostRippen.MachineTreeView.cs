using FCore.pelleria;
using FTreeListObjects;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class MachineTreeView : ChartViewBase
{
    private List<EditorPage> pages;
    private IDisplaySettings primarySettings;
    private IDisplaySettings secondarySettings;
    private IImageItem imageItem;
    private ITreeItemCollection treeItems;
    private IColorItem colorItem;
    private IRootNode rootNode;
    private IImageNode imageNode;
    private FTreeItem machinesTreeItem;
    private static int defaultWidth = 700;
    private static int defaultHeight = 1000;

    private List<EditorPage> GetLoadedPages()
    {
        List<EditorPage> result = new List<EditorPage>();
        // Walks only three levels (pages, children, grandchildren); deeper pages are never
        // gathered, so they are never saved.
        foreach (EditorPage page in pages)
        {
            if (page.IsLoaded())
                result.Add(page);

            foreach (EditorPage child in page.GetChildren())
            {
                if (child.IsLoaded())
                    result.Add(child);

                foreach (EditorPage grandChild in child.GetChildren())
                {
                    if (grandChild.IsLoaded())
                        result.Add(grandChild);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Same three-level walk as GetLoadedPages, without the loaded filter.
    /// </summary>
    private List<EditorPage> GetAllPages()
    {
        List<EditorPage> result = new List<EditorPage>();
        foreach (EditorPage page in pages)
        {
            result.Add(page);
            foreach (EditorPage child in page.GetChildren())
            {
                result.Add(child);
                foreach (EditorPage grandChild in child.GetChildren())
                {
                    result.Add(grandChild);
                }
            }
        }
        return result;
    }

    private void OnNodeRemoved(NodeRemovedMessage message)
    {
        RemovePage(message.Key);
    }

    private void UpdateMachinePages()
    {
        // Does nothing when no machines page exists, so profile changes then leave the tree
        // untouched.
        EditorPage machinesPage = pages.FirstOrDefault(p => p.GetKey().Equals(ResourceStrings.GetString(1582502915)));
        if (machinesPage == null)
            return;

        List<EditorPage> machinePages = new List<EditorPage>();
        // Pages are rebuilt in machine-name order; an existing page is reused when its key matches
        // the machine id, so pages already loaded keep their state.
        foreach (Machine machine in AppSettings.GetSettings().Machines2.OrderBy(m => m.Name))
        {
            EditorPage page = machinesPage.GetChildren().FirstOrDefault(p => p.GetKey().Equals(ResourceStrings.GetString(1582382908) + machine.Id.ToString()));
            if (page == null)
                page = new MachineSettingsPanel(machine);

            page.SetTitle(machine.Name);
            page.SetIcon(machine.GetIcon(16, false, false));
            machinePages.Add(page);
        }
        // Replaces the whole child list, which drops pages for machines no longer in the settings.
        machinesPage.SetChildren(machinePages);
    }

    private void OnProfileChanged(ProfileChangedMessage message)
    {
        if (machinesTreeItem is null)
            return;

        UpdateMachinePages();

        // Tree items are reconciled in three steps: refresh title and icon, drop items with no
        // page, then add items for new pages. Removal is gathered first because the list cannot
        // change while it is enumerated.
        List<FTreeItem> removedItems = new List<FTreeItem>();
        EditorPage machinesPage = pages.FirstOrDefault(p => p.GetKey().Equals(ResourceStrings.GetString(1582502915)));
        if (machinesPage == null)
            return;

        foreach (FTreeItem item in machinesTreeItem.FChildren)
        {
            EditorPage page = machinesPage.GetChildren().FirstOrDefault(p => p.GetKey().Equals(item.FKey));
            if (page == null)
            {
                removedItems.Add(item);
            }
            else
            {
                item.FName = page.GetTitle();
                item.FIcon = page.GetIcon();
            }
        }

        foreach (FTreeItem item in removedItems)
        {
            machinesTreeItem.FChildren.Remove(item);
        }

        // Adds tree items only for keys not already present, so repeated profile changes do not
        // duplicate entries.
        foreach (EditorPage page in machinesPage.GetChildren())
        {
            if (machinesTreeItem.FChildren.FirstOrDefault(i => i.FKey == page.GetKey()) is null)
                machinesTreeItem.FChildren.Add(page.CreateTreeItem());
        }

        treeItems.AddItem(machinesTreeItem);
    }

    private void OnNodeChanged(NodeChangedMessage message)
    {
        SelectPage(message.Key);
    }

    private void OnTreeSelectionChanged(object sender, EventArgs e)
    {
        // Assumes a selected item exists when selection changes.
        SelectPage(treeItems.GetSelectedItem().FKey);
    }

    protected override void OnPrimaryChanged(object sender, EventArgs e)
    {
        SaveAll();
    }

    protected void OnRefreshRequested(object sender, EventArgs e)
    {
        SaveAll();
    }

    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
        AppHost.GetMainForm().UpdateMenus();
        EventBus.Current().Publish<RefreshRequest>(new RefreshRequest());
    }

    private void SaveAll()
    {
        bool saved = false;
        // Every loaded page is saved; the loop does not stop at the first success, and the message
        // is shown at most once.
        foreach (EditorPage page in GetLoadedPages())
        {
            if (page.SaveMachineSettings())
                saved = true;
        }

        if (saved)
            AppHost.GetDialogs().ShowMessage(ResourceStrings2.SavedMessage(), ResourceStrings2.SavedCaption());

        // Settings are written and refresh is published even when no page reported a change.
        ProjectActions.SaveSettings(AppSettings.GetSettings(), string.Empty);
        AppHost.GetMainForm().UpdateMenus();
        EventBus.Current().Publish<RefreshRequest>(new RefreshRequest());
    }

    private void SelectPage(string key)
    {
        EditorPage page = GetAllPages().FirstOrDefault(p => p.GetKey().Equals(key));
        if (page != null)
            SelectPage(page, null);
    }

    private void SelectPage(EditorPage page, string tab)
    {
        if (page == null)
            return;

        if (page is MachineSettingsPanel panel)
        {
            // A machine panel with unsaved edits can only be opened while it is the current
            // machine; otherwise the call returns and the page in view stays as it is.
            if (panel.HasPendingChanges)
            {
                if (!panel.IsCurrentMachine())
                    return;
            }
        }

        colorItem.SetTitle(page.GetTitle());
        imageNode.Clear2();
        rootNode.Reset();
        // The page is loaded once, on first selection, and then marked loaded, so settings are not
        // reloaded over edits made since.
        if (!page.IsLoaded())
        {
            page.OnPanelLoad();
            page.LoadMachineSettings();
            page.SetLoaded(true);
        }
        imageNode.AddChild(page.GetControl());
        page.Navigate(tab);
        page.RefreshTabVisibility();
    }

    private void RemovePage(string key)
    {
        foreach (EditorPage page in pages)
        {
            // The child is removed only when exactly one child carries the key; a key matching
            // none or several children leaves every list unchanged, and the search stops at the
            // first parent that matches.
            if (page.GetChildren().Count(p => p.GetKey().Equals(key)) == 1)
            {
                EditorPage child = page.GetChildren().FirstOrDefault(p => p.GetKey().Equals(key));
                page.GetChildren().Remove(child);
                return;
            }
        }
    }

    public override void Dispose()
    {
        EventBus.Current().Unsubscribe<NodeChangedMessage>(OnNodeChanged);
        EventBus.Current().Unsubscribe<ProfileChangedMessage>(OnProfileChanged);
        EventBus.Current().Unsubscribe<NodeRemovedMessage>(OnNodeRemoved);
        foreach (EditorPage page in GetAllPages())
        {
            page.SubscribeMessages();
        }
        base.Dispose();
    }
}
