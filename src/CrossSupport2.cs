/*
 * Registers a pick command for cross-shaped supports. When it changes, it installs a batch pick
 * tool. Confirming the tool runs BuildCrossSupports and cancelling it runs Cancel. If the tool is
 * accepted, it also opens an editor for the profile's cross settings beside the pick.
 */
using System.Runtime.CompilerServices;
using System;

[ImageAttribute(SettingsPage.Supports, "The cross shaped support allows you to create a wall type support with multiple contact points. 2 by default. ", 0)]
internal sealed partial class CrossSupport2 : CommandBase
{
	public CrossSupport2()
	: base(ResourceStrings.GetString(1582378450))
	{
		SetLabel(ResourceStrings.GetString(1582531674));
		SetTooltip(ResourceStrings.GetString(1582545474));
		SetItemType(typeof(PolygonSample));
		SetIsDirty(true);
		SetCategory(ResourceStrings2.klz());
		DefaultSize = 1110;
	}

	[SpecialName]
	public override string Code() => ResourceStrings2.kwt();

	[SpecialName]
	public override string GetDescriptionText() => ResourceStrings2.kwu();

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		// Only if AppSettings accepts the new tool does the command become enabled and visible.
		// Its settings editor is also attached only in that case.
		if (AppSettings.SetTool(new BatchSpawner(ResourceStrings2.kwt(), new Action(BuildCrossSupports), new Action(Cancel), true, 0, false), false))
		{
			SetIsEnabled(true);
			IsVisible(true);
			ISceneNode node = AppHost.Locator.__n015a69a70f1aebcacad00a7a(ResourceStrings.GetString(1582550688), true);
			// The editor is given the support profile's SupportCrossSettings object itself, so
			// edits made in it land in the profile.
			var editor = new AttachedSettingsEditor(node, true, AppSettings.GetSupportProfile().SupportCrossSettings, false);
			AppHost.ajpy().peg(editor, node, true);
		}
	}

	/// <summary>
	/// Confirming the pick places a cross support on every point picked on the first picked model
	/// (tip beams along the surface normals), as one undoable command.
	/// </summary>
	public void BuildCrossSupports()
	{
		List<ItemModel> picks = PickedSupportPoints.OfFirstModel();
		// With no picked points, nothing is built and no undo step is added.
		if (picks.Count == 0)
		{
			return;
		}
		RenderContext model = picks[0].Owner;
		// Settings attached to the current pick win. Without them the builder gets a Clone of the
		// profile's cross settings rather than the profile object itself.
		FSupportCrossSettings settings = AppSettings.GetAttachedSettings<FSupportCrossSettings>() ?? (FSupportCrossSettings)AppSettings.GetSupportProfile().SupportCrossSettings.Clone();
		// The start and end lists come from the same ordered picks. Index i in both therefore
		// belongs to the same picked point.
		SupportCrossBuilder cross = new SupportCrossBuilder(model, picks.Select(p => p.StartKind).ToList(), picks.Select(p => p.EndKind).ToList(), true, settings);
		// Wrapping the builder in a ModelCommand on the undo history lets the whole batch be
		// undone as one step.
		AppSettings.UndoHistory.AddStep(new ModelCommand(model, cross), false);
	}

	public void Cancel()
	{
		IsVisible(false);
	}
}
