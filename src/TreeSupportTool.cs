/*
 * Provides the tree-support tool command. The constructor sets its label, tooltip, item type and
 * category. OnChanged hands StartPicking, Deselect and ShowSupportLines to a BatchSpawner and
 * opens an editor for the tree settings. ShowSupportLines draws a live preview of the tree layout
 * from the existing points plus the hovered one, and StartPicking turns the picked points into a
 * real tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[ImageAttribute(SettingsPage.Supports, "The tree support acts similar to the single support. However it has multiple branches that can support multiple parts of the model. It saves material and makes post processing quicker by reducing the amount of feet.", 0)]
internal sealed partial class TreeSupportTool : CommandBase3
{
	public TreeSupportTool()
		: base(ResourceStrings.GetString(1582378778))
	{
		SetLabel(ResourceStrings.GetString(1582538915));
		SetTooltip(ResourceStrings.GetString(1582538915));
		SetItemType(typeof(TreeSupportGenerator));
		SetIsDirty(true);
		SetCategory(ResourceStrings2.klz());
	}

	public override string Code()
	{
			return ResourceStrings2.kml();
		}




	public override string Description()
	{
			return ResourceStrings2.kml();
		}




	protected override void OnChanged(EventArgs a)
	{
		base.OnChanged(a);
		// The spawner calls back into this class: StartPicking and Deselect are its two actions,
		// and ShowSupportLines receives each selected placement.
		BatchSpawner spawner = new BatchSpawner(ResourceStrings2.kml(), new Action(StartPicking), new Action(Deselect), true, 0, false);
		spawner.SetSelectionHandler(new Action<StlPlacement>(ShowSupportLines));
		// The tool is enabled and made visible, and the tree settings editor is attached to the
		// node, only when SetTool accepts the spawner.
		if (AppSettings.SetTool(spawner, false))
		{
			IsEnabled(true);
			IsVisible(true);
			ISceneNode node = AppHost.Locator.GetObject_Layer_FilePath_Of_ModelObject_With_EnsureFile(ResourceStrings.GetString(1582550688), true);
			AttachedSettingsEditor editor = new AttachedSettingsEditor(node, true, AppSettings.GetSupportProfile().SupportTreeSetting, false);
			AppHost.TrayWorker3ds().StartTagAction(editor, node, true);
		}
	}

	public void ShowSupportLines(StlPlacement a)
	{
		// The preview is skipped when the live support help setting is off, or when no support
		// points exist yet.
		if (!AppSettings.GetSettings().LiveSupportHelp)
		{
			return;
		}
		if (AppHost.TrayWorker3ds().trayworker3ds_3d_state.aabw.mscene3dtag_count() == 0)
		{
			return;
		}
		// The hovered position comes first, then each existing point's StartKind; with two
		// existing points the list holds three.
		List<Vector3> normalList = new List<Vector3> { a.position };
		List<ItemModel> mscene3dtags = AppHost.TrayWorker3ds().trayworker3ds_3d_state.aabw.mscene3dtags;
		normalList.AddRange(mscene3dtags.Select(item => item.StartKind).ToList());
		// Item1 and Item2 are joined by one line. Each Item3[i] is linked to Item2 and to
		// Item4[i], so Item4 must be at least as long as Item3.
		Tuple<Vector3, Vector3, List<Vector3>, List<Vector3>> tuple = SupportTreeBuilder.ComputeSupportLayout(normalList, a.Mesh);
		// All preview nodes use size 1 and all lines use width 2.
		float num = 1f;
		AppHost.TrayWorker3ds().trayworker3ds_3d_state.AddSupportNodeModel(tuple.Item1, num);
		AppHost.TrayWorker3ds().trayworker3ds_3d_state.AddSupportNodeModel(tuple.Item2, num);
		AppHost.TrayWorker3ds().trayworker3ds_3d_state.AddSupportNodeBranchLineColor(tuple.Item1, tuple.Item2, AppSettings.GetSettings().NodeLineColor, 2f);
		for (int i = 0; i < tuple.Item3.Count; i++)
		{
			AppHost.TrayWorker3ds().trayworker3ds_3d_state.AddSupportNodeModel(tuple.Item3[i], num);
			AppHost.TrayWorker3ds().trayworker3ds_3d_state.AddSupportNodeBranchLineColor(tuple.Item2, tuple.Item3[i], AppSettings.GetSettings().NodeLineColor, 2f);
			AppHost.TrayWorker3ds().trayworker3ds_3d_state.AddSupportNodeBranchLineColor(tuple.Item3[i], tuple.Item4[i], AppSettings.GetSettings().NodeLineColor, 2f);
		}
	}

	/// <summary>
	/// Confirming the pick builds one tree joining the points picked on the first picked model, as one
	/// undoable command; a tree needs at least two points.
	/// </summary>
	public void StartPicking()
	{
		List<ItemModel> picks = PickedSupportPoints.OfFirstModel();
		if (picks.Count < 2)
		{
			return;
		}
		RenderContext model = picks[0].Owner;
		// Settings attached to the tool take precedence over the profile's tree setting. The start
		// and end lists stay index-aligned with the picks.
		SupportTreeBuilder tree = new SupportTreeBuilder(ResourceStrings2.TreeSupportName(), model, AppSettings.GetAttachedSettings<FCore.objects.FSupportTreeSettings>() ?? AppSettings.GetSupportProfile().SupportTreeSetting,
			picks.Select(p => p.StartKind).ToList(), picks.Select(p => p.EndKind).ToList());
		AppSettings.UndoHistory.AddStep(new ModelCommand(model, tree), false);
	}

	public void Deselect()
	{
		// Only hides the tool; the picked points are left as they are.
		IsVisible(false);
	}
}
