/*
 * Lets the user edit a working copy of the application's toolbars: add, rename, delete and reorder
 * toolbars, and add, remove, reorder and assign shortcuts to the commands on the selected one.
 * OnDeactivate fills the command tree from the application's command groups, attaches every
 * handler, and then copies the saved toolbars into the page's own list. Every handler finds the
 * toolbar to edit through the combo's selection index, so the combo's item order must always match
 * the order of that list. Each command's id and its shortcut string sit at the same position in
 * two lists, and every edit changes both lists together. IsReady writes the working copy back to
 * the settings and reports whether anything changed.
 */
using FCore;
using FCore.pelleria;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using FKey = FCore.fservices.KeyService.FKey;

internal sealed partial class ToolbarSettingsPage : TreeCommandBase
{
        /// <summary>
        /// Working copies of the settings toolbars, each made with Duplicate. It is filled at the
        /// end of OnDeactivate and stays null until then.
        /// </summary>
        private List<FToolbar> toolbars;
        private IFrameSettings toolbarListFrame;
        private LabelControl toolbarsLabel;
        private IFrameSettings toolbarButtonsFrame;
        private ComboControl2 toolbarCombo;
        private Button2 moveToolbarUpButton;
        private Button2 moveToolbarDownButton;
        private Button2 renameToolbarButton;
        private Button2 addToolbarButton;
        private Button2 deleteToolbarButton;
        private LabelControl toolbarNameLabel;
        private IFrameSettings toolbarFrame;
        private CheckBoxInput showInMenuCheckBox;
        private CheckBoxInput showInToolbarCheckBox;
        /// <summary>
        /// The handlers below act on the first element that GetList returns, and UpdateCommandState
        /// turns on shortcut editing only when that list holds exactly one element.
        /// </summary>
        private IListHolder<ElementBase2> toolbarCommandsList;
        private Button2 moveCommandUpButton;
        private Button2 moveCommandDownButton;
        private LabelControl commandNameLabel;
        private IFrameSettings shortcutFrame;
        /// <summary>
        /// Its Hovered event sends the captured key as the sender to OnShortcutKeyChanged.
        /// </summary>
        private IOptionItem shortcutItem;
        private LabelControl commandsLabel;
        private IFrameSettings commandsFrame;
        private IFrameSettings commandButtonsFrame;
        private Button2 addCommandButton;
        private Button2 removeCommandButton;
        /// <summary>
        /// Group nodes carry a fixed tag that command nodes never get, which lets AddCommand reject
        /// a selected group.
        /// </summary>
        private ITreeSelection commandTree;
        
