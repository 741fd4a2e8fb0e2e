using FCore.objects;
using System;
using System.Linq;

/// <summary>
/// 抽壳参数面板
/// </summary>
internal sealed class PageCacheSettingsView : ProgressPageBase
{
	private LabelControl jge;

	private IFrameSettings jgf;

	private INamedColorItem jgg;

	private INamedColorItem jgh;

	private IFloatSettings jgi;

	private INamedColorItem jgj;

	private ComboControl jgk;

	private INamedColorItem jgl;

	private CheckBoxInput jgm;

	private LabelControl jgn;

	private IFrameSettings jgo;

	private CheckBoxInput jgp;

	private INamedColorItem jgq;

	private ComboControl jgr;

	private INamedColorItem jgs;

	public PageCacheSettingsView(IToolItem toolItem)
		: base(toolItem, LocalizedStrings.ResourceText112(), typeof(SphereIconDrawing))
	{
		// Controls are built first because the subscribed handler calls RefreshView, which reads
		// them.
		InitializeUI();
		MessageBus.GetInstance().Subscribe<ChangedMessage2>(delegate(ChangedMessage2 d)
		{
			this.RefreshView();
		}, GetInstanceId());
		RefreshView();
	}

	/// <summary>
	/// 加载样式
	/// </summary>
	protected override void BuildLayout()
	{
		InitializeControls(true);
		jge = AppStartup.Controls.FAddDialogPanel(LocalizedStrings.ResourceText113(), null);
		jgf = AppStartup.Controls.FAddThinListView(null);
		jgg = AppStartup.Controls.FAddFTListViewWithLabels(LocalizedStrings.ResourceText107());
		jgh = AppStartup.Controls.FAddFTListViewWithLabels(LocalizedStrings.ResourceText1302());
		jgi = AppStartup.Controls.FAddFloatBox(EncodedStringTable.LookupString(-2032614209), 1f, 0.05f, 50f, 0.1f, EncodedStringTable.LookupString(-2032500861), string.Empty);
		jgj = AppStartup.Controls.FAddFTListViewWithLabels(LocalizedStrings.LocalizedText1892());
		jgk = AppStartup.Controls.FAddComboBox(EncodedStringTable.LookupString(-2032614222), 100, 100, 400, 1, EncodedStringTable.LookupString(-2032502504), false, string.Empty);
		jgk.FSetMaxMin(0);
		jgl = AppStartup.Controls.FAddFTListViewWithLabels(LocalizedStrings.LocalizedText280());
		jgm = AppStartup.Controls.FAddCheckBox(EncodedStringTable.LookupString(-2032614271), LocalizedStrings.LocalizedText2983(), false, string.Empty);
		jgs = AppStartup.Controls.FAddFTListViewWithLabels(LocalizedStrings.ResourceText1312());
		jgs.SetParent(MessageButtons.Warning);
		// Two columns at 40 and 60; each ApplyValues call adds one row, in call order.
		jgf.SetValues(new float[2] { 40f, 60f });
		jgf.ApplyValues(new object[1] { jgg });
		jgf.ApplyValues(new object[2] { jgh, jgi });
		jgf.ApplyValues(new object[2] { jgj, jgk });
		jgf.ApplyValues(new object[1] { jgl });
		jgf.ApplyValues(new object[1] { jgs });
		jgf.ApplyValues(new object[1] { jgm });
		jge.FAddControl(jgf);
		jgn = AppStartup.Controls.FAddDialogPanel(LocalizedStrings.LocalizedText1532(), null);
		jgo = AppStartup.Controls.FAddThinListView(null);
		jgp = AppStartup.Controls.FAddCheckBox(EncodedStringTable.LookupString(-2032614168), LocalizedStrings.LocalizedText1522(), true, string.Empty);
		jgr = AppStartup.Controls.FAddComboBox(EncodedStringTable.LookupString(-2032614147), 20, 0, 100, 1, EncodedStringTable.LookupString(-2032502504), false, string.Empty);
		jgq = AppStartup.Controls.FAddFTListViewWithLabels(LocalizedStrings.LocalizedText1502());
		jgo.SetValues(new float[2] { 40f, 60f });
		jgo.ApplyValues(new object[1] { jgp });
		jgo.ApplyValues(new object[1] { jgq });
		jgo.ApplyValues(new object[1] { jgr });
		jgn.FAddControl(jgo);
		Owner.AddItems(new IPersistable[3] { jge, jgn, tableLayout });
	}

