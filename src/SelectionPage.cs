/*
 * Panel that listens for ItemListHolder messages and, for each non-empty list of triangles, finds
 * the scene object group of the first triangle, runs SmoothFaces on that group's first mesh with
 * every triangle's layer, then calls Process. Disposing it resets the scene view's cursor and mode
 * and publishes default OptionFlags.
 */
using System;
using System.Linq;
using FCore.objects;

internal sealed class SelectionPage : PersistentControl
{
	private LabelControl titleLabel = AppStartup.Controls.CreateGroup(LocalizedStrings.LocalizedText1363(), null);

	private IFrameSettings columnSettings = AppStartup.Controls.CreateRuleSet(null);

	public SelectionPage(IToolItem item) : base(item, AppHost.ltv)
	{
		InitializeUI();
		MessageBus.GetInstance().Subscribe<ItemListHolder>(new System.Action<ItemListHolder>(OnPartsSelected), GetInstanceId());
		RefreshView();
		secondaryAction.SetVisible(false);
	}

	protected override void BuildLayout()
	{
		BuildFullLayout();
		// Two equal 50/50 values for columnSettings, which becomes titleLabel's content before
		// titleLabel and tableLayout are added to Owner.
		columnSettings.SetValues(new float[]
		{
			50f, 50f
		});
		columnSettings.ApplyValues(new object[]
		{
			LocalizedStrings.LocalizedText1373()
		});
		titleLabel.SetGroupContent(columnSettings);
		Owner.AddItems(new IPersistable[]
		{
			titleLabel, tableLayout
		});
	}

	private void OnPartsSelected(ItemListHolder holder)
	{
		if (holder.Parts == null)
		{
			return;
		}
		if (holder.Parts.Count == 0)
		{
			return;
		}
		// Only the first part's id picks the group; when no ObjectGroup Id matches, the message is
		// dropped.
		ObjectGroup group = SceneState.stlObjects.FirstOrDefault((ObjectGroup candidate) => candidate.Id.Equals(holder.Parts[0].GetId()));
		if (group == null)
		{
			return;
		}
		// First throws if the group holds no meshes; smoothing touches only that first mesh.
		MeshModel model = group.GetAllMeshes().First<MeshModel>();
		model.SmoothFaces(holder.Parts.Select((Triangle6 part) => part.GetLayer()).ToList());
		model.Process();
	}

	protected override void OnSaveRequested(object sender, System.EventArgs e)
	{
	}

	protected override void RefreshView()
	{
		SelectionHelper.InvokeOnUiThread(new System.Action(ToggleCollapsed));
	}

	public override void Dispose()
	{
		base.Dispose();
		AppStartup.GetMainWindow().SceneView.RegisterPluginTypes();
		AppStartup.GetMainWindow().SetCursorFromBitmap(null);
		AppStartup.GetMainWindow().SceneView.SetMode(CursorShape.Arrow);
		MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags());
	}

	protected override void SetSecondaryEnabled(bool active)
	{
		base.SetSecondaryEnabled(active);
		titleLabel.SetActive(active);
	}

	private void ToggleCollapsed()
	{
		isCollapsed = true;
		isCollapsed = false;
	}
}
