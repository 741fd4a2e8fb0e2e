/*
 * Holds two editor commands acting on the shared SceneState. ShadedViewCommand, once shown,
 * prepares the view, switches the scene camera to Shaded mode, becomes read-only and publishes an
 * OptionFlags message. FocusCommand, on change, takes the first active object and passes it to
 * ToggleFocus. ToggleFocus sets the visibility of the other objects and linked copies, keeps the
 * target visible, aims the camera at it, publishes messages and refreshes the preview.
 */
using FCore.objects;
using System;
using System.Linq;

[ToolbarHint(CommandCategory.View, "Shaded: draws the only the surface without borders.", 0)]
internal sealed class ShadedViewCommand : ToolBase2
{
	public ShadedViewCommand()
		: base("&Solid Wireframe")
	{
		SetCategory("Solid Wireframe: draws the only the surface without borders.");
		SetDescription("Solid Wireframe: draws the only the surface without borders.");
		SetElementType(typeof(CirclePreview));
		SetShortcutKey(FCore.fservices.KeyService.FKey.F5);
	}
	public override string GetTitle() { return LocalizedStrings.LocalizedText0013(); }
	public override string GetCaption() { return LocalizedStrings.LocalizedText0013(); }
	protected override void OnShown(EventArgs e)
	{
		base.OnShown(e);
		PrepareView();
		// The camera mode is set after PrepareView so that the preparation runs before the mode
		// switch.
		SceneState.cameraMode = CameraModeKind.Shaded;
		SetReadOnly(true);
		MessageBus.GetInstance().Publish(new OptionFlags(true, false, false, false, false, true));
	}
}

[ToolbarHint("Focus", CommandCategory.Edit, "Focus on 1 item. If the current item is already in focus removes the focus by making other objects visible again.", 0)]
internal sealed class FocusCommand : ElementBase2
{
	public FocusCommand() : base("F&ocus")
	{
		SetCategory("Focus on 1 item. If the current item is already in focus removes the focus by making other objects visible again.");
		SetDescription("Focus on 1 item. If the current item is already in focus removes the focus by making other objects visible again.");
		SetElementType(typeof(FocusPicker));
		SetHelpText(LocalizedStrings.LocalizedText2622());
		SetDirty(true);
	}
	public override string GetTag() { return LocalizedStrings.ResourceText011(); }
	public override string GetDescription() { return LocalizedStrings.ResourceText011(); }
	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		// Only the first active object is used; when none is active, nothing changes.
		var stl = SceneState.GetActiveObjects().FirstOrDefault();
		if (stl != null)
		{
			ToggleFocus(stl);
		}
	}
	/// <summary>The name the object tree's focus icon calls (AppHost.loj).</summary>
	public void yoo(FCore.objects.ObjectGroup stl) => ToggleFocus(stl);

	public void ToggleFocus(FCore.objects.ObjectGroup stl)
	{
		AppHost.log.Refresh(new ObjectEventArgs());

		// If the target is visible and more than one object or any linked copy is selected, every
		// other object is hidden. If it is visible in any other case, the others are shown again.
		// If it is hidden, the others are hidden. For example, with A and B visible and only A
		// selected, ToggleFocus(A) leaves B visible.
		if (stl.Visible)
		{
			if (SceneState.CountSelectedObjects() > 1 || SceneState.GetSelectedLinkedCopies().Count > 0)
			{
				foreach (var hp in SceneState.stlObjects.Where(a => a != stl))
				{
					hp.Visible = false;
				}
				foreach (var hp in SceneState.linkedCopies)
				{
					hp.Visible = false;
				}
			}
			else
			{
				foreach (var hp in SceneState.stlObjects.Where(a => a != stl))
				{
					hp.Visible = true;
				}
				foreach (var hp in SceneState.linkedCopies)
				{
					hp.Visible = true;
				}
			}
		}
		else
		{
			foreach (var hp in SceneState.stlObjects.Where(a => a != stl))
			{
				hp.Visible = false;
			}
			foreach (var hp in SceneState.linkedCopies)
			{
				hp.Visible = false;
			}
		}

		// This runs after all branches, so the target always ends up visible, even when it started
		// hidden.
		stl.Visible = true;

		// The eye sits at the bounds centre plus three times the bounds size, looking at the
		// centre. A box centred at (0,0,0) with size (10,10,10) puts the eye at (30,30,30).
		AppHost.camera.LookAt(new Vector33?(stl.GetPrimaryBounds().GetCenter() + 3f * stl.GetPrimaryBounds().GetSize()), new Vector33?(stl.GetPrimaryBounds().GetCenter()));

		MessageBus.GetInstance().Publish(new ChangedMessage2());

		MessageBus.GetInstance().Publish(new OptionFlags(true, true, false, true, false, true));

		SceneState.RefreshPreview();
	}
}