    /// <summary>
    /// The handlers only run after this method returns, so the toolbars list assigned near the end
    /// is already set when any handler reads it.
    /// </summary>
    public override void OnDeactivate()
    {
        FillCommandTree();

        addToolbarButton.AddActivatedHandler(new System.EventHandler((_, __) =>
        {
            // Opens an input row whose prompt joins a localized text with a table string;
            // IsChecked and GetLabel are read only after ShowWindow returns.
            var fInputBox = new OptionRow(LocalizedStrings.LocalizedText0622(), LocalizedStrings.LocalizedText2032495607() + EncodedStringTable.LookupString(-2032609081));
            fInputBox.ShowWindow();
            if (!fInputBox.IsChecked())
            {
                return;
            }

            var fTBarName = fInputBox.GetLabel();
            if (string.IsNullOrEmpty(fTBarName))
            {
                AppStartup.GetErrorLogger().ShowWarning(LocalizedStrings.LocalizedText0622());
                return;
            }

            // Compares the raw NameKey values with the entered text using exact string equality,
            // so "Tools" and "tools" can both be added.
            if (toolbars.Select(id => id.NameKey).ToList().Contains(fTBarName))
            {
                AppStartup.GetErrorLogger().ShowWarning(LocalizedStrings.LocalizedText177());
                return;
            }

            // The new toolbar goes at the end. FillToolbarCombo resets the selection to 0, so
            // SetCount(Count - 1) is then called to select the new last entry.
            toolbars.Add(new FToolbar(fTBarName));
            FillToolbarCombo();
            toolbarCombo.SetCount(toolbars.Count - 1);
            UpdateCommandState();
        }));

        deleteToolbarButton.AddActivatedHandler(new System.EventHandler((_, __) =>
        {
            if (toolbars.Count == 0)
            {
                return;
            }
            
            if (AppStartup.GetErrorLogger().AskYesNo(LocalizedStrings.rcn(), LocalizedStrings.rcl()))
            {
                // Removes the selected toolbar; after the refill the selection goes back to index
                // 0 whenever any toolbars remain.
                var index = toolbarCombo.GetSelectionIndex();
                toolbars.RemoveAt(index);
                FillToolbarCombo();
                UpdateCommandState();
            }
        }));

        renameToolbarButton.AddActivatedHandler(new System.EventHandler(RenameToolbar));

        moveToolbarUpButton.AddActivatedHandler(new System.EventHandler((_, __) =>
        {
            if (toolbarCombo.GetSelectionIndex() == 0)
            {
                return;
            }
            
            if (toolbars.Count < 2)
            {
                return;
            }

            // Swaps the selected toolbar with the one above it, then selects the moved toolbar
            // again. For example, index 2 swaps with index 1 and the selection moves to 1.
            var index = toolbarCombo.GetSelectionIndex();
            var fTmpBar= toolbars[index];
            toolbars[index] = toolbars[index - 1];
            toolbars[index - 1] = fTmpBar;

            FillToolbarCombo();
            toolbarCombo.SetCount(index - 1);
            UpdateCommandState();
        }));

        moveToolbarDownButton.AddActivatedHandler(new System.EventHandler(MoveToolbarDown));

        toolbarCombo.AddIndexChangedHandler(new System.EventHandler(OnToolbarSelected));
        
        showInMenuCheckBox.AddCheckedChangedHandler(new System.EventHandler(OnShowInMenuChanged));
        showInToolbarCheckBox.AddCheckedChangedHandler(new System.EventHandler(OnShowInToolbarChanged));

        commandTree.AddSelectionChanged(new System.EventHandler((_, __) =>
        {
            UpdateCommandState();
        }));

        addCommandButton.AddActivatedHandler(new System.EventHandler(AddCommand));
        removeCommandButton.AddActivatedHandler(new System.EventHandler(RemoveCommand));
        moveCommandDownButton.AddActivatedHandler(new System.EventHandler(MoveCommandDown));
        moveCommandUpButton.AddActivatedHandler(new System.EventHandler(MoveCommandUp));
        toolbarCommandsList.AddStarted(new System.EventHandler((_, __) =>
        {
            UpdateCommandState();
            showInMenuCheckBox.SetBoxChecked(toolbars[toolbarCombo.GetSelectionIndex()].ShowInMenu);
            showInToolbarCheckBox.SetBoxChecked(toolbars[toolbarCombo.GetSelectionIndex()].ShowInToolbar);
        }));

        shortcutItem.AddHovered(new System.EventHandler(OnShortcutKeyChanged));

        #region convert to local struct

        // Edits go to these duplicates, so the saved settings stay unchanged until IsReady copies
        // them back.
        toolbars = new List<FToolbar>();
        foreach (var toolbar in SceneState.GetSettings().ToolBars)
        {
            toolbars.Add(toolbar.Duplicate());
        }

        #endregion

        FillToolbarCombo();
    }
    /// <summary>
    /// Builds a two-level tree with a node for each command group and the group's commands as its
    /// children, then replaces the tree's items in one call.
    /// </summary>
    private void FillCommandTree()
    {
            var fTreeItem = default(FTreeListObjects.FTreeItem);
            var fRootChildren = new ObservableCollection<FTreeListObjects.FTreeItem>();
            var fBitmap = default(SKBitmap);
            
            foreach (var commandGroup in AppHost.AllCommandGroups)
            {
                // A group is skipped only when both IsInWorkflows() and IsOnToolbars() are false.
                if (!commandGroup.IsInWorkflows())
                {
                    if (!commandGroup.IsOnToolbars())
                    {
                        continue;
                    }
                }
                
                // The group's tag comes from the same table lookup that AddCommand compares
                // against.
                fTreeItem = new FTreeListObjects.FTreeItem
                {
                    FName = Localizer.Localize(commandGroup.GetKey()),
                    FKey = commandGroup.GetKey(),
                    FTag = EncodedStringTable.LookupString(-2032609038)
                };
                // Only commands whose IsExpanded returns true appear under a group.
                foreach (var command in commandGroup.GetCommands().Where(element => element.IsExpanded()))
                {
                    // FTag holds the command's GetName value, which AddCommand stores as the id in
                    // CommandsIds.
                    var commandItem = new FTreeListObjects.FTreeItem
                    {
                        FName = command.GetTag(),
                        FKey = command.GetCategory(),
                        FTag = command.GetName()
                    };
                    
                    // When GetIcon returns null, the item keeps no icon.
                    fBitmap = command.GetIcon(16);
                    if (fBitmap != null)
                    {
                        commandItem.FIcon = fBitmap;
                    }

                    fTreeItem.FChildren.Add(commandItem);
                }
                
                fRootChildren.Add(fTreeItem);
            }
            
            commandTree.ReplaceItems(fRootChildren);
    }
    /// <summary>
    /// Shows the newly selected toolbar, enables rename and delete only when its DeleteAble flag is
    /// set, then refreshes the command buttons.
    /// </summary>
    private void OnToolbarSelected(object _, EventArgs __)
    {
        ShowSelectedToolbar();
        renameToolbarButton.SetActive(
            toolbars[toolbarCombo.GetSelectionIndex()].DeleteAble);
        deleteToolbarButton.SetActive(
            toolbars[toolbarCombo.GetSelectionIndex()].DeleteAble);
        UpdateCommandState();
    }
    /// <summary>
    /// Returns true when the count differs from the saved toolbars, when a working toolbar's
    /// NameKey matches no saved one, or when the ids or shortcuts of a matched toolbar differ in
    /// content or order. For example, swapping two commands makes SequenceEqual false. The first
    /// difference found ends the loop.
    /// </summary>
    public override bool IsReady()
    {
            bool fReturn = toolbars.Count != SceneState.GetSettings().ToolBars.Count;
            foreach (var userBar in toolbars)
            {
                var fTBar = SceneState.GetSettings().ToolBars.FirstOrDefault(toolbar =>
                    toolbar.NameKey.Equals(userBar.NameKey));
                if (fTBar != null)
                {
                    if (!fTBar.CommandsIds.SequenceEqual(userBar.CommandsIds))
                    {
                        fReturn = true;
                        break;
                    }

                    if (!fTBar.FShortCuts.SequenceEqual(userBar.FShortCuts))
                    {
                        fReturn = true;
                        break;
                    }

                    continue;
                }

                fReturn = true;
                break;
            }

            // The settings list is replaced with fresh duplicates whatever the result, so the page
            // never shares objects with the stored settings.
            SceneState.GetSettings().ToolBars = new List<FToolbar>();
            foreach (var fToolbar in toolbars)
            {
                SceneState.GetSettings().ToolBars.Add(fToolbar.Duplicate());
            }

            return fReturn;
    }
    /// <summary>
    /// The combo shows localized names in list order. Because the selection is reset to 0, callers
    /// that want another entry call SetCount afterward.
    /// </summary>
    private void FillToolbarCombo()
    {
            toolbarCombo.SetItemNames(toolbars.Select(toolbar => Localizer.Localize(toolbar.NameKey)).ToList());
            if (toolbars.Count > 0)
            {
                toolbarCombo.SetCount(0);
            }
    }
    /// <summary>
    /// Rebuilds the command list from the selected toolbar's ids. Ids that FindCommand cannot
    /// resolve are left out of the display but stay in CommandsIds.
    /// </summary>
    private void ShowSelectedToolbar() 
    { 
            FToolbar fTBar = this.toolbars[toolbarCombo.GetSelectionIndex()];
            List<ElementBase2> fCommands = new List<ElementBase2>();
            toolbarCommandsList.Reset();
            foreach (string commandsId in fTBar.CommandsIds)
            {
                ElementBase2 fCommand = AppHost.FindCommand(commandsId);
                if (fCommand != null)
                {
                    fCommands.Add(fCommand);
                    SKBitmap fBitmap = fCommand.GetIcon(new System.Nullable<int>(16));
                    toolbarCommandsList.Apply(fCommand, fBitmap, fCommand.GetTag(), System.Array.Empty<string>());
                }
            }

            toolbarNameLabel.SetTitle(Localizer.Localize(fTBar.NameKey));
            showInMenuCheckBox.SetBoxChecked(fTBar.ShowInMenu);
            showInToolbarCheckBox.SetBoxChecked(fTBar.ShowInToolbar);
    }
    /// <summary>
    /// Add is enabled only when something is selected in the tree, and move and remove only when
    /// the list is not empty. The shortcut editor is active only with exactly one element and a
    /// selected toolbar; otherwise it is cleared and disabled.
    /// </summary>
    private void UpdateCommandState()
    {
        var num = toolbarCommandsList.GetList().Count;
        addCommandButton.SetActive(commandTree.GetSelected() != null);
        moveCommandUpButton.SetActive(num > 0);
        moveCommandDownButton.SetActive(num > 0);
        removeCommandButton.SetActive(num > 0);
        if (num == 1)
        {
            if (toolbarCombo.GetSelectionIndex() != -1)
            {
                ElementBase2 at = toolbarCommandsList.GetList().First();
                FToolbar select = toolbars[toolbarCombo.GetSelectionIndex()];
                // The command's position in CommandsIds gives the index into FShortCuts. When that
                // index is out of range, including -1, the title shows FKey.Unknown.
                int index = select.CommandsIds.IndexOf(at.GetName());
                if (ListExtensions.IsValidIndex(select.FShortCuts, index))
                {
                    shortcutItem.SetTitle(toolbars[toolbarCombo.GetSelectionIndex()].FShortCuts[index]);
                }
                else
                {
                    shortcutItem.SetTitle(FKey.Unknown.ToString());
                }
                shortcutItem.SetActive(true);
                commandNameLabel.SetTitle(at.GetTag());
                return;
            }
        }
        shortcutItem.SetActive(false);
        commandNameLabel.SetTitle(string.Empty);
        shortcutItem.SetTitle(string.Empty);
    }
    /// <summary>
    /// Mirrors the move-up handler. The selected toolbar swaps with the next one, so index 1 of 3
    /// becomes index 2 and the selection follows it.
    /// </summary>
    private void MoveToolbarDown(object _, EventArgs __)
    {
        if (toolbarCombo.GetSelectionIndex() == toolbars.Count - 1)
        {
            return;
        }
 
        if (toolbars.Count < 2)
        {
            return;
        }

        var index = toolbarCombo.GetSelectionIndex();
        var fTmpBar= toolbars[index];
        toolbars[index] = toolbars[index + 1];
        toolbars[index + 1] = fTmpBar;

        FillToolbarCombo();
        toolbarCombo.SetCount(index + 1);
        UpdateCommandState();
    }
    /// <summary>
    /// Replaces the selected toolbar's NameKey with the entered text. A cancelled dialog or an
    /// empty entry leaves the name unchanged; after a rename the same index is selected again.
    /// </summary>
    private void RenameToolbar(object _, EventArgs __)
    {
        if (toolbars.Count == 0)
        {
            return;
        }

        var index = toolbarCombo.GetSelectionIndex();
        var fInputBox = new OptionRow(LocalizedStrings.LocalizedText0622(),
            toolbars[index].NameKey);
        fInputBox.ShowWindow();
        if (!fInputBox.IsChecked())
        {
            return;
        }

        var fTBarName = fInputBox.GetLabel();
        if (!string.IsNullOrEmpty(fTBarName))
        {
            toolbars[index].NameKey = fTBarName;
            FillToolbarCombo();
            toolbarCombo.SetCount(index);
            UpdateCommandState();
        }
    }

