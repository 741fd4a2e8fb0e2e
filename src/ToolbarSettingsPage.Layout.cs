using System.Collections.Generic;
using FCore.pelleria;

/// <summary>The controls and layout of the toolbar settings page; OnDeactivate fills and wires them.</summary>
internal sealed partial class ToolbarSettingsPage
{
    private static readonly int CommandRowSize = 24;

    public ToolbarSettingsPage()
        : base(nameof(ToolbarSettingsPage), LocalizedStrings.ToolbarsText(), (SkiaSharp.SKBitmap)null)
    {
        toolbars = new List<FToolbar>();
        toolbarsLabel = AppStartup.notifier.CreateGroup(LocalizedStrings.ToolbarsText());
        toolbarListFrame = AppStartup.notifier.CreateFrame();
        toolbarButtonsFrame = AppStartup.notifier.CreateFrame();
        toolbarCombo = AppStartup.notifier.CreateComboBox(nameof(toolbarCombo), null, new List<string>());
        moveToolbarUpButton = AppStartup.notifier.CreateButton(null, "\u25B2");
        moveToolbarDownButton = AppStartup.notifier.CreateButton(null, "\u25BC");
        renameToolbarButton = AppStartup.notifier.CreateButton(null, ResourceStrings2.ToolbarNameTitle());
        addToolbarButton = AppStartup.notifier.CreateButton(null, ResourceStrings2.NewToolbarName());
        deleteToolbarButton = AppStartup.notifier.CreateButton(null, ResourceStrings2.DeleteToolbarCaption());

        toolbarNameLabel = AppStartup.notifier.CreateGroup(string.Empty);
        toolbarFrame = AppStartup.notifier.CreateFrame();
        showInMenuCheckBox = AppStartup.notifier.CreateCheckBox(nameof(showInMenuCheckBox), nameof(FToolbar.ShowInMenu));
        showInToolbarCheckBox = AppStartup.notifier.CreateCheckBox(nameof(showInToolbarCheckBox), nameof(FToolbar.ShowInToolbar));
        toolbarCommandsList = AppStartup.notifier.CreateList<ElementBase2>(CommandRowSize);
        // Its two columns, the icon and the name filling the width (the list's Apply sizes its last column).
        toolbarCommandsList.Configure(CommandRowSize, string.Empty, false);
        toolbarCommandsList.Configure(CommandRowSize, string.Empty, true);
        moveCommandUpButton = AppStartup.notifier.CreateButton(null, "\u25B2");
        moveCommandDownButton = AppStartup.notifier.CreateButton(null, "\u25BC");

        commandNameLabel = AppStartup.notifier.CreateGroup(string.Empty);
        shortcutFrame = AppStartup.notifier.CreateFrame();
        shortcutItem = AppStartup.notifier.CreateTextInput(nameof(shortcutItem));

        commandsLabel = AppStartup.notifier.CreateGroup(LocalizedStrings.CommandsText());
        commandsFrame = AppStartup.notifier.CreateFrame();
        commandButtonsFrame = AppStartup.notifier.CreateFrame();
        addCommandButton = AppStartup.notifier.CreateButton(null, "+");
        removeCommandButton = AppStartup.notifier.CreateButton(null, "-");
        commandTree = AppStartup.notifier.CreateStatusItem();

        BuildLayout();
    }

    /// <summary>
    /// Four groups, one under the other: the toolbar list with its buttons, the selected toolbar
    /// (flags, its commands and their order), the selected command's shortcut, and the tree of all
    /// commands with add and remove.
    /// </summary>
    private void BuildLayout()
    {
        toolbarButtonsFrame.SetValues(new float[] { 20f, 20f, 20f, 20f, 20f });
        toolbarButtonsFrame.ApplyValues(new object[] { moveToolbarUpButton, moveToolbarDownButton, renameToolbarButton, addToolbarButton, deleteToolbarButton });
        toolbarListFrame.SetValues(new float[] { 100f });
        toolbarListFrame.ApplyValues(new object[] { toolbarCombo });
        toolbarListFrame.ApplyValues(new object[] { toolbarButtonsFrame });
        toolbarsLabel.SetContent(toolbarListFrame);

        toolbarFrame.SetValues(new float[] { 50f, 50f });
        toolbarFrame.ApplyValues(new object[] { showInMenuCheckBox, showInToolbarCheckBox });
        toolbarFrame.ApplyValues(new object[] { toolbarCommandsList });
        toolbarFrame.ApplyValues(new object[] { moveCommandUpButton, moveCommandDownButton });
        toolbarNameLabel.SetContent(toolbarFrame);

        shortcutFrame.SetValues(new float[] { 100f });
        shortcutFrame.ApplyValues(new object[] { shortcutItem });
        commandNameLabel.SetContent(shortcutFrame);

        commandButtonsFrame.SetValues(new float[] { 50f, 50f });
        commandButtonsFrame.ApplyValues(new object[] { addCommandButton, removeCommandButton });
        commandsFrame.SetValues(new float[] { 100f });
        commandsFrame.ApplyValues(new object[] { commandTree });
        commandsFrame.ApplyValues(new object[] { commandButtonsFrame });
        commandsLabel.SetContent(commandsFrame);

        GetResource().AddItems(new IPersistable[] { toolbarsLabel, toolbarNameLabel, commandNameLabel, commandsLabel });
    }
}
