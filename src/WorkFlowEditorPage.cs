/*
 * Page for editing workflows, which are named lists of steps, each step holding an ordered list of
 * command ids. OnDeactivate builds the command tree, hooks the control handlers and copies the
 * saved workflows into workFlows. All later edits change that copy and the steps tree together,
 * and IsReady writes duplicates back into the scene settings. The combo's selection index is the
 * index into workFlows, so every handler reaches the current workflow through it. Tree items carry
 * their meaning in their fields: a step item's FTag is a fixed marker string and its FKey the step
 * id, while a command item in the steps tree holds the command name in both FKey and FTag.
 */
using System.Collections.Generic;
using SkiaSharp;
using System.Collections.ObjectModel;
using System;
using FCore.pelleria.workflow;
using System.Linq;
using FCore.pelleria;
using FTreeListObjects;

internal sealed class WorkFlowEditorPage : TreeCommandBase {
    /// <summary>
    /// Working copy of the saved workflows, in the same order as the combo's item names.
    /// </summary>
    private List<FWorkFlow> workFlows;

    /// <summary>
    /// True while ShowSelectedWorkFlow fills the controls, so that OnLoadAtStartupChanged ignores
    /// the checkbox change this causes instead of writing it back.
    /// </summary>
    private bool isLoading;

    private IFrameSettings topFrame = AppStartup.notifier.CreateRuleSet(null);

    private LabelControl titleLabel = AppStartup.notifier.CreateGroup(LocalizedStrings.ResourceText1462(), null);

    private IFrameSettings workFlowFrame = AppStartup.notifier.CreateRuleSet(null);

    /// <summary>
    /// Its selection index is used directly as an index into workFlows.
    /// </summary>
    private ComboControl2 workFlowCombo = AppStartup.notifier.CreateListSelector(EncodedStringTable.LookupString(-2032609064), (EventHandler)null, new List<string>());

