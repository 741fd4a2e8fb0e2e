/*
 * Lets the user edit a working list of toolbars and apply it to the application settings. The list
 * is filled in InitializeControls from Copy() results of AppSettings.ToolBars, and ApplyChanges
 * writes it back. In between, the page's handlers change toolbar order, names, visibility flags,
 * command lists and shortcuts. Each toolbar keeps CommandsIds and FShortCuts as parallel lists,
 * and every command edit changes both at the same index. Almost every handler reads the current
 * toolbar as toolbars[toolbarSelector.GetValue2()]. After an edit, UpdateSelectedFilledControls
 * refills the command list and UpdateSelectedCommandFilledControls recomputes which buttons and
 * editors are enabled.
 */
using FCore.pelleria;
using FCore.fservices;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

internal sealed class ToolbarSettingsPage : EditorPage
{
    /// <summary>
    /// Working list edited by the page; its order matches the items of toolbarSelector, so the
    /// selector value doubles as the index into it.
    /// </summary>
    private List<FToolbar> toolbars;
    private IDisplaySettings toolbarsPanel;

    private INamedItem toolbarsCaption;
    private IDisplaySettings toolbarsListPanel;

    private IIntSetting toolbarSelector;
    private IImageItem moveToolbarUpButton;
    private IImageItem moveToolbarDownButton;
    private IImageItem renameToolbarButton;
    private IImageItem addToolbarButton;
    private IImageItem deleteToolbarButton;

    private INamedItem toolbarNameText;
    private IDisplaySettings toolbarOptionsPanel;

    private IImageToggle showInMenuToggle;
    private IImageToggle showInToolbarToggle;

    /// <summary>
    /// Commands of the current toolbar, filled in CommandsIds order by
    /// UpdateSelectedFilledControls.
    /// </summary>
    private CommandListView<CommandBase> commandList;
    private IImageItem moveCommandUpButton;
    private IImageItem moveCommandDownButton;

    private INamedItem commandNameText;
    private IDisplaySettings commandPanel;

    private IToggleItem shortcutEditor;
    private INamedItem availableCommandsCaption;
    private IDisplaySettings availableCommandsPanel;
    private IDisplaySettings commandsPanel;

    private IImageItem addCommandButton;
    private IImageItem deleteCommandButton;

    /// <summary>
    /// Two-level tree of command groups and their commands that AddCommand picks from.
    /// </summary>
    private ITreeItemCollection availableCommandsTree;