    /// <summary>
    /// Writes the checkbox state into the selected toolbar; nothing reaches the settings until
    /// IsReady runs.
    /// </summary>
    private void OnShowInToolbarChanged(object _, EventArgs __)
    {
        toolbars[toolbarCombo.GetSelectionIndex()].ShowInToolbar =
            showInToolbarCheckBox.IsBoxChecked();
    }

    private void OnShowInMenuChanged(object _, EventArgs __)
    {
        toolbars[toolbarCombo.GetSelectionIndex()].ShowInMenu =
            showInMenuCheckBox.IsBoxChecked();
    }

    /// <summary>
    /// Removes the id and its shortcut from the same index and inserts both at one slot higher,
    /// which keeps the two lists aligned. A command at index 0 goes back to 0 because of Math.Max,
    /// so the list does not change.
    /// </summary>
    private void MoveCommandUp(object _, EventArgs __)
    {
        if (toolbarCommandsList.GetList().Count > 0)
        {
            string fCommandKey =
                toolbarCommandsList.GetList().First().GetName();
            var commandIdIndex =
                toolbars[toolbarCombo.GetSelectionIndex()].CommandsIds.IndexOf(fCommandKey);
            string fShortCut = toolbars[toolbarCombo.GetSelectionIndex()]
                .FShortCuts[commandIdIndex];

            toolbars[toolbarCombo.GetSelectionIndex()].CommandsIds.RemoveAt(commandIdIndex);
            toolbars[toolbarCombo.GetSelectionIndex()].FShortCuts.RemoveAt(commandIdIndex);

            var fToIndex = Math.Max(commandIdIndex - 1, 0);

            toolbars[toolbarCombo.GetSelectionIndex()].CommandsIds.Insert(fToIndex, fCommandKey);
            toolbars[toolbarCombo.GetSelectionIndex()].FShortCuts.Insert(fToIndex, fShortCut);

            ShowSelectedToolbar();
            toolbarCommandsList.SetCount(fToIndex);
            UpdateCommandState();
        }
    }

