/*
 * Keeps a one-slice outline view of the first mesh, plus shader bindings for drawing it. Layer2
 * slices its first mesh through a TimelineBuilder and sorts the resulting contours into flagged
 * (support) and plain point groups, which callers read through the getters. Its Render draws that
 * mesh in sliced style while briefly overriding shared app settings. LayerSetup paints three fixed
 * rectangles, and Interval holds a two-point span with an overlap test. Renderer sets its uniforms
 * before a draw, and each of its three Apply methods writes a different ModeSwitch value (0, 1 or
 * 2).
 */
using FCore.objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

[CriticalFeature(FCore.io.FTypes.FBuildPlatform)]
internal sealed partial class Layer2 : RenderContext, IModelProvider
{
	/// <summary>
	/// Null until RebuildGroups or SetPlainGroups runs, so the getter can return null before the
	/// first rebuild.
	/// </summary>
	private List<List<Point2D>> plainGroups;

	private List<List<Point2D>> flaggedGroups;

	public List<List<Point2D>> GetPlainGroups()
	{
		return plainGroups;
	}

	public void SetPlainGroups(List<List<Point2D>> a)
	{
		plainGroups = a;
	}

	/// <summary>The plain (not flagged) outline groups, under the name the platform panel uses.</summary>
	public List<List<Point2D>> GetOutlineGroups() => GetPlainGroups();

	public List<List<Point2D>> GetFlaggedGroups()
	{
		return flaggedGroups;
	}

	public void SetFlaggedGroups(List<List<Point2D>> a)
	{
		flaggedGroups = a;
	}

	/// <summary>
	/// LoadModel passes this to ApplyDepth; it is always zero here.
	/// </summary>
	public short PropertyCount
	{
		get
		{
			return 0;
		}
	}

	public new void LoadModel(IValueSetter a)
	{
		// During a symmetry check the base load is skipped but ApplyDepth still runs; ReadModel
		// follows the same pattern with CaptureDepth.
		if (!SerializationHelper.IsSymmetryCheck)
		{
			base.LoadModel(a);
		}
		SerializationHelper.ApplyDepth(a, PropertyCount);
	}

	public new void ReadModel(IValueReader a)
	{
		if (!SerializationHelper.IsSymmetryCheck)
		{
			base.ReadModel(a);
		}
		SerializationHelper.CaptureDepth(a);
	}

	public override void Render()
	{
		// Returns without drawing in drain mode, when the drag height is negative, or when there
		// are no meshes.
		if (AppSettings.IsDrainEnabled)
		{
			return;
		}
		if (AppSettings.DragOffset.Height < 0f)
		{
			return;
		}
		if (GetMeshList() == null || GetMeshList().Count == 0)
		{
			return;
		}
		// Preview state, outside margin and render style are shared settings, so each is saved,
		// overridden for this one sliced draw of the first mesh, then put back.
		int num = CommandRegistry.CriticalSurfaceView.GetPreviewState();
		CommandRegistry.CriticalSurfaceView.SetPreviewState(0);
		float outsideMargin = AppSettings.OutsideBuildTableMargin.W;
		AppSettings.OutsideBuildTableMargin.W = 0f;
		ViewStyle renderStyle = AppSettings.RenderStyle;
		AppSettings.RenderStyle = ViewStyle.SLICED_MODEL;
		GetMeshList().First().Render(default(SliceHeader?), null);
		AppSettings.RenderStyle = renderStyle;
		CommandRegistry.CriticalSurfaceView.SetPreviewState(num);
		AppSettings.OutsideBuildTableMargin.W = outsideMargin;
	}

	public void RebuildGroups()
	{
		Mesh mesh = GetMeshList().FirstOrDefault();
		if (mesh == null)
		{
			return;
		}
		// Bounds are taken before the move, so the mesh is lowered until its minimum height is
		// zero, and the later Translate raises it by the same amount.
		BoundingBox bounds = mesh.ComputeBounds(default(Matrix4?));
		mesh.Translate(0f, 0f, 0f - bounds.GetMin().Height);
		// A single batch item is built from the bounds height; a height of 10 yields arguments 10,
		// 5 and 0.
		TimelineBuilder builder = new TimelineBuilder(new List<BatchItem>
		{
			new BatchItem(bounds.Size().Height, 0.5f * bounds.Size().Height, 0)
		}, AppSettings.GetSettings().CPUSlicingMultiThreaded);
		// Slicing cannot be cancelled, and only the first channel's contours are read afterwards.
		builder.CancelCheck = () => false;
		builder.Processors = new List<ActionHandlerBase>
		{
			new DefaultModifier()
		};
		builder.DefaultLayer = 1;
		builder.AddEntriesFromProvider(this);
		builder.BuildTimeline(AppSettings.GetPrintProfile().CurveReductionEpsilon);
		List<Contour> list = builder.Channels[0].GetContourList();
		mesh.Translate(0f, 0f, bounds.GetMin().Height);
		// New lists replace the old ones, so lists returned earlier by the getters keep their
		// previous contents.
		SetPlainGroups(new List<List<Point2D>>());
		SetFlaggedGroups(new List<List<Point2D>>());
		foreach (Contour item in list)
		{
			// Support outlines go to the flagged groups, and every other contour goes to the plain
			// groups.
			if (item.IsSupportOutline())
			{
				GetFlaggedGroups().Add(item.PointList);
			}
			else
			{
				GetPlainGroups().Add(item.PointList);
			}
		}
	}
}


