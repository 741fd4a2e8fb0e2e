/*
 * Provides an editor page for workflows: named lists of steps, where each step holds an ordered
 * list of command ids. Initialize copies the workflows from the application settings into a
 * private working list, and every handler edits only that copy until SaveWorkFlows writes
 * duplicates back. The combo box index picks the workflow that all handlers act on, and changing
 * it rebuilds the step tree. In the step tree, a row's FTag tells step rows, keyed by the step
 * Guid, apart from command rows, keyed by the command name. The available-commands tree lists
 * visible commands under their toolbar groups, and its selection is what gets added to a step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using FCore.pelleria;
using FCore.pelleria.workflow;

using FTreeListObjects;

using SkiaSharp;

internal sealed class WorkFlowEditorPanel : EditorPage
{
	/// <summary>
	/// Working copies of the workflows. Combo box item i is the name of WorkFlows[i], because
	/// FillCBlockFilesList builds the items from this list in order.
	/// </summary>
	private List<FWorkFlow> WorkFlows;

	/// <summary>
	/// When true, LoadAtStartupCbx_E ignores events. FillCallMacroBlTI sets it before pushing the
	/// selected workflow's flag into the checkbox, so that update is not written back as an edit.
	/// </summary>
	private bool processingChange;

	IDisplaySettings R_WorkFlowOperations = AppHost.Controls.CreateGroup(null);

	INamedItem R_WorkFlowsLabel = AppHost.Controls.CreateLabel(ResourceStrings2.WorkFlows(), null);

	IDisplaySettings R_CMDOperations = AppHost.Controls.CreateGroup(null);

	/// <summary>
	/// GetValue2 on this combo box is used everywhere as the index into WorkFlows.
	/// </summary>
	IIntSetting WorkFlowsCbx = AppHost.Controls.CreateComboBox(ResourceStrings.GetString(1582386808), (EventHandler)null, new List<string>());

	IImageItem R_EditWorkFlow = AppHost.Controls.CreateButton(null, ResourceStrings2.Rename(), null);

	IImageItem R_NewWorkFlow = AppHost.Controls.CreateButton(null, ResourceStrings2.New(), null);

	IImageItem R_Remove_WF = AppHost.Controls.CreateButton(null, ResourceStrings2.Remove(), null);

	INamedItem R_WorkFlowName = AppHost.Controls.CreateLabel(ResourceStrings2.SelectedWorkFlow(), null);

	IDisplaySettings R_AvailableCommands = AppHost.Controls.CreateGroup(null);

	IImageToggle LoadAtStartupCbx = AppHost.Controls.CreateCheckBox(ResourceStrings.GetString(1582386794), ResourceStrings2.LoadAtStartup(), false);

	/// <summary>
	/// Two-level tree: step rows at the top level, each with its command rows as children.
	/// </summary>
	ITreeItemCollection CA_Command_Steps = AppHost.Controls.CreateTree();

	IImageItem R_M_MoveUp = AppHost.Controls.CreateButton(null, ResourceStrings2.MoveUp(), null);

	IImageItem R_M_MoveDown = AppHost.Controls.CreateButton(null, ResourceStrings2.MoveDown(), null);

	IImageItem R_NewStep = AppHost.Controls.CreateButton(null, ResourceStrings2.AddStep(), null);

	IImageItem R_RemoveStep = AppHost.Controls.CreateButton(null, ResourceStrings2.RemoveStep(), null);

	IImageItem R_RenameStep = AppHost.Controls.CreateButton(null, ResourceStrings2.RenameStep(), null);

	INamedItem R_StepsLabel = AppHost.Controls.CreateLabel(ResourceStrings2.Steps(), null);

	IDisplaySettings R_Colapse = AppHost.Controls.CreateGroup(null);

	IDisplaySettings R_StepOperations = AppHost.Controls.CreateGroup(null);

	IImageItem R_NewMacro = AppHost.Controls.CreateButton(null, ResourceStrings.GetString(1582386592), null);

	IImageItem R_M_Remove = AppHost.Controls.CreateButton(null, ResourceStrings.GetString(1582386779), null);

	/// <summary>
	/// Group rows, tagged with the group marker string, with one child row per visible command.
	/// </summary>
	ITreeItemCollection CA_AvailableCommands = AppHost.Controls.CreateTree();

	public WorkFlowEditorPanel()
	: base(ResourceStrings.GetString(1582536364), ResourceStrings2.WorkFlows(), typeof(CurvePlot), (List<EditorPage>)null)
	{
	}

	/// <summary>
	/// The add button depends only on whether an available command is selected. Move and remove
	/// depend on any step-tree selection, whether it is a step row or a command row.
	/// </summary>
	private void UpdateToolbar()
	{
		R_NewMacro.IsActive(CA_AvailableCommands.GetSelectedItem() != null);
		R_M_MoveUp.IsActive(CA_Command_Steps.GetSelectedItem() != null);
		R_M_MoveDown.IsActive(CA_Command_Steps.GetSelectedItem() != null);
		R_M_Remove.IsActive(CA_Command_Steps.GetSelectedItem() != null);
		R_WorkFlowName.IsActive(WorkFlows.Count > 0);
		R_StepsLabel.IsActive(WorkFlows.Count > 0);
	}

	/// <summary>
	/// WorkFlows must exist before FillCBlockFilesList and UpdateToolbar run, since both read it.
	/// </summary>
	public override void Initialize()
	{
		FillAvailableCommandsList();
		R_NewMacro.AddClickedHandler(new EventHandler(R_NewMacro_E));
		R_M_Remove.AddClickedHandler(new EventHandler(R_M_Remove_E));
		R_NewWorkFlow.AddClickedHandler(new EventHandler(R_NewWorkFlow_E));
		R_Remove_WF.AddClickedHandler(new EventHandler(R_Remove_WF_E));
		R_EditWorkFlow.AddClickedHandler(new EventHandler(R_EditWorkFlow_E));
		WorkFlowsCbx.AddChangedHandler(new EventHandler(WorkFlowsCbx_E));
		R_NewStep.AddClickedHandler(new EventHandler(R_NewStep_E));
		R_RemoveStep.AddClickedHandler(new EventHandler(R_RemoveStep_E));
		R_RenameStep.AddClickedHandler(new EventHandler(R_RenameStep_E));
		R_M_MoveDown.AddClickedHandler(new EventHandler(R_M_MoveDown_E));
		R_M_MoveUp.AddClickedHandler(new EventHandler(R_M_MoveUp_E));
		LoadAtStartupCbx.AddLoadedHandler(new EventHandler(LoadAtStartupCbx_E));
		CA_AvailableCommands.AddSelectionChangedHandler(new EventHandler(CA_AvailableCommands_E));
		CA_Command_Steps.AddSelectionChangedHandler(new EventHandler((object sender, EventArgs e) => UpdateToolbar()));
		CA_Command_Steps.AddExpandedHandler(new EventHandler(CA_Command_Steps_E));
		WorkFlows = new List<FWorkFlow>();
		foreach (FWorkFlow item in AppSettings.Current().WorkFlows)
		{
			// Duplicate keeps edits local until SaveWorkFlows copies them back.
			WorkFlows.Add(item.Duplicate());
		}
		FillCBlockFilesList();
		UpdateToolbar();
	}

	/// <summary>
	/// The count check avoids indexing an empty list with the combo value.
	/// </summary>
	private void LoadAtStartupCbx_E(object sender, EventArgs e)
	{
		if (processingChange)
		{
			return;
		}
		if (WorkFlows.Count == 0)
		{
			return;
		}
		WorkFlows[WorkFlowsCbx.GetValue2()].LoadAtStartup = LoadAtStartupCbx.IsChecked();
	}

	/// <summary>
	/// Rebuilds the combo items from workflow names in list order and selects index 0 when any
	/// exist. Callers that need a different selection set it again afterwards.
	/// </summary>
	private void FillCBlockFilesList()
	{
		WorkFlowsCbx.SetItems(WorkFlows.Select((FWorkFlow a) => a.Name).ToList());
		if (WorkFlows.Count > 0)
		{
			WorkFlowsCbx.SetValue(0);
		}
	}

	/// <summary>
	/// Skips groups shown in neither toolbar nor menu. Group rows get the group marker as FTag,
	/// which R_NewMacro_E checks so a group cannot be added as a command. Command rows carry
	/// command.Name() in FTag, which R_NewMacro_E uses as the command id.
	/// </summary>
	private void FillAvailableCommandsList()
	{
		ObservableCollection<FTreeItem> list = new ObservableCollection<FTreeItem>();
		foreach (ToolbarSettings group in CommandRegistry.CommandGroups)
		{
			if (!group.GetShowInToolbar() && !group.GetShowInMenu())
			{
				continue;
			}
			FTreeItem fTreeItem = new FTreeItem();
			fTreeItem.FName = LocalizedText.Localize(group.GetToolbarName());
			fTreeItem.FKey = group.GetToolbarName();
			fTreeItem.FTag = ResourceStrings.GetString(1582386770);
			foreach (CommandBase command in group.GetItems().Where((CommandBase a) => a.IsVisible()))
			{
				FTreeItem fTreeItem2 = new FTreeItem();
				fTreeItem2.FName = command.GetCaption();
				fTreeItem2.FKey = command.GetKey();
				fTreeItem2.FTag = command.Name();
				// A 16-pixel icon is assigned only when the command supplies one.
				SKBitmap icon = command.GetIcon(16);
				if (icon != null)
				{
					fTreeItem2.FIcon = icon;
				}
				fTreeItem.FChildren.Add(fTreeItem2);
			}
			list.Add(fTreeItem);
		}
		CA_AvailableCommands.Items(list);
	}

	/// <summary>
	/// Rebuilds the step tree for the selected workflow. Each step becomes a row with its Guid
	/// string as FKey and the step marker as FTag. Each command id is resolved through the
	/// registry; invisible commands get no row but stay in the step's CommandsIds.
	/// </summary>
	private void FillCallMacroBlTI()
	{
		processingChange = true;
		if (WorkFlows.Count == 0)
		{
			CA_Command_Steps.Items(new ObservableCollection<FTreeItem>());
			return;
		}
		FWorkFlow wf = WorkFlows[WorkFlowsCbx.GetValue2()];
		ObservableCollection<FTreeItem> list = new ObservableCollection<FTreeItem>();
		foreach (FWorkFlowStep step in wf.Steps)
		{
			FTreeItem fTreeItem = new FTreeItem();
			fTreeItem.FName = step.Name;
			fTreeItem.FKey = step.Id.ToString();
			fTreeItem.FTag = ResourceStrings.GetString(1582386710);
			foreach (string cIds in step.CommandsIds)
			{
				CommandBase command = CommandRegistry.FindCommandById(cIds);
				if (!command.IsVisible())
				{
					continue;
				}
				FTreeItem fTreeItem2 = new FTreeItem();
				fTreeItem2.FName = command.GetCaption();
				// The move handlers search CommandsIds for this FKey, and R_M_Remove_E passes it
				// to RemoveCommand.
				fTreeItem2.FKey = command.Name();
				fTreeItem2.FTag = command.Name();
				SKBitmap icon = command.GetIcon(16);
				if (icon != null)
				{
					fTreeItem2.FIcon = icon;
				}
				fTreeItem.FChildren.Add(fTreeItem2);
			}
			list.Add(fTreeItem);
		}
		// Done while processingChange is true, so the checkbox handler does not treat this as a
		// user edit.
		LoadAtStartupCbx.IsChecked(wf.LoadAtStartup);
		R_WorkFlowName.SetText(wf.Name);
		CA_Command_Steps.Items(list);
		processingChange = false;
	}

	/// <summary>
	/// Replaces the settings list with fresh duplicates, so later edits in the panel do not reach
	/// the saved copies. Always returns false.
	/// </summary>
	public override bool SaveWorkFlows()
	{
		AppSettings.Current().WorkFlows = new List<FWorkFlow>();
		foreach (FWorkFlow wFlow in WorkFlows)
		{
			AppSettings.Current().WorkFlows.Add(wFlow.Duplicate());
		}
		return false;
	}

	/// <summary>
	/// Rejects an empty name and any name already used by a workflow, using exact string
	/// comparison. The new workflow is appended; the combo box is rebuilt, which selects index 0,
	/// and then the new last index is selected. For example, with two workflows the new one is
	/// selected at index 2.
	/// </summary>
	private void R_NewWorkFlow_E(object sender, EventArgs e)
	{
		NameInputDialog dialog = new NameInputDialog(ResourceStrings2.EnterName(), ResourceStrings2.NewWorkFlow() + ResourceStrings.GetString(1582386753));
		dialog.ShowModal();
		if (!dialog.IsConfirmed())
		{
			return;
		}
		string text = dialog.GetValue();
		if (string.IsNullOrEmpty(text))
		{
			AppHost.Dialogs.ShowError(ResourceStrings2.EnterName());
			return;
		}
		if (WorkFlows.Select((FWorkFlow a) => a.Name).ToList().Contains(text))
		{
			AppHost.Dialogs.ShowError(ResourceStrings2.NameAlreadyExists());
			return;
		}
		WorkFlows.Add(new FWorkFlow(text, true));
		FillCBlockFilesList();
		WorkFlowsCbx.SetValue(WorkFlows.Count - 1);
		UpdateToolbar();
	}

	/// <summary>
	/// Removes the workflow at the combo index after confirmation. The rebuild then selects the
	/// first remaining workflow, if any.
	/// </summary>
	private void R_Remove_WF_E(object sender, EventArgs e)
	{
		if (WorkFlows.Count == 0)
		{
			return;
		}
		if (AppHost.Dialogs.Confirm(ResourceStrings2.ConfirmDelete(), ResourceStrings2.ConfirmDeleteTitle()))
		{
			int selectedIndex = WorkFlowsCbx.GetValue2();
			WorkFlows.RemoveAt(selectedIndex);
			FillCBlockFilesList();
			UpdateToolbar();
		}
	}

	/// <summary>
	/// Renames the selected workflow. An empty or cancelled entry leaves it unchanged. The index is
	/// selected again after the rebuild, because FillCBlockFilesList resets the selection to 0.
	/// </summary>
	private void R_EditWorkFlow_E(object sender, EventArgs e)
	{
		if (WorkFlows.Count == 0)
		{
			return;
		}
		int selectedIndex = WorkFlowsCbx.GetValue2();
		NameInputDialog dialog = new NameInputDialog(ResourceStrings2.EnterName(), WorkFlows[selectedIndex].Name);
		dialog.ShowModal();
		if (!dialog.IsConfirmed())
		{
			return;
		}
		string text = dialog.GetValue();
		if (!string.IsNullOrEmpty(text))
		{
			WorkFlows[selectedIndex].Name = text;
			FillCBlockFilesList();
			WorkFlowsCbx.SetValue(selectedIndex);
			UpdateToolbar();
		}
	}

	/// <summary>
	/// Each workflow change rebuilds the step tree and the button states.
	/// </summary>
	private void WorkFlowsCbx_E(object sender, EventArgs e)
	{
		FillCallMacroBlTI();
		UpdateToolbar();
	}

	/// <summary>
	/// Expanding a node opens the same rename flow as the rename button.
	/// </summary>
	private void CA_Command_Steps_E(object sender, EventArgs e)
	{
		RenameSelectedStep();
	}

	private void R_RenameStep_E(object sender, EventArgs e)
	{
		RenameSelectedStep();
	}

	/// <summary>
	/// Acts only on step rows, identified by the step marker in FTag. The step is found by
	/// comparing its Guid string with the row's FKey. The model name and the row name are both
	/// updated, and the row is handed back to the tree through AddItem.
	/// </summary>
	private void RenameSelectedStep()
	{
		if (WorkFlows.Count == 0)
		{
			return;
		}
		FTreeItem selected = CA_Command_Steps.GetSelectedItem();
		if (selected == null || !selected.FTag.Equals(ResourceStrings.GetString(1582386710)))
		{
			return;
		}
		FWorkFlowStep step = WorkFlows[WorkFlowsCbx.GetValue2()].Steps.FirstOrDefault((FWorkFlowStep a) => a.Id.ToString() == selected.FKey);
		if (step == null)
		{
			return;
		}
		NameInputDialog dialog = new NameInputDialog(ResourceStrings2.EnterName(), step.Name);
		dialog.ShowModal();
		if (!dialog.IsConfirmed())
		{
			return;
		}
		string text = dialog.GetValue();
		if (!string.IsNullOrEmpty(text))
		{
			step.Name = text;
			selected.FName = text;
			CA_Command_Steps.AddItem(selected);
		}
	}

	/// <summary>
	/// Acts only on step rows. After confirmation it removes the tree row and the matching step by
	/// Guid; the step's commands go with it.
	/// </summary>
	private void R_RemoveStep_E(object sender, EventArgs e)
	{
		if (WorkFlows.Count == 0)
		{
			return;
		}
		FTreeItem selected = CA_Command_Steps.GetSelectedItem();
		if (selected == null || !selected.FTag.Equals(ResourceStrings.GetString(1582386710)))
		{
			return;
		}
		if (AppHost.Dialogs.Confirm(ResourceStrings2.ConfirmDelete(), ResourceStrings2.ConfirmDeleteTitle()))
		{
			CA_Command_Steps.RemoveItem(selected);
			FWorkFlowStep fWorkFlowStep = WorkFlows[WorkFlowsCbx.GetValue2()].Steps.FirstOrDefault((FWorkFlowStep a) => a.Id.ToString() == selected.FKey);
			if (fWorkFlowStep != null)
			{
				WorkFlows[WorkFlowsCbx.GetValue2()].Steps.Remove(fWorkFlowStep);
			}
			UpdateToolbar();
		}
	}

	/// <summary>
	/// Appends a new empty-named step only when a name is given. The step is added at the end of
	/// the model and inserted into the tree with a null parent, which makes it a top-level row.
	/// </summary>
	private void R_NewStep_E(object sender, EventArgs e)
	{
		if (WorkFlows.Count == 0)
		{
			return;
		}
		NameInputDialog dialog = new NameInputDialog(ResourceStrings2.EnterName(), string.Empty);
		dialog.ShowModal();
		if (!dialog.IsConfirmed() || string.IsNullOrEmpty(dialog.GetValue()))
		{
			return;
		}
		FWorkFlowStep fWorkFlowStep = new FWorkFlowStep(dialog.GetValue());
		WorkFlows[WorkFlowsCbx.GetValue2()].Steps.Add(fWorkFlowStep);
		CA_Command_Steps.InsertItem(CreateStepItem(fWorkFlowStep), null);
	}

	/// <summary>
	/// Moves a step one place earlier among the steps, or a command one place earlier within the
	/// first step whose CommandsIds contains its key. Index 0 is clamped, so the first item stays
	/// first: index 2 becomes 1, and index 0 stays 0. A command cannot cross into another step. The
	/// reorder is applied to the model lists, and the same row is then reselected.
	/// </summary>
	private void R_M_MoveUp_E(object sender, EventArgs e)
	{
		if (CA_Command_Steps.GetSelectedItem() == null)
		{
			return;
		}
		FTreeItem selected = CA_Command_Steps.GetSelectedItem();
		CA_Command_Steps.ExpandItem(CA_Command_Steps.GetSelectedItem());
		if (selected.FTag.Equals(ResourceStrings.GetString(1582386710)))
		{
			FWorkFlow workFlow = WorkFlows[WorkFlowsCbx.GetValue2()];
			FWorkFlowStep step = workFlow.Steps.FirstOrDefault((FWorkFlowStep a) => a.Id.ToString() == selected.FKey);
			if (step == null)
			{
				return;
			}
			int index = workFlow.Steps.IndexOf(step);
			workFlow.Steps.RemoveAt(index);
			int newIndex = Math.Max(index - 1, 0);
			workFlow.Steps.Insert(newIndex, step);
		}
		else
		{
			string commandId = selected.FKey;
			FWorkFlowStep step = WorkFlows[WorkFlowsCbx.GetValue2()].Steps.FirstOrDefault((FWorkFlowStep a) => a.CommandsIds.Contains(commandId));
			if (step == null)
			{
				return;
			}
			int index = step.CommandsIds.IndexOf(commandId);
			step.CommandsIds.RemoveAt(index);
			int newIndex = Math.Max(index - 1, 0);
			step.CommandsIds.Insert(newIndex, commandId);
		}
		CA_Command_Steps.SelectedItem(selected);
		UpdateToolbar();
	}

	/// <summary>
	/// Mirror of the move-up handler. The new index is clamped to the count after removal, so the
	/// last item is reinserted at the end. With 3 steps, index 2 is removed leaving 2, and
	/// Min(3,2)=2 keeps it last; index 0 becomes 1. The selected row is collapsed first instead of
	/// expanded.
	/// </summary>
	private void R_M_MoveDown_E(object sender, EventArgs e)
	{
		if (CA_Command_Steps.GetSelectedItem() == null)
		{
			return;
		}
		FTreeItem selected = CA_Command_Steps.GetSelectedItem();
		CA_Command_Steps.CollapseItem(CA_Command_Steps.GetSelectedItem());
		if (selected.FTag.Equals(ResourceStrings.GetString(1582386710)))
		{
			FWorkFlow workFlow = WorkFlows[WorkFlowsCbx.GetValue2()];
			FWorkFlowStep step = workFlow.Steps.FirstOrDefault((FWorkFlowStep a) => a.Id.ToString() == selected.FKey);
			if (step == null)
			{
				return;
			}
			int index = workFlow.Steps.IndexOf(step);
			workFlow.Steps.RemoveAt(index);
			int newIndex = Math.Min(index + 1, workFlow.Steps.Count);
			workFlow.Steps.Insert(newIndex, step);
		}
		else
		{
			string commandId = selected.FKey;
			FWorkFlowStep step = WorkFlows[WorkFlowsCbx.GetValue2()].Steps.FirstOrDefault((FWorkFlowStep a) => a.CommandsIds.Contains(commandId));
			if (step == null)
			{
				return;
			}
			int index = step.CommandsIds.IndexOf(commandId);
			step.CommandsIds.RemoveAt(index);
			int newIndex = Math.Min(index + 1, step.CommandsIds.Count);
			step.CommandsIds.Insert(newIndex, commandId);
		}
		CA_Command_Steps.SelectedItem(selected);
	}

	/// <summary>
	/// Only command rows are removed; a selected step row is ignored. The row's FKey, the command
	/// name, is passed to RemoveCommand on the selected workflow.
	/// </summary>
	private void R_M_Remove_E(object sender, EventArgs e)
	{
		if (CA_Command_Steps.GetSelectedItem() == null)
		{
			return;
		}
		if (CA_Command_Steps.GetSelectedItem().FTag.Equals(ResourceStrings.GetString(1582386710)))
		{
			return;
		}
		FTreeItem fTreeItem = CA_Command_Steps.GetSelectedItem();
		CA_Command_Steps.RemoveItem(fTreeItem);
		WorkFlows[WorkFlowsCbx.GetValue2()].RemoveCommand(fTreeItem.FKey);
		UpdateToolbar();
	}

	/// <summary>
	/// Adds the selected available command to a step of the current workflow. It stops if there are
	/// no workflows, no selection, a group row is selected, HasCommand already reports the command,
	/// or the workflow has no steps.
	/// </summary>
	private void R_NewMacro_E(object sender, EventArgs e)
	{
		if (WorkFlows.Count == 0)
		{
			return;
		}
		if (CA_AvailableCommands.GetSelectedItem() == null)
		{
			return;
		}
		// For command rows FTag holds command.Name(), which is used here as the command id.
		string commandId = CA_AvailableCommands.GetSelectedItem().FTag.ToString();
		if (commandId.Equals(ResourceStrings.GetString(1582386770)))
		{
			return;
		}
		if (WorkFlows[WorkFlowsCbx.GetValue2()].HasCommand(commandId))
		{
			AppHost.Dialogs.ShowInfo(ResourceStrings.GetString(1582386699) + commandId + ResourceStrings.GetString(1582499342));
			return;
		}
		if (WorkFlows[WorkFlowsCbx.GetValue2()].Steps.Count == 0)
		{
			return;
		}
		// Defaults to the first top-level row, which is expected to be the first step. A selected
		// step row overrides this; a selected command row does not.
		FTreeItem targetItem = CA_Command_Steps.Items()[0];
		if (CA_Command_Steps.GetSelectedItem() != null)
		{
			if (CA_Command_Steps.GetSelectedItem().FTag.Equals(ResourceStrings.GetString(1582386710)))
			{
				targetItem = CA_Command_Steps.GetSelectedItem();
			}
		}
		CA_Command_Steps.InsertItem(CreateCommandItem(commandId), targetItem);
		// The target row's FKey is the step Guid string, which ties the tree row to the model step
		// that receives the id.
		FWorkFlowStep fWorkFlowStep = WorkFlows[WorkFlowsCbx.GetValue2()].Steps.FirstOrDefault((FWorkFlowStep a) => a.Id.ToString().Equals(targetItem.FKey));
		if (fWorkFlowStep != null)
		{
			fWorkFlowStep.CommandsIds.Add(commandId);
		}
		UpdateToolbar();
	}

	/// <summary>
	/// Builds a command row the same way FillCallMacroBlTI does, with both FKey and FTag set to
	/// command.Name(). Visibility is not checked here.
	/// </summary>
	private FTreeItem CreateCommandItem(string uuid)
	{
		CommandBase command = CommandRegistry.FindCommandById(uuid);
		FTreeItem fTreeItem = new FTreeItem();
		fTreeItem.FName = command.GetCaption();
		fTreeItem.FKey = command.Name();
		fTreeItem.FTag = command.Name();
		SKBitmap icon = command.GetIcon(16);
		if (icon != null)
		{
			fTreeItem.FIcon = icon;
		}
		return fTreeItem;
	}

	/// <summary>
	/// Builds a step row with the same key and marker as FillCallMacroBlTI, with one child row per
	/// command id.
	/// </summary>
	private FTreeItem CreateStepItem(FWorkFlowStep step)
	{
		FTreeItem fTreeItem = new FTreeItem();
		fTreeItem.FName = step.Name;
		Guid id = step.Id;
		fTreeItem.FKey = id.ToString();
		fTreeItem.FTag = ResourceStrings.GetString(1582386710);
		foreach (string cmdIds in step.CommandsIds)
		{
			fTreeItem.FChildren.Add(CreateCommandItem(cmdIds));
		}
		return fTreeItem;
	}

	public override void OnClosed()
	{
	}

	/// <summary>
	/// Changing the available-command selection only changes whether the add button is enabled.
	/// </summary>
	private void CA_AvailableCommands_E(object sender, EventArgs e)
	{
		UpdateToolbar();
	}
}