	/// <summary>
	/// 控件状态改变事件绑定
	/// </summary>
	protected override void OnInitializeLayout()
	{
		jgk.AddChanged(ColumnValueChange);
		jgp.AddCheckedChanged(ColumnValueChange);
		jgr.AddChanged(ColumnValueChange);
		jgi.AddChanged(ColumnValueChange);
	}

	protected override void OnSaveRequested(object sender, EventArgs e)
	{
		// While a job runs, a save request only refreshes the status.
		if (!isBusy)
		{
			if (!SelectionHelper.ConfirmAndQueueItems(SceneState.GetSelectionForEdit().ToList()))
			{
				return;
			}
			HollowSettings m = new HollowSettings();
			m.ReduceBy = jgr.GetWidth();
			m.ReduceMesh = jgp.GetWidth();
			m.WallThickness = jgi.GetWidth();
			m.Resolution = jgk.GetWidth();
			m.selectedParts = SceneState.GetSelectionForEdit().ToList();
			BeginProcessing();
			if (((HollowOperation)AppHost.FindCommand(nameof(HollowOperation))).ExecuteAsync(new LogCallback(ReportProgress), new MessageCallback(OnWorkCompleted), m) != CommandResult.BackgroundWorkStarted)
			{
				SetStatus(null);
			}
		}
		else
		{
			RefreshStatus();
		}
	}

	private void OnWorkCompleted(bool isSilent, object payload, string message)
	{
		// The callback may arrive off the UI thread, so scene and control access is marshalled
		// there.
		SelectionHelper.InvokeOnUiThread(delegate
		{
			SceneState.GetActiveWorkspace().WriteLog(message);
			// Only a non-silent run with no message adds to undo history; payload must then be a
			// CompositeGroup.
			if (!isSilent && string.IsNullOrEmpty(message))
			{
				CompositeGroup item = (CompositeGroup)payload;
				SceneState.undoHistory.AddToHistory(item, false);
				if (this.jgm.GetWidth())
				{
					CommandRegistry.admc.__n8eedb0eec2ff9e9ac325f17d();
				}
			}
			// Reached for every completion, including failures and silent runs.
			base.EndWork(null);
		});
	}

	private void ColumnValueChange(object sender, EventArgs e)
	{
		// isCollapsed is true while RefreshView updates controls, so change events it raises do
		// not recurse.
		if (!this.isCollapsed)
		{
			this.RefreshView();
		}
	}

	/// <summary>
	/// 加载参数
	/// </summary>
	protected override void RefreshView()
	{
		if (SceneState.GetActiveWorkspace() != null)
		{
			return;
		}
		isCollapsed = true;
		SetControlsEnabled(SceneState.CountSelectionSize() > 0);
		// The reduction amount is active only while mesh reduction is checked.
		jgr.SetActive(jgp.GetWidth());
		// Hidden first; shown again only if some selected model warns.
		jgs.SetVisible(false);
		if (SceneState.CountSelectionSize() > 0)
		{
			float num = float.MinValue;
			// A later model's warning overwrites an earlier title.
			foreach (ObjectGroup model in SceneState.GetSelectionForEdit())
			{
				// A resolution of 300 gives 300 / 3 - 33 = 67 here.
				float num2 = MarchingCubesMesher.ComputeCellSize(model.GetPrimaryBounds().GetSize(), jgk.GetWidth() / 3 - 33);
				Vector33 dimension = model.GetPrimaryBounds().GetSize();
				float num3 = Math.Min(dimension.Z, Math.Min(dimension.X, dimension.Y));
				num = Math.Max(num2, num);
				// Warn when the thinnest side spans under 4 cells, else when the wall exceeds a
				// third of it. Side 12, cell 2: 6 cells pass, but a wall of 5 exceeds 4.
				if (num3 / num2 < 4f)
				{
					jgs.SetVisible(true);
					jgs.SetTitle(LocalizedStrings.LocalizedText0103());
				}
				else if (jgi.GetWidth() > num3 / 3f)
				{
					jgs.SetTitle(LocalizedStrings.ResourceText111());
					jgs.SetVisible(true);
				}
			}
			jgl.SetTitle(LocalizedStrings.LocalizedText280() + EncodedStringTable.LookupString(-2032513257) + num.ToString(EncodedStringTable.LookupString(-2032455047)) + EncodedStringTable.LookupString(-2032614195));
		}
		else
		{
			jgl.SetTitle(string.Empty);
		}
		isCollapsed = false;
	}

	public override void Dispose()
	{
		base.Dispose();
	}

	/// <summary>
	/// 设置控件启用状态
	/// </summary>
	protected override void SetControlsEnabled(bool enabled)
	{
		base.SetControlsEnabled(enabled);
		jge.SetActive(enabled);
		jgn.SetActive(enabled);
	}
}