    /// <summary>
    /// The bound comes from the count after removal, so the last command stays last. With 3 ids,
    /// moving index 2 leaves 2 ids, Min(3, 2) is 2, and the command is put back at the end.
    /// </summary>
    private void MoveCommandDown(object _, EventArgs __)
    {
        if (toolbarCommandsList.GetList().Count > 0)
        {
            string commandKey = toolbarCommandsList.GetList().First().GetName();
            var commandIdIndex =
                toolbars[toolbarCombo.GetSelectionIndex()].CommandsIds.IndexOf(commandKey);
            
            string fShortCut = toolbars[toolbarCombo.GetSelectionIndex()]
                .FShortCuts[commandIdIndex];
            toolbars[toolbarCombo.GetSelectionIndex()].CommandsIds.RemoveAt(commandIdIndex);
            toolbars[toolbarCombo.GetSelectionIndex()].FShortCuts.RemoveAt(commandIdIndex);

            var fToIndex = Math.Min(
                commandIdIndex + 1, 
                toolbars[toolbarCombo.GetSelectionIndex()].CommandsIds.Count);

            toolbars[toolbarCombo.GetSelectionIndex()].CommandsIds.Insert(fToIndex, commandKey);
            toolbars[toolbarCombo.GetSelectionIndex()].FShortCuts.Insert(fToIndex, fShortCut);

            ShowSelectedToolbar();
            toolbarCommandsList.SetCount(fToIndex);
            UpdateCommandState();
        }
    }