internal sealed class LayerSetup : CanvasBase
{
	protected override void DrawCanvas()
	{
		// The second rectangle spans 0.15 to 0.85 across, and the third lies inside it.
		DrawRectangle(0.25f, 0f, 0.5f, 0.8f, BitmapHelpers.OffsetColor(ThemeConfig.GetAccentFillColor(), 30), false, 1f);
		DrawRectangle(0.15f, 0.6f, 0.7f, 0.3f, ForegroundColor(), false, 1f);
		DrawRectangle(0.5f, 0.7f, 0.2f, 0.15f, InverseColor(), false, 1f);
	}
}

internal struct Interval
{
	public Point2D Start;

	public Point2D End;

	public Point2D Length;

	public Interval(Point2D A_0, Point2D A_1)
	{
		Start = A_0;
		End = A_1;
		Length = A_1 - A_0;
	}

	/// <summary>
	/// True only when the spans overlap strictly on both X and Y; edges that merely touch do not
	/// count. For example, one span ending at X 5 and another starting at X 5 gives false.
	/// </summary>
	public bool Overlaps(Interval A_0, int A_1)
	{
		if (A_0.Start.X >= End.X || A_0.End.X <= Start.X)
		{
			return false;
		}
		if (A_0.End.Y <= Start.Y)
		{
			return false;
		}
		return !(A_0.Start.Y >= End.Y);
	}
}

internal sealed class Renderer : ViewportBinder
{
	public ActionBinding PointInput = new ActionBinding(ResourceStrings.GetString(1582455579));

	public BoolBinder ModeSwitch = new BoolBinder(ResourceStrings.GetString(1582458886));

	public ValueUpdater ScaleSlider = new ValueUpdater(ResourceStrings.GetString(1582458934));

	public ValueUpdater OriginSlider = new ValueUpdater(ResourceStrings.GetString(1582458918));

	public ValueUpdater AngleSlider = new ValueUpdater(ResourceStrings.GetString(1582459088));

	public BoolBinder CountSwitch = new BoolBinder(ResourceStrings.GetString(1582459133));

	public Renderer()
		: base(ResourceStrings.GetString(1582459113))
	{
		string programName = ResourceStrings.GetString(1582459016);
		SetVertexShader(ResourceStrings.GetString(1582459496), new string[]
		{
				ResourceStrings.GetString(1582458588),
				ResourceStrings.GetString(1582460930),
				ResourceStrings.GetString(1582460361)
		});
		SetFragmentShader(programName);
	}

	/// <summary>
	/// Mode 1 binds the matrix, then sets the Vector4 uniform and the scale from the arguments.
	/// </summary>
	public void ApplyFullState(Matrix4 A_0, Vector4 A_1, float A_2)
	{
		AppHost.GetGlDrawSink().SetLineWidthF(1f);
		AppHost.GetGlDrawSink().DisableCapability(BufferBinding.CullFace);
		Bind(ref A_0);
		AngleSlider.UpdateValue(AppHost.ajpy().pdd.aadl());
		OriginSlider.UpdateValue(AppHost.ajpy().pdd.aadj());
		ModeSwitch.SetInt(1);
		PointInput.SetUniform(ref A_1);
		ScaleSlider.UpdateValue(A_2);
	}

	/// <summary>
	/// Mode 0 sets no Vector4 uniform and leaves PointInput untouched.
	/// </summary>
	public void ApplyValue(Matrix4 A_0, float A_1)
	{
		AppHost.GetGlDrawSink().SetLineWidthF(1f);
		AppHost.GetGlDrawSink().DisableCapability(BufferBinding.CullFace);
		Bind(ref A_0);
		AngleSlider.UpdateValue(AppHost.ajpy().pdd.aadl());
		OriginSlider.UpdateValue(AppHost.ajpy().pdd.aadj());
		ModeSwitch.SetInt(0);
		ScaleSlider.UpdateValue(A_1);
	}

	/// <summary>
	/// Mode 2 uses a fixed scale of 20. The count is cast to int unchecked, so values above
	/// int.MaxValue become negative.
	/// </summary>
	public void ApplyIndexed(Matrix4 A_0, uint A_1)
	{
		Bind(ref A_0);
		AppHost.GetGlDrawSink().SetLineWidthF(1f);
		AppHost.GetGlDrawSink().DisableCapability(BufferBinding.CullFace);
		Bind(ref A_0);
		AngleSlider.UpdateValue(AppHost.ajpy().pdd.aadl());
		OriginSlider.UpdateValue(AppHost.ajpy().pdd.aadj());
		ModeSwitch.SetInt(2);
		ScaleSlider.UpdateValue(20f);
		CountSwitch.SetInt((int)A_1);
	}

	public override void ResetPhase()
	{
		base.ResetPhase();
		AppHost.GetGlDrawSink().SetLineWidthF(1f);
		AppHost.ajpy().pdd.aaeh();
	}
}
