/*
 * Moves each selected part and linked copy so that a chosen anchor on its bounding box lands on
 * the pixel grid, snapped to a multiple of pixels. Run parses the arguments into PlacementSettings
 * and returns InvalidArguments if parsing fails. Otherwise it hands off to Execute, which applies
 * every offset inside a batch and then commits all the moves in one final call. OnChanged
 * refreshes the view when the pixel grid is hidden, and it opens a BoundingBoxPanel if that tool
 * window is closed.
 */
using System;
using FCore.fobject;
using FCore.objects;

[ToolbarHint(CommandCategory.Move, "With this command the selected parts will be automatically aligned to the nearest pixel. You can select a point on the boundingbox and a multiple of pixels you want to align the part to. ", 0)]
internal sealed class AlignToPixelCommand : ElementBase2
{
	public AlignToPixelCommand()
		: base(EncodedStringTable.LookupString(-2032632653))
	{
		SetCategory(EncodedStringTable.LookupString(-2032477602));
		SetDescription(EncodedStringTable.LookupString(-2032473387));
		Priority = 1118;
		SetElementType(typeof(GridPreview2));
		SetHelpText(LocalizedStrings.LocalizedText297());
	}

	public override string GetTag()
	{
		return LocalizedStrings.rdd();
	}

	public override string GetDescription()
	{
		return LocalizedStrings.rde();
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		if (!SceneState.GetSettings().ShowPixelGrid)
		{
			AppHost.lpu.Refresh();
		}
		// The panel is created only while the tool is closed, so repeated changes do not place a
		// second panel.
		if (AppStartup.GetMainWindow().IsToolClosed<BoundingBoxPanel>())
		{
			IToolItem toolItem = AppStartup.dialogFactory.CreateFileStore(EncodedStringTable.LookupString(-2032477602), false);
			BoundingBoxPanel renderableObject = new BoundingBoxPanel(toolItem);
			PlaceElement(renderableObject, toolItem);
		}
	}

	/// <summary>
	/// BatchUpdateActive is raised before any offset is applied and cleared before ApplyMoveGroup,
	/// so the moves from both loops are committed together by that one call.
	/// </summary>
	public CommandResult Execute(PlacementSettings settings)
	{
		SceneState.BatchUpdateActive = true;
		foreach (ObjectGroup part in settings.selectedParts)
		{
			// SnapDelta receives the anchor of the part's primary bounds selected by
			// BoundingBoxPoint, together with the pixel multiple, and its result is used directly
			// as the shift.
			Vector33 offset = PixelGridTool.SnapDelta(part.GetPrimaryBounds().GetAnchor(settings.BoundingBoxPoint), settings.AlignToMultipleOfPixels);
			PixelGridTool.ApplyOffset(part, offset, false);
		}
		foreach (FLinkedCopy linkedCopy in settings.linkedCopies)
		{
			// Linked copies take their anchor from the label built by CreateLabel(false) rather
			// than from primary bounds.
			Vector33 offset2 = PixelGridTool.SnapDelta(linkedCopy.CreateLabel(false).GetAnchorPoint(settings.BoundingBoxPoint), settings.AlignToMultipleOfPixels);
			PixelGridTool.ApplyOffset(linkedCopy, offset2, false);
		}
		SceneState.BatchUpdateActive = false;
		SceneState.ApplyMoveGroup(false);
		return CommandResult.Success;
	}

	public override CommandResult Run(params string[] args)
	{
		PlacementSettings settings = new PlacementSettings();
		// On a failed parse nothing is moved and Execute is never reached.
		if (!settings.ReadArguments(args))
		{
			return CommandResult.InvalidArguments;
		}
		return Execute(settings);
	}
}