    /// <summary>
    /// Handlers are attached before toolbars is filled, and the selector is populated only at the
    /// end, once the working list exists.
    /// </summary>
    public override void InitializeControls()
    {
        InitializeCommandsTree();

        addToolbarButton.AddClickedHandler(AddToolbar);
        deleteToolbarButton.AddClickedHandler(DeleteToolbar);
        renameToolbarButton.AddClickedHandler(RenameToolbar);

        moveToolbarUpButton.AddClickedHandler((a, d) =>
        {
            // The first toolbar cannot move up. Otherwise it swaps with its predecessor: with
            // index 2, entries 2 and 1 trade places and the selection follows to 1.
            if (toolbarSelector.GetValue2() == 0) return;
            if (toolbars.Count < 2) return;
            int index = toolbarSelector.GetValue2();
            FToolbar temp = toolbars[index];
            toolbars[index] = toolbars[index - 1];
            toolbars[index - 1] = temp;

            // UpdateToolbarsAvalable resets the selection to 0, so the moved toolbar is reselected
            // afterwards.
            UpdateToolbarsAvalable();
            toolbarSelector.SetValue(index - 1);
            UpdateSelectedCommandFilledControls();
        });
        moveToolbarDownButton.AddClickedHandler((a, d) =>
        {
            // The last toolbar cannot move down; the swap mirrors the move-up handler with index +
            // 1.
            if (toolbarSelector.GetValue2() == toolbars.Count - 1) return;
            if (toolbars.Count < 2) return;

            int index = toolbarSelector.GetValue2();
            FToolbar temp = toolbars[index];
            toolbars[index] = toolbars[index + 1];
            toolbars[index + 1] = temp;

            UpdateToolbarsAvalable();
            toolbarSelector.SetValue(index + 1);
            UpdateSelectedCommandFilledControls();
        });

        toolbarSelector.AddChangedHandler(AfterSelectedChanged);

        showInMenuToggle.AddLoadedHandler(ShowInMenuChanged);
        showInToolbarToggle.AddLoadedHandler(ShowInToolbarChanged);

        availableCommandsTree.AddSelectionChangedHandler(TreeSelectionChanged);


        addCommandButton.AddClickedHandler(AddCommand);
        deleteCommandButton.AddClickedHandler(DeleteCommand);

        moveCommandDownButton.AddClickedHandler(DownCommand);
        moveCommandUpButton.AddClickedHandler(UpCommand);

        commandList.AddSelectedItemChangedHandler(AfterCommandsSelectChanged);
        shortcutEditor.AddChangedHandler(SettingHotKeyChanged);

        // Edits go to this list of Copy() results; AppSettings.ToolBars is reassigned only in
        // ApplyChanges.
        toolbars = new List<FToolbar>();
        foreach (FToolbar w in AppSettings.GetInstance().ToolBars)
        {
            toolbars.Add(w.Copy());
        }

        UpdateToolbarsAvalable();
    }
    /// <summary>
    /// Builds the tree shown in availableCommandsTree from CommandRegistry.CommandGroups. Group
    /// nodes carry a fixed resource string as FTag, and command nodes carry the command id, which
    /// AddCommand relies on to tell them apart.
    /// </summary>
    private void InitializeCommandsTree()
    {
        ToolbarSettings ar;
        FTreeListObjects.FTreeItem it;
        FTreeListObjects.FTreeItem sub;

        ObservableCollection<FTreeListObjects.FTreeItem> entities = new ObservableCollection<FTreeListObjects.FTreeItem>();

        foreach (ToolbarSettings ad in CommandRegistry.CommandGroups)
        {
            ar = ad;

            // Groups shown neither in a toolbar nor in a menu are left out of the tree entirely.
            if (!ar.GetShowInToolbar() && !ar.GetShowInMenu())
            {
                continue;
            }
            it = new FTreeListObjects.FTreeItem();
            it.FName = LocalizedText.Localize(ar.GetToolbarName());
            it.FKey = ar.GetToolbarName();
            it.FTag = ResourceStrings.GetString(1582386770);

            // Only commands whose IsVisible() is true become child nodes; a group may still appear
            // with no children.
            foreach (CommandBase item in ar.GetItems().Where(a => a.IsVisible()))
            {
                sub = new FTreeListObjects.FTreeItem();
                sub.FName = item.GetName();
                sub.FKey = item.GetKey();
                sub.FTag = item.GetId();

                SKBitmap image = item.GetIcon(16);
                // Commands without a 16-pixel icon keep the node's default icon.
                if (image != null) sub.FIcon = image;

                it.FChildren.Add(sub);
            }

            entities.Add(it);
        }

        availableCommandsTree.Items(entities);
    }
    /// <summary>
    /// Re-reads the visibility flags of the current toolbar into the toggles whenever the command
    /// selection changes.
    /// </summary>
    private void AfterCommandsSelectChanged(object a, EventArgs d)
    {
        UpdateSelectedCommandFilledControls();

        showInMenuToggle.IsChecked(toolbars[toolbarSelector.GetValue2()].ShowInMenu);
        showInToolbarToggle.IsChecked(toolbars[toolbarSelector.GetValue2()].ShowInToolbar);
    }
    private void AfterSelectedChanged(object a, EventArgs d)
    {
        UpdateSelectedFilledControls();
        FToolbar tt = toolbars[toolbarSelector.GetValue2()];

        // Toolbars that are not DeleteAble can be neither renamed nor deleted through the buttons.
        renameToolbarButton.IsActive(tt.DeleteAble);
        deleteToolbarButton.IsActive(tt.DeleteAble);

        UpdateSelectedCommandFilledControls();
    }
    private void TreeSelectionChanged(object a, EventArgs d)
    {
        UpdateSelectedCommandFilledControls();
    }

    /// <summary>
    /// Returns true when the working list differs from the stored settings. That is the case when
    /// the counts differ, when a toolbar's NameKey has no stored match, or when its command ids or
    /// shortcuts differ in order or content; ShowInMenu and ShowInToolbar are not compared. The
    /// stored list is replaced with copies whatever the result.
    /// </summary>
    public override bool ApplyChanges()
    {
        bool sett = toolbars.Count != AppSettings.GetInstance().ToolBars.Count;
        foreach (FToolbar w in toolbars)
        {
            // Stored toolbars are matched by NameKey, not by position, so reordering alone does
            // not set the flag.
            FToolbar originalSetting = AppSettings.GetInstance().ToolBars.
                FirstOrDefault((a) => { return a.NameKey.Equals(w.NameKey); });

            if (originalSetting == null)
            {
                sett = true;
                break;
            }

            if (!originalSetting.CommandsIds.SequenceEqual(w.CommandsIds))
            {
                sett = true;
                break;
            }

            if (!originalSetting.FShortCuts.SequenceEqual(w.FShortCuts))
            {
                sett = true;
                break;
            }
        }

        AppSettings.GetInstance().ToolBars = new List<FToolbar>();
        foreach (FToolbar w in toolbars)
        {
            AppSettings.GetInstance().ToolBars.Add(w.Copy());
        }

        return sett;
    }

