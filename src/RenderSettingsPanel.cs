/*
 * Settings panel with X, Y and Z mirror toggles and a copy toggle. When the secondary control
 * fires, ApplyMirror mirrors every display model about its primary box centre, either in place or
 * as clones added to undo history as one batch. The constructor loads settings, subscribes to
 * change events under the panel's instance id and refreshes enablement. SetSecondaryControlEnabled
 * also toggles container, so it relies on BuildControls having created it.
 */
using System;

internal sealed class RenderSettingsPanel : SettingsPanelBase
{
	private INamedItem container;

	private IDisplaySettings displaySettings;

	private IImageToggle mirrorXToggle;

	private IImageToggle mirrorYToggle;

	private IImageToggle mirrorZToggle;

	private IImageToggle copyToggle;

	public RenderSettingsPanel(ISceneNode node)
		: base(node, CommandRegistry.Mirror)
	{
		LoadSettings();
		EventBus.Instance().AddSubscription<ChangedEventArgs>(new Action<ChangedEventArgs>(OnSettingsChanged), GetInstanceId());
		RefreshPanel();
	}

	protected override void BuildControls()
	{
		BuildFullLayout();
		container = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.lyy(), null);
		displaySettings = AppHost.ControlToolkit.CreateSelectableItem(null);
		mirrorXToggle = AppHost.ControlToolkit.CreateTextItem(ResourceStrings.GetString(1582484053), ResourceStrings2.lyz(), true);
		mirrorYToggle = AppHost.ControlToolkit.CreateTextItem(ResourceStrings.GetString(1582373883), ResourceStrings2.lza(), false);
		mirrorZToggle = AppHost.ControlToolkit.CreateTextItem(ResourceStrings.GetString(1582392815), ResourceStrings2.lzb(), false);
		copyToggle = AppHost.ControlToolkit.CreateTextItem(ResourceStrings.GetString(1582392807), ResourceStrings2.kvf(), false);
		displaySettings.SetPalette(new float[1] { 100f });
		displaySettings.SetOptions(new object[] { mirrorXToggle });
		displaySettings.SetOptions(new object[] { mirrorYToggle });
		displaySettings.SetOptions(new object[] { mirrorZToggle });
		displaySettings.SetOptions(new object[] { copyToggle });
		container.AddChild(displaySettings);
		RootNode.AddChildren(new IPropertyBag[] { container, ControlRow });
	}

	protected override void OnSecondaryChanged(object sender, EventArgs e)
	{
		ApplyMirror(mirrorXToggle.IsChecked(), mirrorYToggle.IsChecked(), mirrorZToggle.IsChecked(), copyToggle.IsChecked());
	}

	private void OnSettingsChanged(ChangedEventArgs args)
	{
		RefreshPanel();
	}

	/// <summary>
	/// The IsFillingControls flag is set around the enable change so handlers can tell the change came from
	/// code; controls are enabled only when the count is above zero.
	/// </summary>
	protected override void RefreshPanel()
	{
		// Enablement changes only while there is no active view; otherwise it is left as it was.
		if (AppSettings.GetActiveView() == null)
		{
			IsFillingControls = true;
			SetSecondaryControlEnabled(AppSettings.CountDisplayModels() > 0);
			IsFillingControls = false;
		}
	}

	public override void Dispose()
	{
		base.Dispose();
	}

	protected override void SetSecondaryControlEnabled(bool enabled)
	{
		base.SetSecondaryControlEnabled(enabled);
		container.IsActive(enabled);
	}

	private void ApplyMirror(bool mirrorX, bool mirrorY, bool mirrorZ, bool asCopy)
	{
		// Mirroring Z clears supports and any other mirror clears bases; if that returns false,
		// nothing is changed and the profiler is never started.
		if (mirrorZ)
		{
			if (!Profiler.ClearSupports(AppSettings.GetDisplayModels()))
			{
				return;
			}
		}
		else if (!Profiler.ClearBases(AppSettings.GetDisplayModels()))
		{
			return;
		}
		Profiler.Begin();
		float scaleX = (mirrorX ? (-1f) : 1f);
		float scaleY = (mirrorY ? (-1f) : 1f);
		float scaleZ = (mirrorZ ? (-1f) : 1f);
		if (asCopy)
		{
			SupportBatch batch = new SupportBatch();
			foreach (RenderContext model in AppSettings.GetDisplayModels())
			{
				// Each mirrored axis shifts the copy by the secondary box size on that axis:
				// mirroring X on a box 40 wide moves the copy 40 along X, off the original's
				// footprint.
				float offsetX = ((scaleX == -1f) ? model.GetSecondaryBox().Size().X : 0f);
				float offsetY = ((scaleY == -1f) ? model.GetSecondaryBox().Size().Y : 0f);
				float offsetZ = ((scaleZ == -1f) ? model.GetSecondaryBox().Size().Height : 0f);
				RenderContext copy = model.Clone();
				copy.Transform(scaleX, scaleY, scaleZ, model.GetPrimaryBox().Center());
				// The offsets are applied only when Z is not mirrored.
				if (scaleZ > 0f)
				{
					copy.MoveBy(offsetX, offsetY, offsetZ);
				}
				// An odd number of mirrored axes, for example one or three, gives a negative
				// product, which flips triangle winding, so ResetPathStates is called on the copy.
				if (scaleX * scaleY * scaleZ < 0f)
				{
					copy.ResetPathStates();
				}
				// The tracer is reset and bendable children refresh their loads so data derived
				// from the geometry follows the new shape.
				copy.ResetTracer(true);
				foreach (ChildItem child in copy.GetChildren())
				{
					if (child is Bendable)
					{
						((Bendable)child).RefreshNodeLoads();
					}
				}
				copy.Overlay = null;
				batch.Add(new StlItemHolder(copy));
			}
			// All copies go into history as a single undo step.
			AppSettings.UndoHistory.AddStep(batch, false);
		}
		else
		{
			// InTransformBatch wraps only the transforms; it is cleared before RunWorkflowUpdate
			// runs, and SupportEnabled is cleared after it.
			AppSettings.InTransformBatch = true;
			AppSettings.SupportEnabled = true;
			foreach (RenderContext model in AppSettings.GetDisplayModels())
			{
				Matrix4 matrix = MatrixFactory.CenterTransform(scaleX, scaleY, scaleZ, model.GetPrimaryBox().Center());
				Vector3 rotated = Vector3.Rotate(new Vector3(0f, 0f, model.GetSecondaryBox().GetMin().Height), matrix);
				float shift = 0f;
				if (scaleZ < 0f)
				{
					shift = model.GetSecondaryBox().GetMax().Height - model.GetSecondaryBox().GetMin().Height;
				}
				model.Transform(scaleX, scaleY, scaleZ, model.GetPrimaryBox().Center());
				foreach (Mesh mesh in model.GetMeshList())
				{
					// The same vertical shift is applied to the model's meshes and to every
					// child's meshes so they stay aligned.
					mesh.TranslateBy(new Vector3(0f, 0f, 0f - rotated.Height + shift));
				}
				foreach (ChildItem child in model.GetChildren())
				{
					foreach (Mesh childMesh in child.GetChildren())
					{
						childMesh.TranslateBy(new Vector3(0f, 0f, 0f - rotated.Height + shift));
					}
				}
				model.Overlay = null;
			}
			AppSettings.InTransformBatch = false;
			AppSettings.RunWorkflowUpdate(false);
			AppSettings.SupportEnabled = false;
			// Tracers are reset only after the workflow update has run for all models.
			foreach (RenderContext model in AppSettings.GetDisplayModels())
			{
				model.ResetTracer(true);
			}
		}
		Profiler.End();
	}
}
