using System;
using System.Collections.Generic;
using System.Linq;
using FTreeListObjects;

internal sealed partial class MachineTreeSync
{
    /// <summary>
    /// The configuration window: the tree of the given groups on the left, the selected item's
    /// title and page on the right, the Cancel/OK row below. tabInView names the item shown first
    /// (the first group when null or unknown) and settingInView the part of it to bring into view.
    /// </summary>
    public MachineTreeSync(IPrintMachine window, List<TreeCommandBase> items, string tabInView, string settingInView)
        : base(window, LocalizedStrings.ConfigurationText())
    {
        this.items = items;
        UpdateMachineItems();
        frameSettings = AppStartup.notifier.CreateFrame(null);
        detailFrameSettings = AppStartup.notifier.CreateFrame(null);
        reloadButton = AppStartup.notifier.CreateButton(OnReloadRequested, string.Empty, null);
        treeSelection = AppStartup.notifier.CreateStatusItem();
        titleItem = AppStartup.notifier.CreateLabel(string.Empty);
        toolbarService = AppStartup.notifier.CreateSidePanel(panelHeight);
        contentSeries = AppStartup.notifier.CreateChart();

        string machinesKey = EncodedStringTable.LookupString(-2032513212);
        // The tree is built from the whole list (AddItem only refreshes a node the tree already holds).
        var nodes = new System.Collections.ObjectModel.ObservableCollection<FTreeItem>();
        foreach (TreeCommandBase root in items)
        {
            FTreeItem node = root.ToTreeItem();
            if (node.FKey == machinesKey)
                machinesNode = node;
            nodes.Add(node);
        }
        treeSelection.SetItems(nodes);
        TreeCommandBase first = GetAllItems().FirstOrDefault(item => tabInView != null && item.GetKey().Equals(tabInView)) ?? items.FirstOrDefault();
        // The tree shows the item's node selected; a tree without a selection selects its first node when shown.
        treeSelection.SetSelected(new FTreeItem { FKey = first.GetKey() });
        treeSelection.AddSelectionChanged(OnTreeSelectionChanged);

        MessageBus.GetInstance().Subscribe<TextMessage>(OnTextMessage);
        MessageBus.GetInstance().Subscribe<MachineListChangedMessage>(OnMachineListChanged);
        MessageBus.GetInstance().Subscribe<TextLabel4>(OnRemoveRequested);

        // Tree 30 %, page 70 %; the page column holds the title, the page and the reload button.
        frameSettings.SetValues(new float[] { 30f, 70f });
        detailFrameSettings.SetValues(new float[] { 100f });
        detailFrameSettings.ApplyValues(new object[] { titleItem });
        detailFrameSettings.ApplyValues(new object[] { contentSeries });
        detailFrameSettings.ApplyValues(new object[] { reloadButton });
        frameSettings.ApplyValues(new object[] { treeSelection, detailFrameSettings });
        BuildButtons(true);
        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { frameSettings, PreviewControl });

        SelectItem(first, settingInView);
    }

    /// <summary>Shows the window and waits until it is closed.</summary>
    public void ShowModal() => ShowDialog();
}
