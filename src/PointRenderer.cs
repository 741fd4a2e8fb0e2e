/*
 * Draws a vertex list as GL points. SetVertices stores the array and sets Capacity to its length,
 * and Begin uploads it into a vertex array and buffer. The two render methods bind that array and
 * draw Capacity points, after applying either the viewport state or the overlay state. The static
 * helpers go through the application's shared point renderer and pass it a translation matrix.
 */
using System;
using FCore.objects;
using SkiaSharp;
using System.Runtime.CompilerServices;

/// <summary>
/// Renders a set of points.
/// </summary>
internal sealed partial class PointRenderer : MeshBase
{
	public PointRenderer(string name) : base(name)
	{
	}

	private Vector3[] vertices;

	/// <summary>
	/// Uploads the points to the graphics card.
	/// </summary>
	public override void Begin()
	{
		// When no vertices are set, no GL objects are created.
		if (vertices == null)
		{
			return;
		}
		AppHost.Gl().GenVertexArrays(1, out VertexArrayId);
		AppHost.Gl().BindVertexArray(VertexArrayId);
		BufferId = AppHost.Gl().GenBuffer();
		AppHost.Gl().BindBuffer(BufferTarget.ArrayBuffer, BufferId);
		AppHost.Gl().BufferData(BufferTarget.ArrayBuffer, new IntPtr(vertices.Length * Vector3.SizeInBytes), vertices, BufferUsage.StaticDraw);
		// Attribute 0 reads three floats per point, tightly packed, and is recorded in the vertex
		// array while that array is bound.
		AppHost.Gl().VertexAttribPointer(0, 3, ArrayUniform.Float, false, Vector3.SizeInBytes, 0);
		AppHost.Gl().EnableVertexAttribArray(0);
		AppHost.Gl().BindVertexArray(0);
		AppHost.Gl().BindBuffer(BufferTarget.ArrayBuffer, 0);
	}

	protected override void Refresh()
	{
	}

	public void RenderVertices(Matrix4 id, Vector4 pos, float r)
	{
		// Nothing is drawn unless UpdateIfNeeded returns true. The viewport settings are applied
		// before the draw, and CheckAntiAliasing runs after it.
		if (UpdateIfNeeded())
		{
			ViewportController obj = Graphics2.GetViewportController();
			obj.ApplySettings(id, pos, r);
			AppHost.Gl().BindVertexArray(VertexArrayId);
			AppHost.Gl().DrawArrays(DrawCall.Points, 0, Capacity);
			AppHost.Gl().BindVertexArray(0);
			Graphics2.GetViewportController().CheckAntiAliasing();
		}
	}

	public void RenderIndices(Matrix4 id, uint rgb)
	{
		if (UpdateIfNeeded())
		{
			ServiceRegistry.GetCollision().ApplyState(id, RenderLayer.Overlay, rgb, false);
			AppHost.Gl().BindVertexArray(VertexArrayId);
			AppHost.Gl().DrawArrays(DrawCall.Points, 0, Capacity);
			AppHost.Gl().BindVertexArray(0);
			ServiceRegistry.GetCollision().OnLoad();
		}
	}

	public void SetVertices(Vector3[] verts)
	{
		vertices = verts;
		Capacity = verts.Length;
	}

	public static void RenderStatic(Vector3 id, Vector4 pos, float r)
	{
		PointRenderer obj = AppHost.GetInstance().Renderers.Points;
		obj.RenderVertices(Matrix4.CreateTranslation(id), pos, r);
	}

	public static void RenderStaticIndices(Vector3 id, uint rgb)
	{
		PointRenderer obj = AppHost.GetInstance().Renderers.Points;
		obj.RenderIndices(Matrix4.CreateTranslation(id), rgb);
	}
}
