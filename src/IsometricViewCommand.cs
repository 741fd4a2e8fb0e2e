/*
 * A view command that, on change, resets its options and becomes read-only. It then points the
 * shared scene camera at a fixed outline-only view sized from the current machine. ApplyViewBounds
 * writes the SceneState camera fields and then publishes an OptionFlags message. It does nothing
 * when no machine is present.
 */
using System;
using System.Runtime.CompilerServices;

[ToolbarHint(CommandCategory.View, "Switch the view to isometric perspective. Isometric perspective is a view without any perspective. It allows you to see your objects in \r\na direction of choice 'flat'", 0)]
internal sealed class IsometricViewCommand : SupportOptionsBase
{
	public IsometricViewCommand()
		: base(EncodedStringTable.LookupString(-2032532478))
	{
		SetCategory(EncodedStringTable.LookupString(-2032478986));
		SetDescription(EncodedStringTable.LookupString(-2032490936));
		SetElementType(typeof(SegmentedSketch));
		AssignShortcut(FCore.fservices.KeyService.FKey.F7 | FCore.fservices.KeyService.FKey.A | FCore.fservices.KeyService.FKey.Alt);
		SetCompressed(value: false);
	}

	[SpecialName]
	public override string GetTag()
	{
		return LocalizedStrings.ResourceText239();
	}

	[SpecialName]
	public override string GetDescription()
	{
		return LocalizedStrings.ResourceText240();
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		ResetOptions();
		SetReadOnly(value: true);
		// Null for both arguments keeps the computed default eye and the origin as the look
		// target.
		ApplyViewBounds(null, null);
	}

	public void ApplyViewBounds(Vector33? eye, Vector33? look)
	{
		if (SceneState.GetMachine() != null)
		{
			SceneState.viewMode = LayoutMode.KonturOnly;
			SceneState.fixedViewZoom = 1f;
			SceneState.freeOrthoZoom = 1f;
			// The 2D view width is twice the machine's X size, for example SizeX 100 gives 200.
			SceneState.viewWidth2D = SceneState.GetMachine().SizeX * 2f;
			// The default eye sits three machine sizes back along negative X and Y, at machine
			// height. For example, SizeX 100, SizeY 50 and SizeZ 80 give (-300, -150, 80).
			SceneState.cameraEye = new Vector33(-3f * SceneState.GetMachine().SizeX, -3f * SceneState.GetMachine().SizeY, SceneState.GetMachine().SizeZ);
			// A supplied eye replaces the default only after the default is written, so null
			// leaves the default in place.
			if (eye.HasValue)
			{
				SceneState.cameraEye = eye.Value;
			}
			SceneState.upVector = Vector33.UnitZ;
			SceneState.lookAtPoint = Vector33.Zero;
			if (look.HasValue)
			{
				SceneState.lookAtPoint = look.Value;
			}
			// This is published last, after every camera field is set, so anything reading
			// SceneState on this message sees the new view.
			MessageBus.GetInstance().Publish(new OptionFlags(true, false, true, true, false, true));
		}
	}
}