    private Button2 renameWorkFlowButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.LocalizedText2032523580(), null);

    private Button2 addWorkFlowButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.qyr(), null);

    private Button2 deleteWorkFlowButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.LocalizedText2032478363(), null);

    private LabelControl workFlowNameLabel = AppStartup.notifier.CreateGroup(LocalizedStrings.ResourceText1452(), null);

    private IFrameSettings stepsFrame = AppStartup.notifier.CreateRuleSet(null);

    private CheckBoxInput loadAtStartupCheckBox = AppStartup.notifier.CreateTextItem(EncodedStringTable.LookupString(-2032609494), LocalizedStrings.LocalizedText022(), false, string.Empty);

    /// <summary>
    /// One item per step of the shown workflow, with the step's command items as children.
    /// </summary>
    private ITreeSelection stepsTree = AppStartup.notifier.CreateStatusItem();

    private Button2 moveUpButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.ResourceText0592(), null);

    private Button2 moveDownButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.LocalizedText2032497503(), null);

    private Button2 addStepButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.rae(), null);

    private Button2 deleteStepButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.LocalizedText2032496241(), null);

    private Button2 renameStepButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.LocalizedText2032498288(), null);

    private LabelControl commandsLabel = AppStartup.notifier.CreateGroup(LocalizedStrings.rdr(), null);

    private IFrameSettings commandsFrame = AppStartup.notifier.CreateRuleSet(null);

    private IFrameSettings commandButtonsFrame = AppStartup.notifier.CreateRuleSet(null);

    private Button2 addCommandButton = AppStartup.notifier.CreateButton(null, EncodedStringTable.LookupString(-2032609056), null);

    private Button2 removeCommandButton = AppStartup.notifier.CreateButton(null, EncodedStringTable.LookupString(-2032609031), null);

    /// <summary>
    /// Lists command groups and their commands; OnAddCommandClick takes the command to add from its
    /// selection.
    /// </summary>
    private ITreeSelection commandsTree = AppStartup.notifier.CreateStatusItem();

    public WorkFlowEditorPage() : base(EncodedStringTable.LookupString(-2032483101), LocalizedStrings.ResourceText1462(), typeof(OffsetTrianglesPainter), (List<TreeCommandBase>)null) {
        // The page's three groups, as the toolbar page lays out its own: the workflow list with its buttons, the shown workflow
        // (load at startup, its steps and their buttons), and the tree of all commands with add and remove.
        workFlowFrame.SetValues(new float[] { 40f, 20f, 20f, 20f });
        // The four values add up to 100, one for each of the four controls applied next.
        workFlowFrame.ApplyValues(new object[] { workFlowCombo, renameWorkFlowButton, addWorkFlowButton, deleteWorkFlowButton });
        titleLabel.SetContent(workFlowFrame);
        // Five values of 20; the checkbox, the steps tree and the five step buttons are then
        // applied in three separate calls.
        stepsFrame.SetValues(new float[] { 20f, 20f, 20f, 20f, 20f });
        stepsFrame.ApplyValues(new object[] { loadAtStartupCheckBox });
        stepsFrame.ApplyValues(new object[] { stepsTree });
        stepsFrame.ApplyValues(new object[] { moveUpButton, moveDownButton, addStepButton, deleteStepButton, renameStepButton });
        workFlowNameLabel.SetContent(stepsFrame);
        commandButtonsFrame.SetValues(new float[] { 50f, 50f });
        commandButtonsFrame.ApplyValues(new object[] { addCommandButton, removeCommandButton });
        commandsFrame.SetValues(new float[] { 100f });
        commandsFrame.ApplyValues(new object[] { commandsTree });
        // The add and remove buttons sit in their own frame, nested as the second entry of
        // commandsFrame after the tree.
        commandsFrame.ApplyValues(new object[] { commandButtonsFrame });
        commandsLabel.SetContent(commandsFrame);
        GetResource().AddItems(new IPersistable[] { titleLabel, workFlowNameLabel, commandsLabel });
    }

    /// <summary>
    /// Enables controls from the two selections: adding a command needs a selection in the commands
    /// tree, while moving and removing need one in the steps tree. The step and command groups are
    /// active only while at least one workflow exists.
    /// </summary>
    private void UpdateButtons() {
        addCommandButton.SetActive(commandsTree.GetSelected() != null);
        moveUpButton.SetActive(stepsTree.GetSelected() != null);
        moveDownButton.SetActive(stepsTree.GetSelected() != null);
        removeCommandButton.SetActive(stepsTree.GetSelected() != null);
        workFlowNameLabel.SetActive(workFlows.Count > 0);
        commandsLabel.SetActive(workFlows.Count > 0);
    }

    /// <summary>
    /// Despite its name, this does the page's setup: it fills the command tree, attaches every
    /// handler and loads the working copy of the workflows.
    /// </summary>
    public override void OnDeactivate() {
        FillCommandsTree();
        addCommandButton.AddActivatedHandler(new EventHandler(OnAddCommandClick));
        removeCommandButton.AddActivatedHandler(new EventHandler(OnRemoveCommandClick));
        addWorkFlowButton.AddActivatedHandler(new EventHandler(OnAddWorkFlowClick));
        deleteWorkFlowButton.AddActivatedHandler(new EventHandler(OnDeleteWorkFlowClick));
        renameWorkFlowButton.AddActivatedHandler(new EventHandler(OnRenameWorkFlowClick));
        workFlowCombo.AddIndexChangedHandler(new EventHandler(OnWorkFlowChanged));
        addStepButton.AddActivatedHandler(new EventHandler(OnAddStepClick));
        deleteStepButton.AddActivatedHandler(new EventHandler(OnDeleteStepClick));
        renameStepButton.AddActivatedHandler((EventHandler)delegate {
            RenameSelectedStep();
        });
        moveDownButton.AddActivatedHandler(new EventHandler(OnMoveDownClick));
        moveUpButton.AddActivatedHandler(new EventHandler(OnMoveUpClick));
        loadAtStartupCheckBox.AddCheckedChangedHandler(new EventHandler(OnLoadAtStartupChanged));
        commandsTree.AddSelectionChanged((EventHandler)delegate {
            UpdateButtons();
        });

        stepsTree.AddSelectionChanged(new EventHandler(OnStepSelectionChanged));
        stepsTree.AddExpanded(new EventHandler(OnStepsExpanded));
        // Each saved workflow is duplicated, so edits stay on the page until IsReady copies them
        // back.
        workFlows = new List<FWorkFlow>();
        foreach (FWorkFlow item in SceneState.GetSettings().WorkFlows) {
            workFlows.Add(item.Duplicate());
        }

        // The list must exist before this point, because UpdateButtons reads workFlows.Count.
        FillWorkFlowCombo();
        UpdateButtons();
    }

    private void OnLoadAtStartupChanged(object a, EventArgs d) {
        if (isLoading) {
            return;
        }

        if (workFlows.Count == 0) {
            return;
        }

        // Stores the box state on the workflow at the combo's current index.
        workFlows[workFlowCombo.GetSelectionIndex()].LoadAtStartup = loadAtStartupCheckBox.IsBoxChecked();
    }

    private void FillWorkFlowCombo() {
        // Names go in list order, so combo item i always stands for workFlows[i].
        workFlowCombo.SetItemNames(workFlows.Select((FWorkFlow a) => a.Name).ToList());
        if (workFlows.Count > 0) {
            // An empty list leaves the combo with no selection set here.
            workFlowCombo.SetSelectionIndex(0);
        }
    }

    /// <summary>
    /// Only groups where IsInWorkflows() or IsOnToolbars() is true are listed. Group items carry the group tag, which
    /// OnAddCommandClick rejects, so a group can't be added as a command. A command item's FTag
    /// holds the element name, which is the id stored in a step.
    /// </summary>
    private void FillCommandsTree() {
        ObservableCollection<FTreeItem> items = new ObservableCollection<FTreeItem>();

        foreach (CommandGroup group in AppHost.AllCommandGroups) {
            if (!group.IsInWorkflows() && !group.IsOnToolbars()) {
                continue;
            }

            FTreeItem groupItem = new FTreeItem();
            groupItem.FName = Localizer.Localize(group.GetKey());
            groupItem.FKey = group.GetKey();
            // This marker tag is what OnAddCommandClick compares against to reject group items.
            groupItem.FTag = EncodedStringTable.LookupString(-2032609038);

            // Only commands whose IsExpanded() returns true get an item.
            foreach (ElementBase2 element in group.GetCommands().Where((ElementBase2 e) => e.IsExpanded())) {
                FTreeItem commandItem = new FTreeItem();
                commandItem.FName = element.GetTag();
                // Here FKey holds the category, not the name, so OnAddCommandClick reads the
                // command id from FTag.
                commandItem.FKey = element.GetCategory();
                commandItem.FTag = element.GetName();
                SKBitmap icon = element.GetIcon(16);
                if (icon != null) {
                    commandItem.FIcon = icon;
                }
                groupItem.FChildren.Add(commandItem);
            }

            items.Add(groupItem);
        }
        commandsTree.ReplaceItems(items);
    }

    /// <summary>
    /// Rebuilds the steps tree and the checkbox for the workflow at the combo index.
    /// </summary>
    private void ShowSelectedWorkFlow() {
        isLoading = true;
        // With no workflows, the steps tree is simply cleared.
        if (workFlows.Count == 0) {
            stepsTree.ReplaceItems(new ObservableCollection<FTreeItem>());

            return;
        }

        FWorkFlow workFlow = workFlows[workFlowCombo.GetSelectionIndex()];
        ObservableCollection<FTreeItem> items = new ObservableCollection<FTreeItem>();

        foreach (FWorkFlowStep step in workFlow.Steps) {
            FTreeItem stepItem = new FTreeItem();
            stepItem.FName = step.Name;
            // The step id as a string; every handler finds the model step by comparing
            // s.Id.ToString() with this key.
            stepItem.FKey = step.Id.ToString();
            stepItem.FTag = EncodedStringTable.LookupString(-2032609482);
            foreach (string commandsId in step.CommandsIds) {
                ElementBase2 command = AppHost.FindCommand(commandsId);
                // Commands whose IsExpanded() is false get no tree item but stay in CommandsIds,
                // so they are still saved.
                if (command.IsExpanded()) {
                    FTreeItem commandItem = new FTreeItem();
                    commandItem.FName = command.GetTag();
                    commandItem.FKey = command.GetName();
                    commandItem.FTag = command.GetName();
                    SKBitmap icon = command.GetIcon(16);
                    if (icon != null) {
                        commandItem.FIcon = icon;
                    }
                    stepItem.FChildren.Add(commandItem);
                }
            }

            items.Add(stepItem);
        }
        // Set while isLoading is true, so the resulting checkbox event writes nothing back.
        loadAtStartupCheckBox.SetBoxChecked(workFlow.LoadAtStartup);
        workFlowNameLabel.SetCaption(workFlow.Name);
        stepsTree.ReplaceItems(items);
        isLoading = false;
    }

    /// <summary>
    /// Copies the working list into the scene settings as fresh duplicates, then returns false.
    /// </summary>
    public override bool IsReady() {
        bool flag = false;

        // The settings list is replaced with a new one rather than edited, so later page edits
        // don't reach the saved objects.
        SceneState.GetSettings().WorkFlows = new List<FWorkFlow>();
        foreach (FWorkFlow item in workFlows) {
            SceneState.GetSettings().WorkFlows.Add(item.Duplicate());
        }

        return flag;
    }

    private void OnRenameWorkFlowClick(object a, EventArgs d) {
        if (workFlows.Count == 0) {
            return;
        }

        int num = workFlowCombo.GetSelectionIndex();
        OptionRow dialog = new OptionRow(LocalizedStrings.LocalizedText0622(), workFlows[num].Name);
        dialog.ShowWindow();
        if (!dialog.IsChecked()) {
            return;
        }

        string text = dialog.GetLabel();
        // An empty or null name leaves the workflow unchanged; unlike adding, no duplicate-name
        // check is made.
        if (string.IsNullOrEmpty(text)) {
            return;
        }

        workFlows[num].Name = text;
        // Refilling the combo resets the selection to 0, so the renamed entry is selected again:
        // renaming the third workflow reselects index 2.
        FillWorkFlowCombo();
        workFlowCombo.SetSelectionIndex(num);
        UpdateButtons();
    }

    private void OnDeleteWorkFlowClick(object a, EventArgs d) {
        if (workFlows.Count == 0) {
            return;
        }

        // Confirmation comes first; answering no leaves the list untouched.
        if (AppStartup.GetErrorLogger().AskYesNo(LocalizedStrings.rcn(), LocalizedStrings.rcl())) {
            int num = workFlowCombo.GetSelectionIndex();
            workFlows.RemoveAt(num);
            // After the removal the combo is refilled and, if any workflows remain, the first one
            // is selected.
            FillWorkFlowCombo();
            UpdateButtons();
        }
    }

    private void OnAddWorkFlowClick(object a, EventArgs d) {
        // The suggested name joins a localized text with a table string; the user can replace it.
        OptionRow dialog = new OptionRow(LocalizedStrings.LocalizedText0622(), LocalizedStrings.LocalizedText2032495607() + EncodedStringTable.LookupString(-2032609081));
        dialog.ShowWindow();
        if (!dialog.IsChecked()) {
            return;
        }

        string text = dialog.GetLabel();
        if (string.IsNullOrEmpty(text)) {
            AppStartup.GetErrorLogger().ShowWarning(LocalizedStrings.LocalizedText0622());

            return;
        }

        // The name check is an exact, case-sensitive match, so "Flow" and "flow" can both exist.
        if (workFlows.Select((FWorkFlow w) => w.Name).ToList().Contains(text)) {
            AppStartup.GetErrorLogger().ShowWarning(LocalizedStrings.LocalizedText177());

            return;
        }

        workFlows.Add(new FWorkFlow(text, true));
        FillWorkFlowCombo();
        // The new workflow is last in the list, so selecting Count - 1 shows it.
        workFlowCombo.SetSelectionIndex(workFlows.Count - 1);
        UpdateButtons();
    }

    private void OnWorkFlowChanged(object a, EventArgs d) {
        ShowSelectedWorkFlow();
        UpdateButtons();
    }

    /// <summary>
    /// Expanding an item in the steps tree opens the same rename dialog as the rename button.
    /// </summary>
    private void OnStepsExpanded(object a, EventArgs d) {
        RenameSelectedStep();
    }

    private void RenameSelectedStep() {
        if (workFlows.Count == 0) {
            return;
        }

        FTreeItem selected = stepsTree.GetSelected();
        // Only step items, marked by their FTag, can be renamed; command items and an empty
        // selection do nothing.
        if (selected == null || !selected.FTag.Equals(EncodedStringTable.LookupString(-2032609482))) {
            return;
        }

        // The model step is found by matching its id string to the item's FKey.
        FWorkFlowStep step = workFlows[workFlowCombo.GetSelectionIndex()].Steps.FirstOrDefault((FWorkFlowStep s) => s.Id.ToString() == selected.FKey);
        if (step == null) {
            return;
        }

        OptionRow dialog = new OptionRow(LocalizedStrings.LocalizedText0622(), step.Name);
        dialog.ShowWindow();
        if (!dialog.IsChecked()) {
            return;
        }

        string text = dialog.GetLabel();
        if (string.IsNullOrEmpty(text)) {
            return;
        }

        // Both the model step and the tree item get the new name.
        step.Name = text;
        selected.FName = text;
        stepsTree.AddItem(selected);
    }

    private void OnDeleteStepClick(object a, EventArgs d) {
        if (workFlows.Count == 0) {
            return;
        }

        FTreeItem selected = stepsTree.GetSelected();
        // Only a selected step item can be deleted; command items are removed with the
        // remove-command button.
        if (selected == null || !selected.FTag.Equals(EncodedStringTable.LookupString(-2032609482))) {
            return;
        }

        if (AppStartup.GetErrorLogger().AskYesNo(LocalizedStrings.rcn(), LocalizedStrings.rcl())) {
            // The tree item is removed first, then the model step with the matching id, if one is
            // found.
            stepsTree.RemoveItem(selected);
            FWorkFlowStep step = workFlows[workFlowCombo.GetSelectionIndex()].Steps.FirstOrDefault((FWorkFlowStep s) => s.Id.ToString() == selected.FKey);
            if (step != null) {
                workFlows[workFlowCombo.GetSelectionIndex()].Steps.Remove(step);
            }

            UpdateButtons();
        }
    }

    private void OnAddStepClick(object a, EventArgs d) {
        if (workFlows.Count == 0) {
            return;
        }

        OptionRow dialog = new OptionRow(LocalizedStrings.LocalizedText0622(), string.Empty);
        dialog.ShowWindow();
        // A cancelled dialog or an empty name adds nothing.
        if (!dialog.IsChecked() || string.IsNullOrEmpty(dialog.GetLabel())) {
            return;
        }

        FWorkFlowStep step = new FWorkFlowStep(dialog.GetLabel());
        workFlows[workFlowCombo.GetSelectionIndex()].Steps.Add(step);
        // The tree item is built from the new step with CreateStepItem and passed to MoveItem with
        // no target.
        stepsTree.MoveItem(CreateStepItem(step), null);
    }

    /// <summary>
    /// Moves the selected step within the workflow, or the selected command within its step, one
    /// place up.
    /// </summary>
    private void OnMoveUpClick(object a, EventArgs d) {
        if (stepsTree.GetSelected() == null) {
            return;
        }

        FTreeItem selected = stepsTree.GetSelected();
        // The tree is updated through InsertItem before the model is reordered. If no matching
        // step is found afterwards, the method returns without reselecting the item.
        stepsTree.InsertItem(stepsTree.GetSelected());
        if (selected.FTag.Equals(EncodedStringTable.LookupString(-2032609482))) {
            FWorkFlow workFlow = workFlows[workFlowCombo.GetSelectionIndex()];
            FWorkFlowStep step = workFlow.Steps.FirstOrDefault((FWorkFlowStep s) => s.Id.ToString() == selected.FKey);
            if (step == null) {
                return;
            }

            int num = workFlow.Steps.IndexOf(step);
            workFlow.Steps.RemoveAt(num);
            // Example: a step at index 2 is removed and reinserted at 1; a step at index 0 goes
            // back to 0.
            int num2 = Math.Max(num - 1, 0);
            workFlow.Steps.Insert(num2, step);
        } else {
            string commandId = selected.FKey;
            // For a command item, FKey is the command name, and the first step whose list contains
            // it is used.
            FWorkFlowStep step = workFlows[workFlowCombo.GetSelectionIndex()].Steps.FirstOrDefault((FWorkFlowStep s) => s.CommandsIds.Contains(commandId));
            if (step == null) {
                return;
            }

            int num2 = step.CommandsIds.IndexOf(commandId);
            step.CommandsIds.RemoveAt(num2);
            // Same clamp as for steps: a command at index 0 stays first.
            int num = Math.Max(num2 - 1, 0);
            step.CommandsIds.Insert(num, commandId);
        }

        // The same tree item object is selected again after the move.
        stepsTree.SetSelected(selected);
        UpdateButtons();
    }

    private void OnMoveDownClick(object a, EventArgs d) {
        if (stepsTree.GetSelected() == null) {
            return;
        }

        FTreeItem selected = stepsTree.GetSelected();
        // The tree is updated through ClearItems with the selected item before the model is
        // reordered.
        stepsTree.ClearItems(stepsTree.GetSelected());
        if (selected.FTag.Equals(EncodedStringTable.LookupString(-2032609482))) {
            FWorkFlow workFlow = workFlows[workFlowCombo.GetSelectionIndex()];
            FWorkFlowStep step = workFlow.Steps.FirstOrDefault((FWorkFlowStep s) => s.Id.ToString() == selected.FKey);
            if (step == null) {
                return;
            }

            int num = workFlow.Steps.IndexOf(step);
            workFlow.Steps.RemoveAt(num);
            // The clamp uses the count after removal. With three steps, the last (index 2) leaves
            // a count of 2, so Min(3, 2) reinserts it at 2; index 0 goes to 1.
            int num2 = Math.Min(num + 1, workFlow.Steps.Count);
            workFlow.Steps.Insert(num2, step);
        } else {
            string commandId = selected.FKey;
            FWorkFlowStep step = workFlows[workFlowCombo.GetSelectionIndex()].Steps.FirstOrDefault((FWorkFlowStep s) => s.CommandsIds.Contains(commandId));
            if (step == null) {
                return;
            }

            int num2 = step.CommandsIds.IndexOf(commandId);
            step.CommandsIds.RemoveAt(num2);
            // Same clamp inside the step's command list, so the last command stays last.
            step.CommandsIds.Insert(Math.Min(num2 + 1, step.CommandsIds.Count), commandId);
        }
        stepsTree.SetSelected(selected);
    }

    /// <summary>
    /// Removes the selected command item from the tree and its id from the current workflow.
    /// </summary>
    private void OnRemoveCommandClick(object a, EventArgs d) {
        if (stepsTree.GetSelected() == null) {
            return;
        }

        // Step items are ignored here.
        if (stepsTree.GetSelected().FTag.Equals(EncodedStringTable.LookupString(-2032609482))) {
            return;
        }

        FTreeItem selected = stepsTree.GetSelected();
        stepsTree.RemoveItem(selected);
        // FKey of a command item in the steps tree is the command name, which RemoveCommand
        // receives.
        workFlows[workFlowCombo.GetSelectionIndex()].RemoveCommand(selected.FKey);
        UpdateButtons();
    }

    private void OnAddCommandClick(object a, EventArgs d) {
        if (workFlows.Count == 0) {
            return;
        }

        if (commandsTree.GetSelected() == null) {
            return;
        }

        // FTag is either a command name or the group marker.
        string text = commandsTree.GetSelected().FTag.ToString();
        if (text.Equals(EncodedStringTable.LookupString(-2032609038))) {
            return;
        }

        // A command the workflow already has is reported with an info message and not added again.
        if (workFlows[workFlowCombo.GetSelectionIndex()].HasCommand(text)) {
            AppStartup.GetErrorLogger().ShowInfo(EncodedStringTable.LookupString(-2032609527) + text + EncodedStringTable.LookupString(-2032509569));

            return;
        }

        // A command must go into a step, so a workflow with no steps takes none.
        if (workFlows[workFlowCombo.GetSelectionIndex()].Steps.Count == 0) {
            return;
        }

        // The target defaults to the first step item. A selected step item overrides it, but with
        // a command item selected the command still goes to the first step.
        FTreeItem target = stepsTree.GetTreeItems()[0];
        if (stepsTree.GetSelected() != null && stepsTree.GetSelected().FTag.Equals(EncodedStringTable.LookupString(-2032609482))) {
            target = stepsTree.GetSelected();
        }

        // The tree gets a new item under the target, and the step whose id matches target.FKey
        // gets the id appended.
        stepsTree.MoveItem(CreateCommandItem(text), target);
        FWorkFlowStep step = workFlows[workFlowCombo.GetSelectionIndex()].Steps.FirstOrDefault((FWorkFlowStep s) => s.Id.ToString().Equals(target.FKey));
        if (step != null) {
            step.CommandsIds.Add(text);
        }

        UpdateButtons();
    }

    /// <summary>
    /// Builds a command item laid out like those from ShowSelectedWorkFlow, with the name in both
    /// FKey and FTag, so the remove and move handlers can treat both alike.
    /// </summary>
    private FTreeItem CreateCommandItem(string a) {
        ElementBase2 command = AppHost.FindCommand(a);
        FTreeItem item = new FTreeItem();
        item.FName = command.GetTag();
        item.FKey = command.GetName();
        item.FTag = command.GetName();
        SKBitmap icon = command.GetIcon(16);
        if (icon != null) {
            item.FIcon = icon;
        }

        return item;
    }

    /// <summary>
    /// Builds a step item like ShowSelectedWorkFlow does, but adds a child for every command id,
    /// without the IsExpanded() filter.
    /// </summary>
    private FTreeItem CreateStepItem(FWorkFlowStep a) {
        FTreeItem item = new FTreeItem();
        item.FName = a.Name;
        item.FKey = a.Id.ToString();
        item.FTag = EncodedStringTable.LookupString(-2032609482);
        foreach (string commandsId in a.CommandsIds) {
            item.FChildren.Add(CreateCommandItem(commandsId));
        }

        return item;
    }

    /// <summary>
    /// Does nothing; the page rebuilds its trees only through its own handlers.
    /// </summary>
    public override void OnRefresh() {
    }

    /// <summary>
    /// Refreshes button states whenever the steps selection changes.
    /// </summary>
    private void OnStepSelectionChanged(object a, EventArgs d) {
        UpdateButtons();
    }
}
