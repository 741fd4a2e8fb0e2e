/*
 * Settings panel that reacts to triangle-selection messages. For each non-empty selection, it
 * finds the model from the first triangle's id. It then runs CollectNeighborVertices with the
 * selected triangle indices on a duplicate of that model's first mesh, finishes the mesh and
 * pushes a DocumentJob onto the undo stack. Disposing the panel resets host and cursor state and
 * sends a ChangedMessage.
 */
using OpenTK.Mathematics;
using System.Linq;
using System;

internal sealed class SmoothingPanel : SettingsPanelBase
{
	private INamedItem panelItem = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.mxg(), null);

	private IDisplaySettings row = AppHost.ControlToolkit.CreateSelectableItem(null);

	public SmoothingPanel(ISceneNode parent)
		: base(parent, CommandRegistry.Smoothing)
	{
		LoadSettings();
		// The subscription is keyed by this panel's instance id.
		EventBus.Instance().AddSubscription<CrpListWrapper>(OnTrianglesSelected, GetInstanceId());
		RefreshPanel();
		SecondaryButton.IsLocked(false);
	}

	protected override void BuildControls()
	{
		BuildFullLayout();
		row.SetPalette(50f, 50f);
		row.SetOptions(ResourceStrings2.mxh());
		panelItem.AddChild(row);
		RootNode.AddChildren(panelItem, ControlRow);
	}

	private void OnTrianglesSelected(CrpListWrapper message)
	{
		// A null or empty selection is ignored.
		if (message.Crps == null)
		{
			return;
		}
		if (message.Crps.Count == 0)
		{
			return;
		}
		// Only the first triangle's id selects the model; every selected index is then applied to
		// that model's mesh.
		RenderContext model = AppSettings.LoadedModels.FirstOrDefault((RenderContext candidate) => candidate.Id.Equals(message.Crps[0].GetUniqueId()));
		if (model == null)
		{
			return;
		}
		// This assumes the model has at least one mesh; First throws when there are none. The
		// smoothed copy takes the mesh's place as an undo step.
		Mesh mesh = model.GetMeshList().First().Duplicate();
		mesh.CollectNeighborVertices(message.Crps.Select((Triangle triangle) => triangle.GetIndex()).ToList());
		// The mesh is finished before it goes onto the undo stack.
		mesh.Finish();
		AppSettings.UndoStack.AddStep(new DocumentJob(model, mesh), false);
	}

	protected override void OnSecondaryChanged(object sender, EventArgs e)
	{
	}

	protected override void RefreshPanel()
	{
		Profiler.RunOnUiThread(delegate
		{
			IsFillingControls = true;
			IsFillingControls = false;
		});
	}

	public override void Dispose()
	{
		base.Dispose();
		// The base dispose runs first; the host calls and the cursor reset follow, and the change
		// message is sent last.
		AppHost.ajpy().pdd.aagb();
		AppHost.ajpy().pex(null);
		AppHost.ajpy().pdd.aadn(CursorKind.Default);
		EventBus.Instance().Send(new ChangedMessage());
	}

	protected override void SetSecondaryControlEnabled(bool enabled)
	{
		base.SetSecondaryControlEnabled(enabled);
		// The container is enabled and disabled together with the secondary control.
		panelItem.IsActive(enabled);
	}
}