    /// <summary>
    /// Refills the selector with localized names and selects the first toolbar when any exist.
    /// Callers that want another selection set it afterwards.
    /// </summary>
    private void UpdateToolbarsAvalable()
    {
        toolbarSelector.SetItems(toolbars.Select((a) => { return LocalizedText.Localize(a.NameKey); }).ToList());
        if (toolbars.Count > 0)
            toolbarSelector.SetValue(0);
    }
    /// <summary>
    /// Rebuilds the command list for the current toolbar. Ids that CommandRegistry cannot resolve
    /// are skipped, so list positions can differ from CommandsIds indexes.
    /// </summary>
    private void UpdateSelectedFilledControls()
    {
        FToolbar selectedItem = toolbars[toolbarSelector.GetValue2()];

        commandList.Clear();

        foreach (string w in selectedItem.CommandsIds)
        {
            CommandBase ar = CommandRegistry.FindCommandById(w);

            if (ar != null)
            {
                var icon = ar.GetIcon(16);

                commandList.SetOptions(ar, icon, ar.GetName(), Array.Empty<string>());
            }
        }

        toolbarNameText.SetText(LocalizedText.Localize(selectedItem.NameKey));
        showInMenuToggle.IsChecked(selectedItem.ShowInMenu);
        showInToolbarToggle.IsChecked(selectedItem.ShowInToolbar);
    }
    /// <summary>
    /// Enables Add only while a tree node is selected, and the move and delete buttons while any
    /// command is selected. The shortcut editor is filled and enabled only when exactly one command
    /// is selected.
    /// </summary>
    private void UpdateSelectedCommandFilledControls()
    {
        int index;

        int selectItemsCount = commandList.GetSelectedItems().Count;

        addCommandButton.IsActive((availableCommandsTree.SelectedItem() != null));
        moveCommandUpButton.IsActive((selectItemsCount > 0));
        moveCommandDownButton.IsActive((selectItemsCount > 0));
        deleteCommandButton.IsActive((selectItemsCount > 0));

        if (selectItemsCount == 1)
        {
            if (toolbarSelector.GetValue2() != -1)
            {
                CommandBase selectedCommand = commandList.GetSelectedItems().First();
                FToolbar wtt = toolbars[toolbarSelector.GetValue2()];

                index = wtt.CommandsIds.IndexOf(selectedCommand.GetId());

                // If the command's index has no matching entry in FShortCuts, the editor shows the
                // text of FKey.Unknown instead.
                if (ListBounds.IsValidIndex(wtt.FShortCuts, index))
                    shortcutEditor.SetText(toolbars[toolbarSelector.GetValue2()].FShortCuts[index]);
                else shortcutEditor.SetText(KeyService.FKey.Unknown.ToString());

                shortcutEditor.IsActive(true);
                commandNameText.SetText(selectedCommand.GetName());
                return;
            }
        }
        // Reached for zero or several selected commands, or when no toolbar is selected; it
        // disables and clears the editor and name.
        shortcutEditor.IsActive(false);
        commandNameText.SetText(string.Empty);
        shortcutEditor.SetText(string.Empty);
    }
    /// <summary>
    /// Replaces the NameKey of the current toolbar with the entered text; cancelling or entering an
    /// empty name leaves it unchanged.
    /// </summary>
    private void RenameToolbar(object a, EventArgs d)
    {
        if (toolbars.Count == 0) { return; }

        int currentIndex = toolbarSelector.GetValue2();
        NameInputDialog fplt = new NameInputDialog(ResourceStrings2.ToolbarNameTitle(), toolbars[currentIndex].NameKey);

        fplt.ShowModal();

        if (!fplt.IsConfirmed()) return;

        String newName = fplt.GetEnteredName();

        if (!String.IsNullOrEmpty(newName))
        {
            toolbars[currentIndex].NameKey = newName;

            UpdateToolbarsAvalable();
            toolbarSelector.SetValue(currentIndex);

            UpdateSelectedCommandFilledControls();
        }
    }
    /// <summary>
    /// After removal the selector is rebuilt and the selection returns to the first toolbar.
    /// </summary>
    private void DeleteToolbar(object a, EventArgs d)
    {
        if (toolbars.Count == 0)
            return;

        if (AppHost.GetInstance().ShowYesNo(ResourceStrings2.DeleteToolbarText(), ResourceStrings2.DeleteToolbarCaption()))
        {
            int currentIndex = toolbarSelector.GetValue2();
            toolbars.RemoveAt(currentIndex);
            UpdateToolbarsAvalable();
            UpdateSelectedCommandFilledControls();
        }
    }
    /// <summary>
    /// The dialog is prefilled with a default name; an empty name or one equal to an existing
    /// NameKey is rejected with a warning.
    /// </summary>
    private void AddToolbar(object a, EventArgs d)
    {
        NameInputDialog fplt = new NameInputDialog(ResourceStrings2.ToolbarNameTitle(),
            ResourceStrings2.NewToolbarName() + ResourceStrings.GetString(1582386753));

        fplt.ShowModal();

        if (!fplt.IsConfirmed()) return;

        string name = fplt.GetEnteredName();

        if (String.IsNullOrEmpty(name))
        {
            AppHost.GetInstance().ShowWarningAlert(ResourceStrings2.ToolbarNameTitle());
            return;
        }

        // Names are compared exactly against NameKey values, not against their localized display
        // text.
        if (toolbars.Select((a) => { return a.NameKey; }).ToList().Contains(name))
        {
            AppHost.GetInstance().ShowWarningAlert(ResourceStrings2.ToolbarNameExists());
            return;
        }

        toolbars.Add(new FToolbar(name));
        UpdateToolbarsAvalable();
        // The new toolbar, appended last, becomes the selection.
        toolbarSelector.SetValue(toolbars.Count - 1);

        UpdateSelectedCommandFilledControls();
    }

