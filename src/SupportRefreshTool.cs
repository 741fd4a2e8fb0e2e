/*
 * A mode that, while subscribed, locks drawable elements for each id in incoming SelectionState
 * events. Subscribe registers the handler under the mode's id and pushes the undo stack.
 * Deactivate with commit set reverts all undo entries, then runs base deactivation and finally the
 * stop action from the constructor.
 */
using System;
using System.Linq;
using FCore.objects;

internal sealed class SupportRefreshTool : ModeBase
{
	public SupportRefreshTool(string name, Action onStop, bool option)
		: base(name, option, false, true)
	{
		SetStopAction(onStop);
		SetAutoSave(false);
		SetBusy(true);
	}

	public override void HandleDocumentLoaded(DocumentLoadedArgs args)
	{
	}

	public override void RaiseSelectionChanged(StlPlacement placement)
	{
	}

	private void OnSelection(SelectionState selection)
	{
		int count = 0;
		foreach (uint id in selection.GetSelectedIds())
		{
			// Only the first loaded model with a connector of this id is used. Ids with no owning
			// model are skipped.
			RenderContext model = AppSettings.LoadedModels.FirstOrDefault((RenderContext m) => m.HasConnectorWithId(id));
			if (model == null)
			{
				continue;
			}
			if (model.overlay != null)
			{
				// Only the first element matching the id as a layer index is locked. A model
				// without an overlay adds nothing.
				DrawableElement element = model.overlay.GetDrawableElements().Where((DrawableElement e) => e.MatchesLayerIndex(id)).FirstOrDefault();
				if (element != null)
				{
					element.SetIsLocked(true);
					count++;
				}
			}
		}
		// For example, three selected ids with one match give count 1 and one SelectionArgs event;
		// no match sends none.
		if (count > 0)
		{
			EventBus.Instance().Register<SelectionArgs>(new SelectionArgs());
		}
	}

	public override void Subscribe()
	{
		base.Subscribe();
		EventBus.Instance().Subscribe<SelectionState>(new Action<SelectionState>(OnSelection), GetId());
		AppSettings.PushUndoStack();
	}

	public override void Deactivate(bool commit)
	{
		if (commit)
		{
			AppSettings.UndoStack.RevertAll();
		}
		base.Deactivate(commit);
		// Runs last. The null-conditional skips it when no stop action was given.
		GetStopAction()?.Invoke();
	}
}
