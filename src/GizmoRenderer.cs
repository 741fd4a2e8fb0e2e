/*
 * Builds triangle meshes with one flat normal per face and draws them through the draw sink. It
 * also has static helpers that draw a line as a stretched copy of the shared Gizmos.LineMesh.
 * SetFromPrisms and BuildRing build triangle lists and pass them to SetFromTriangles, which works
 * out face normals and hands both to SetBuffers. SetBuffers stores the arrays and Capacity, and
 * Begin later uploads them into new buffers. DrawMesh and DrawMeshWithTransform draw Capacity
 * vertices, but only when UpdateIfNeeded returns true.
 */
using System;
using System.Collections.Generic;

internal sealed class GizmoRenderer : MeshBase
{
	/// <summary>
	/// Distance factor for pushing each triangle along its face normal in SetBuffers; zero or below
	/// leaves points unmoved.
	/// </summary>
	private float normalOffset;

	/// <summary>
	/// Set together with normals by SetBuffers; while either is null, Begin returns without
	/// creating anything.
	/// </summary>
	private Vector3[] vertices;

	private Vector3[] normals;

	public GizmoRenderer(float offset, string name)
		: base(name)
	{
		normalOffset = offset;
	}

	public override void Begin()
	{
		if (vertices == null || normals == null)
		{
			return;
		}
		// Each call creates a new vertex array and two buffers. Positions fill slot 0 and normals
		// slot 1, each three floats per vertex with a one-Vector3 stride; only the normals pass
		// true as the fourth argument.
		AppHost.GetDrawSink().QueryCount(1, out VertexArray);
		AppHost.GetDrawSink().BindVertexArray(VertexArray);
		VertexBuffer = AppHost.GetDrawSink().GetErrorCode();
		NormalBuffer = AppHost.GetDrawSink().GetErrorCode();
		AppHost.GetDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, VertexBuffer);
		AppHost.GetDrawSink().BufferData(BufferTarget.ArrayBuffer, new IntPtr(vertices.Length * Vector3.SizeInBytes), vertices, BufferUsage.StaticDraw);
		AppHost.GetDrawSink().SetUniformArray(0, 3, ArrayUniform.Float, false, Vector3.SizeInBytes, 0);
		AppHost.GetDrawSink().DrawElements(0);
		AppHost.GetDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, NormalBuffer);
		AppHost.GetDrawSink().BufferData(BufferTarget.ArrayBuffer, new IntPtr(normals.Length * Vector3.SizeInBytes), normals, BufferUsage.StaticDraw);
		AppHost.GetDrawSink().SetUniformArray(1, 3, ArrayUniform.Float, true, Vector3.SizeInBytes, 0);
		AppHost.GetDrawSink().DrawElements(1);
		AppHost.GetDrawSink().BindVertexArray(0);
		AppHost.GetDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, 0);
	}

	protected override void Refresh()
	{
	}

	public void DrawMesh()
	{
		if (!UpdateIfNeeded())
		{
			return;
		}
		AppHost.GetDrawSink().BindVertexArray(VertexArray);
		// Capacity is the vertex count, so a ring of 4 segments draws 24 vertices, which is 8
		// triangles.
		AppHost.GetDrawSink().DrawArrays(DrawCall.Triangles, 0, Capacity);
		AppHost.GetDrawSink().BindVertexArray(0);
	}

	public void DrawMeshWithTransform(Matrix4 transform, Color4 color)
	{
		if (!UpdateIfNeeded())
		{
			return;
		}
		// The transform and colour hold only for this draw and are reset afterwards.
		Graphics2.GetCanvasCommands().Configure(transform, color, false);
		AppHost.GetDrawSink().BindVertexArray(VertexArray);
		AppHost.GetDrawSink().DrawArrays(DrawCall.Triangles, 0, Capacity);
		AppHost.GetDrawSink().BindVertexArray(0);
		Graphics2.GetCanvasCommands().ResetState();
	}

	public void SetFromTriangles(Vector3[] points)
	{
		// One normal per consecutive triple, not normalised: its length is twice the triangle's
		// area. For (0,0,0),(1,0,0),(0,1,0) it is (1,0,0)×(0,1,0) = (0,0,1); leftover points past
		// a multiple of three get none.
		Vector3[] array = new Vector3[points.Length / 3];
		for (int i = 0; i < array.Length; i++)
		{
			Vector3 first = points[i * 3];
			Vector3 second = points[i * 3 + 1];
			Vector3 third = points[i * 3 + 2];
			array[i] = Vector3.Cross(second - first, third - first);
		}
		SetBuffers(points, array);
	}

	public void SetFromPrisms(List<Placement> placements, float z)
	{
		// Each placement becomes a flat rectangle at height z, made of two triangles split along
		// the Min–Max diagonal. For Min (0,0) and Max (2,1), the first normal is (2,0,0)×(2,1,0) =
		// (0,0,2), pointing to +Z.
		Vector3[] array = new Vector3[placements.Count * 6];
		int num = 0;
		foreach (Placement item in placements)
		{
			array[num * 6] = new Vector3(item.Min.X, item.Min.Y, z);
			array[num * 6 + 1] = new Vector3(item.Max.X, item.Min.Y, z);
			array[num * 6 + 2] = new Vector3(item.Max.X, item.Max.Y, z);
			array[num * 6 + 3] = new Vector3(item.Max.X, item.Max.Y, z);
			array[num * 6 + 4] = new Vector3(item.Min.X, item.Max.Y, z);
			array[num * 6 + 5] = new Vector3(item.Min.X, item.Min.Y, z);
			num++;
		}
		SetFromTriangles(array);
	}

	public void SetBuffers(Vector3[] points, Vector3[] pointNormals)
	{
		// Moves the three points of triangle i by its unnormalised normal times normalOffset,
		// changing the caller's array in place. A normal of (0,0,2) with an offset of 0.1 raises
		// each point by 0.2 in z.
		if (normalOffset > 0f)
		{
			for (int i = 0; i < pointNormals.Length; i++)
			{
				for (int j = 0; j < 3; j++)
				{
					points[i * 3 + j] += pointNormals[i] * normalOffset;
				}
			}
		}
		// Per-face normals are repeated three times each, so both arrays have one entry per vertex
		// for upload.
		if (pointNormals.Length != points.Length)
		{
			Vector3[] array = new Vector3[points.Length];
			for (int k = 0; k < pointNormals.Length; k++)
			{
				array[3 * k] = pointNormals[k];
				array[3 * k + 1] = pointNormals[k];
				array[3 * k + 2] = pointNormals[k];
			}
			pointNormals = array;
		}
		normals = pointNormals;
		vertices = points;
		// Only stores the data; nothing is uploaded until Begin runs.
		Capacity = points.Length;
	}

	public void BuildRing(int segments)
	{
		// Builds a cone. Its rim points start at UnitX and step around Z, each offset by center,
		// and each segment is joined to the apex at UnitZ and to center. Every step rotates the
		// previous point again, so rounding accumulates over many segments.
		Matrix4 rotation = Matrix4.CreateRotation(Vector3.UnitZ, (float)(6.2831853071795862 / (double)segments));
		Vector3 current = Vector3.UnitX;
		Vector3 next = Vector3.Rotate(current, rotation);
		Vector3 center = Vector3.Zero2;
		Vector3 apex = Vector3.UnitZ;
		Vector3[] array = new Vector3[segments * 6];
		for (int i = 0; i < segments; i++)
		{
			// Segment i spans rim steps i and i+1; the first keeps the initial pair.
			if (i > 0)
			{
				current = next;
				next = Vector3.Rotate(current, rotation);
			}
			array[i * 6] = new Vector3(current.X + center.X, current.Y + center.Y, current.Z + center.Z);
			array[i * 6 + 1] = new Vector3(next.X + center.X, next.Y + center.Y, next.Z + center.Z);
			array[i * 6 + 2] = new Vector3(apex);
			// The base triangle lists the rim points in the opposite order to the side triangle
			// above.
			array[i * 6 + 3] = new Vector3(current.X + center.X, current.Y + center.Y, current.Z + center.Z);
			array[i * 6 + 4] = new Vector3(center);
			array[i * 6 + 5] = new Vector3(next.X + center.X, next.Y + center.Y, next.Z + center.Z);
		}
		SetFromTriangles(array);
	}

	public static void DrawThickLine(Vector3 start, Vector3 end, Color4 color, float thickness)
	{
		Vector3 direction = end - start;
		// Thickness is a fraction of the line's length. From (0,0,0) to (0,0,4) with thickness
		// 0.1, the radius is 0.2 and the z scale is 4. The matrix is composed as scale, then a
		// rotation of unit Z onto the direction, then a translation to start.
		float radius = direction.Length() * thickness * 0.5f;
		Matrix4 transform = Matrix4.CreateScale(radius, radius, direction.Length());
		transform *= MatrixFactory.AlignVectorsRotation(Vector3.UnitZ, direction.Normalized(), Vector3.Zero2);
		transform *= Matrix4.CreateTranslation(start);
		Graphics2.GetCanvasCommands().Configure(transform, color, false);
		AppHost.GetInstance().Gizmos.LineMesh.DrawMesh();
		Graphics2.GetCanvasCommands().ResetState();
	}

	public static void DrawThickLineBuffered(Vector3 start, Vector3 end, uint buffer, float thickness)
	{
		Vector3 direction = end - start;
		float radius = direction.Length() * thickness * 0.5f;
		Matrix4 transform = Matrix4.CreateScale(radius, radius, direction.Length());
		transform *= MatrixFactory.AlignVectorsRotation(Vector3.UnitZ, direction.Normalized(), Vector3.Zero2);
		transform *= Matrix4.CreateTranslation(start);
		// Uses the same transform as DrawThickLine, so the shape in the given buffer matches the
		// coloured one.
		ServiceRegistry.GetCollision().ApplyState(transform, RenderLayer.Highlight, buffer, false);
		AppHost.GetInstance().Gizmos.LineMesh.DrawMesh();
		ServiceRegistry.GetCollision().ResetState();
	}

	// The names GumballTool uses: the arrow shaft in the pick pass (DrawShaftPick) and in colour (DrawShaft).
	public static void DrawShaftPick(Vector3 start, Vector3 end, uint buffer, float thickness) => DrawThickLineBuffered(start, end, buffer, thickness);

	public static void DrawShaft(Vector3 start, Vector3 end, Color4 color, float thickness) => DrawThickLine(start, end, color, thickness);
}