    /// <summary>
    /// Writes a toggle state straight into the current toolbar.
    /// </summary>
    private void ShowInMenuChanged(object a, EventArgs d)
    {
        toolbars[toolbarSelector.GetValue2()].ShowInMenu = showInMenuToggle.IsChecked();
    }
    private void ShowInToolbarChanged(object a, EventArgs d)
    {
        toolbars[toolbarSelector.GetValue2()].ShowInToolbar = showInToolbarToggle.IsChecked();
    }

    /// <summary>
    /// Moves the first selected command one place up in both parallel lists; Math.Max keeps a
    /// command already at 0 at 0.
    /// </summary>
    private void UpCommand(object a, EventArgs d)
    {
        if (commandList.GetSelectedItems().Count > 0)
        {
            string id = commandList.GetSelectedItems().First().GetId();

            int index = toolbars[toolbarSelector.GetValue2()].CommandsIds.IndexOf(id);

            string shortKey = toolbars[toolbarSelector.GetValue2()].FShortCuts[index];

            toolbars[toolbarSelector.GetValue2()].CommandsIds.RemoveAt(index);
            toolbars[toolbarSelector.GetValue2()].FShortCuts.RemoveAt(index);

            index = Math.Max(index - 1, 0);

            toolbars[toolbarSelector.GetValue2()].CommandsIds.Insert(index, id);
            toolbars[toolbarSelector.GetValue2()].FShortCuts.Insert(index, shortKey);

            // The list is rebuilt before reselecting, so the command is selected at its new index.
            UpdateSelectedFilledControls();

            commandList.SetValue(index);

            UpdateSelectedCommandFilledControls();
        }
    }
    /// <summary>
    /// Moves the first selected command one place down. After removal the list is one shorter, so
    /// with 3 commands and index 2, Math.Min(3, 2) = 2 reinserts it at the end.
    /// </summary>
    private void DownCommand(object a, EventArgs d)
    {
        if (commandList.GetSelectedItems().Count > 0)
        {
            string id = commandList.GetSelectedItems().First().GetId();

            int index = toolbars[toolbarSelector.GetValue2()].CommandsIds.IndexOf(id);

            string shortKey = toolbars[toolbarSelector.GetValue2()].FShortCuts[index];

            toolbars[toolbarSelector.GetValue2()].CommandsIds.RemoveAt(index);
            toolbars[toolbarSelector.GetValue2()].FShortCuts.RemoveAt(index);

            index = Math.Min(index + 1, toolbars[toolbarSelector.GetValue2()].CommandsIds.Count);

            toolbars[toolbarSelector.GetValue2()].CommandsIds.Insert(index, id);
            toolbars[toolbarSelector.GetValue2()].FShortCuts.Insert(index, shortKey);

            UpdateSelectedFilledControls();

            commandList.SetValue(index);
            UpdateSelectedCommandFilledControls();
        }
    }
    /// <summary>
    /// Removes the first selected command and its shortcut at the same index so the parallel lists
    /// stay aligned.
    /// </summary>
    private void DeleteCommand(object a, EventArgs d)
    {
        if (commandList.GetSelectedItems().Count > 0)
        {
            string id = commandList.GetSelectedItems().First().GetId();

            int index = toolbars[toolbarSelector.GetValue2()].CommandsIds.IndexOf(id);

            toolbars[toolbarSelector.GetValue2()].CommandsIds.RemoveAt(index);
            toolbars[toolbarSelector.GetValue2()].FShortCuts.RemoveAt(index);

            UpdateSelectedFilledControls();
            UpdateSelectedCommandFilledControls();
        }
    }
    /// <summary>
    /// Group nodes carry the fixed resource string as their tag, so selecting one adds nothing. A
    /// command already on the toolbar is not added twice.
    /// </summary>
    private void AddCommand(object a, EventArgs d)
    {
        if (availableCommandsTree.SelectedItem() == null)
        {
            return;
        }
        string id = availableCommandsTree.SelectedItem().FTag.ToString();

        if (id.Equals(ResourceStrings.GetString(1582386770))) return;

        if (!toolbars[toolbarSelector.GetValue2()].CommandsIds.Contains(id))
        {
            toolbars[toolbarSelector.GetValue2()].CommandsIds.Add(id);

            CommandBase command = CommandRegistry.FindCommandById(id);

            // A new command starts with the text of its default key as its shortcut.
            toolbars[toolbarSelector.GetValue2()].FShortCuts.Add(EnumText.GetText(command.GetDefaultKey()));

            UpdateSelectedFilledControls();
            UpdateSelectedCommandFilledControls();
        }
    }