    /// <summary>
    /// Removes the id and the shortcut at the same index so the two lists stay aligned.
    /// </summary>
    private void RemoveCommand(object _, EventArgs __)
    {
        if (toolbarCommandsList.GetList().Count > 0)
        {
            string fCommandKey =
                toolbarCommandsList.GetList().First().GetName();
            var commandIdIndex =
                toolbars[toolbarCombo.GetSelectionIndex()].CommandsIds.IndexOf(fCommandKey);
            
            toolbars[toolbarCombo.GetSelectionIndex()].CommandsIds.RemoveAt(commandIdIndex);
            toolbars[toolbarCombo.GetSelectionIndex()].FShortCuts.RemoveAt(commandIdIndex);

            ShowSelectedToolbar();
            UpdateCommandState();
        }
    }

    /// <summary>
    /// Adds the selected tree command to the current toolbar along with its default shortcut string
    /// from GetKey. Group nodes are rejected by their tag, and an id already on the toolbar is
    /// ignored.
    /// </summary>
    private void AddCommand(object _, EventArgs __)
    {
            if (commandTree.GetSelected() == null)
            {
                return;
            }

            string fKey = commandTree.GetSelected().FTag.ToString();
            if (fKey.Equals(EncodedStringTable.LookupString(-2032609038)))
            {
                return;
            }

            if (!toolbars[toolbarCombo.GetSelectionIndex()].CommandsIds.Contains(fKey))
            {
                toolbars[toolbarCombo.GetSelectionIndex()].CommandsIds.Add(fKey);
                ElementBase2 fCommand = AppHost.FindCommand(fKey);

                toolbars[toolbarCombo.GetSelectionIndex()].FShortCuts.Add(fCommand.GetKey().ToKeyString());

                ShowSelectedToolbar();
                UpdateCommandState();
            }
    }

