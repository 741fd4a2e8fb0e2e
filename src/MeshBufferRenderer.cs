/*
 * Draws a set of points as GL points. SetBuffers stores the vertices and the draw count. Begin
 * uploads the vertices into a vertex array with a single three-float attribute. ApplyOffset and
 * ApplyIndexed each draw the points after setting canvas or collision state, and do nothing when
 * TryRefresh fails. The static helpers translate the main viewport's point renderer to a position
 * and draw there.
 */
using System;

internal sealed class MeshBufferRenderer : ProcessTaskBase
{
	// One pick id per point: one vertex each.
	public MeshBufferRenderer(string name) : base(name, 1)
	{
	}

	/// <summary>
	/// Set only by SetBuffers; while it is null, Begin creates no GL objects.
	/// </summary>
	private Vector33[] vertices;

	public override void Begin()
	{
		if (vertices == null)
		{
			return;
		}

		AppStartup.GetThemeManager().GenVertexArrays(1, out MainHandle);
		AppStartup.GetThemeManager().BindVertexArray(MainHandle);
		FirstHandle = AppStartup.GetThemeManager().GenBuffer();
		AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, FirstHandle);
		// Upload size in bytes is point count times Vector33.SizeInBytes; for example, 10 points
		// take ten vertex sizes.
		AppStartup.GetThemeManager().BufferData<Vector33>(BufferTarget.ArrayBuffer, new IntPtr(vertices.Length * Vector33.SizeInBytes), vertices, BufferUsage.StaticDraw);
		// Attribute 0 reads three floats per vertex, with a stride of one Vector33 and an offset
		// of 0.
		AppStartup.GetThemeManager().VertexAttribPointer(0, 3, VertexAttribType.Float, false, Vector33.SizeInBytes, 0);
		AppStartup.GetThemeManager().EnableVertexAttribArray(0);
		// Leaves neither the vertex array nor the array buffer bound for later GL calls.
		AppStartup.GetThemeManager().BindVertexArray(0);
		AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, 0);
	}

	protected override void ConfirmChange()
	{
	}

	public void ApplyOffset(Matrix42 matrix, Vector4 color, float size)
	{
		if (!TryRefresh())
		{
			return;
		}

		ServiceRegistry.GetCanvas().UpdateView(matrix, color, size);
		AppStartup.GetThemeManager().BindVertexArray(MainHandle);
		// Draws StepCount points starting at index 0 from the vertex array filled in Begin.
		AppStartup.GetThemeManager().DrawArrays(DrawMode.Points, 0, StepCount);
		AppStartup.GetThemeManager().BindVertexArray(0);
		ServiceRegistry.GetCanvas().OnActivated();
	}

	public void ApplyIndexed(Matrix42 matrix, uint index)
	{
		if (!TryRefresh())
		{
			return;
		}

		// Same draw as ApplyOffset, but made under the collision service's highlight state for the
		// given index; OnLoad is called afterwards.
		ServiceRegistry.GetCollision().ApplyState(matrix, RenderLayer.Highlight, index, false);
		AppStartup.GetThemeManager().BindVertexArray(MainHandle);
		AppStartup.GetThemeManager().DrawArrays(DrawMode.Points, 0, StepCount);
		AppStartup.GetThemeManager().BindVertexArray(0);
		ServiceRegistry.GetCollision().OnLoad();
	}

	public void SetBuffers(Vector33[] points)
	{
		vertices = points;
		// Only the count changes here; the GPU buffer is filled in Begin, so calling this after
		// Begin changes the count without re-uploading the vertices.
		StepCount = points.Length;
	}

	public static void ApplyBuffer(Vector33 position, Vector4 color, float size)
	{
		MeshBufferRenderer renderer = AppStartup.GetMainWindow().Viewport.PointRenderer;
		renderer.ApplyOffset(Matrix42.CreateTranslation(position), color, size);
	}

	public static void ApplyIndexedBuffer(Vector33 position, uint index)
	{
		MeshBufferRenderer renderer = AppStartup.GetMainWindow().Viewport.PointRenderer;
		renderer.ApplyIndexed(Matrix42.CreateTranslation(position), index);
	}
}