    /// <summary>
    /// The sender is the key value itself. Its low 16 bits are the key and the remaining high bits
    /// the modifiers; for example, 0x20041 splits into key 0x41 and modifiers 0x20000.
    /// </summary>
    private void SettingHotKeyChanged(object a, EventArgs d)
    {
        KeyService.FKey bt = (KeyService.FKey)a;

        try
        {

            int forWORKKey = (int)bt & 65535;
            KeyService.FKey shortCutKey = (KeyService.FKey)forWORKKey;
            KeyService.FKey controlButtons = (KeyService.FKey)(((int)bt) & ((int)-65536));

            // A value without modifier bits is refused with an information alert; one with
            // modifiers but no key part is ignored.
            if (controlButtons <= 0)
            {
                AppHost.GetInstance().ShowInformationAlert(ResourceStrings2.ShortcutModifierRequired());
                return;
            }

            if (shortCutKey == 0)
            {
                return;
            }

            if (bt == 0)
            {
                AppHost.GetInstance().ShowInformationAlert(ResourceStrings2.ShortcutModifierRequired());
                return;
            }

            shortcutEditor.SetText(EnumText.GetText(bt));

            // Any other command in any toolbar holding the same shortcut text has it reset to the
            // Unknown text, and the user is told per command that is found. The selected command's
            // own shortcut is set only after this pass.
            foreach (FToolbar wtt in toolbars)
            {
                for (int j = 0; j < wtt.FShortCuts.Count; j++)
                {
                    if (wtt.FShortCuts[j].Equals(EnumText.GetText(bt)))
                    {
                        wtt.FShortCuts[j] = EnumText.GetText(KeyService.FKey.Unknown);
                        CommandBase command2 = CommandRegistry.FindCommandById(wtt.CommandsIds[j]);

                        if (command2 != null)
                            AppHost.GetInstance().ShowInformationAlert(ResourceStrings2.ShortcutRemovedFrom() +
                                ResourceStrings.GetString(1582503739) + command2.GetName());
                    }
                }
            }

            CommandBase command = commandList.GetSelectedItems().First();

            int index = toolbars[toolbarSelector.GetValue2()].CommandsIds.IndexOf(command.GetId());
            // The shortcut is stored at the command's index in CommandsIds, matching the parallel
            // FShortCuts entry.
            toolbars[toolbarSelector.GetValue2()].FShortCuts[index] = EnumText.GetText(bt);
        }
        catch (Exception e)
        {
            // The error is shown and logged to the console, then rethrown to the caller of the
            // handler.
            AppHost.GetInstance().ShowErrorAlert(ResourceStrings2.ShortcutAssignError() +
                Environment.NewLine + Environment.NewLine + ResourceStrings2.ErrorDetails() +
                ResourceStrings.GetString(1582503739) + e.Message);

            Console.WriteLine(e);
            throw;
        }
    }

    public override void OnDeactivate()
    {
    }
}