    /// <summary>
    /// The sender is cast to FKey. The low 16 bits of the key must not be None, and the high 16
    /// bits must produce a positive value. If the check passes, the key string is removed from
    /// every other command in all toolbars and then given to the current command.
    /// </summary>
    private void OnShortcutKeyChanged(object sender, EventArgs __)
    {
        var key = (FKey)sender;
        try
        {
            // Keeps only the low 16 bits; for example 0x00020041 gives 0x41.
            var fShortCutcmd = (int)key & 65535;

            // True only when one of bits 16 to 30 is set, because the sign bit makes the masked
            // value negative.
            if (((int)key & -65536) > 0)
            {
                if ((FKey)fShortCutcmd == FKey.None)
                {
                    AppStartup.GetErrorLogger().ShowInfo(LocalizedStrings.LocalizedText0133());
                    return;
                }

                shortcutItem.SetTitle(key.ToKeyString());
                // Each slot in any toolbar, the selected one included, that already holds this key
                // string is reset to FKey.Unknown before the new assignment.
                foreach (var fToolbar in toolbars)
                {
                    for (int i = 0; i < fToolbar.FShortCuts.Count; i++)
                    {
                        if (!fToolbar.FShortCuts[i].Equals(key.ToKeyString()))
                        {
                            continue;
                        }

                        fToolbar.FShortCuts[i] = FKey.Unknown.ToKeyString();
                        var fCmd = AppHost.FindCommand(fToolbar.CommandsIds[i]);
                        // The message is shown only for commands that FindCommand resolves. The cleared
                        // slot stays reset either way.
                        if (fCmd != null)
                        {
                            AppStartup.GetErrorLogger().ShowInfo(
                                LocalizedStrings.LocalizedText2032498376() + EncodedStringTable.LookupString(-2032513939) + fCmd.GetTag()
                            );
                        }
                    }
                }

                // The key is assigned after the clearing loop, so this command ends up as the only
                // one holding it.
                var fDCmd = toolbarCommandsList.GetList().First();
                var index = toolbars[toolbarCombo.GetSelectionIndex()].CommandsIds.IndexOf(fDCmd.GetName());
                toolbars[toolbarCombo.GetSelectionIndex()].FShortCuts[index] = key.ToKeyString();

                return;
            }
            
            // Reached when no bits of the high part produce a positive value; only an info message
            // is shown and nothing is changed.
            AppStartup.GetErrorLogger().ShowInfo(LocalizedStrings.LocalizedText0133());
        }
        catch (Exception ex)
        {
            // Shows the error, writes the exception to the console and rethrows it to the caller.
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.ResourceText0502() + Environment.NewLine +
                                      Environment.NewLine +
                                      LocalizedStrings.LocalizedText2032498936() + EncodedStringTable.LookupString(-2032513939) + ex.Message);
            Console.WriteLine(ex);
            throw;
        }
    }
        
    /// <summary>
    /// Does nothing when the page is refreshed.
    /// </summary>
    public override void OnRefresh() {}
}
