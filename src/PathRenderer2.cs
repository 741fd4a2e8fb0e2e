/*
 * Holds line-segment vertices, uploads them to a GPU vertex buffer through the theme manager and
 * draws them as line primitives. The SetVertices, SetContours and SetPolygons builders flatten
 * their input into consecutive start/end pairs and store the vertex count in StepCount. Begin
 * creates the vertex array and buffer, ConfirmChange uploads the data again, and Draw and
 * DrawTransformed render only when TryRefresh returns true. Begin and ConfirmChange do nothing
 * until vertices have been set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class PathRenderer2 : ProcessTaskBase
{
	// One pick id per line: 2 vertices each.
	public PathRenderer2(string name) : base(name, 2)
	{
	}

	private Vector33[] vertices;

	public int GetLineCount()
	{
		// StepCount counts vertices, two per line, so 6 vertices give 3 lines.
		return StepCount / 2;
	}

	public override void Begin()
	{
		if (vertices != null)
		{
			// The vertex array stays bound while the buffer and attribute 0 (three floats, stride
			// Vector33.SizeInBytes, offset 0) are set, so that layout is recorded in it. Both are
			// unbound afterwards.
			AppStartup.GetThemeManager().GenVertexArrayObjects(1, out MainHandle);
			AppStartup.GetThemeManager().BindVertexArrayObject(MainHandle);
			FirstHandle = AppStartup.GetThemeManager().GenBuffers();
			SecondHandle = AppStartup.GetThemeManager().GenBuffers();
			AppStartup.GetThemeManager().BindBufferObject(BufferTarget.ArrayBuffer, FirstHandle);
			AppStartup.GetThemeManager().SetBufferData<Vector33>(BufferTarget.ArrayBuffer, new IntPtr(vertices.Length * Vector33.SizeInBytes), vertices, BufferUsage.StaticDraw);
			AppStartup.GetThemeManager().SetAttributePointer(0, 3, VertexAttribType.Float, false, Vector33.SizeInBytes, 0);
			AppStartup.GetThemeManager().EnableVertexAttribute(0);
			AppStartup.GetThemeManager().BindVertexArrayObject(0);
			AppStartup.GetThemeManager().BindBufferObject(BufferTarget.ArrayBuffer, 0);
		}
	}

	protected override void ConfirmChange()
	{
		if (vertices != null)
		{
			// The whole array is uploaded again into the existing buffer. The vertex array needs
			// no rebinding because it already refers to this buffer handle.
			AppStartup.GetThemeManager().BindBufferObject(BufferTarget.ArrayBuffer, FirstHandle);
			AppStartup.GetThemeManager().SetBufferData<Vector33>(BufferTarget.ArrayBuffer, new IntPtr(vertices.Length * Vector33.SizeInBytes), vertices, BufferUsage.StaticDraw);
			AppStartup.GetThemeManager().BindBufferObject(BufferTarget.ArrayBuffer, 0);
		}
	}

	public void Draw()
	{
		if (TryRefresh())
		{
			AppStartup.GetThemeManager().BindVertexArrayObject(MainHandle);
			AppStartup.GetThemeManager().DrawPrimitives(DrawMode.Lines, 0, StepCount);
			AppStartup.GetThemeManager().BindVertexArrayObject(0);
		}
	}

	public void DrawTransformed(Matrix42 transform, Vector4 color)
	{
		if (TryRefresh())
		{
			// ApplyMove and Reset bracket only this draw, so the transform and color do not reach
			// later draws.
			ServiceRegistry.GetCamera().ApplyMove(transform, color, false);
			AppStartup.GetThemeManager().BindVertexArrayObject(MainHandle);
			AppStartup.GetThemeManager().DrawPrimitives(DrawMode.Lines, 0, StepCount);
			AppStartup.GetThemeManager().BindVertexArrayObject(0);
			ServiceRegistry.GetCamera().Reset();
		}
	}

	public void SetVertices(Vector33[] points)
	{
		vertices = points;
		// A null array throws here on Length.
		StepCount = points.Length;
	}

	public void SetContours(List<List<Vector33>> contours)
	{
		// Null or empty input returns early and keeps the previous vertices.
		if (contours != null && contours.Count != 0)
		{
			// Each contour is closed, so n points give n segments and 2n vertices. A triangle ABC
			// gives AB, BC, CA, which is 6 vertices, and a one-point contour gives the degenerate
			// pair AA.
			int total = 2 * contours.Sum((List<Vector33> l) => l.Count);
			Vector33[] points = new Vector33[total];
			int index = 0;
			foreach (List<Vector33> contour in contours)
			{
				for (int i = 0; i < contour.Count; i++)
				{
					int next = ((i != contour.Count - 1) ? (i + 1) : 0);
					points[index] = contour[i];
					points[index + 1] = contour[next];
					index += 2;
				}
			}
			SetVertices(points);
		}
	}

	public void SetContours(List<ArrowSegment> segments)
	{
		if (segments != null && segments.Count != 0)
		{
			// Each segment contributes its Start and End, so 2 vertices per segment.
			Vector33[] points = new Vector33[2 * segments.Count];
			int index = 0;
			foreach (ArrowSegment segment in segments)
			{
				points[index] = segment.Start;
				points[index + 1] = segment.End;
				index += 2;
			}
			SetVertices(points);
		}
	}

	public void SetPolygons(SortedDictionary<float, List<Vector2[]>> layers, int capacity)
	{
		// Layers come in ascending key order, and each key is passed to Vector33 as the extra
		// component of every point. Unlike SetContours, empty input still calls SetVertices, with
		// an empty array.
		List<Vector33> points = new List<Vector33>(capacity * 2);
		foreach (KeyValuePair<float, List<Vector2[]>> layer in layers)
		{
			foreach (Vector2[] polygon in layer.Value)
			{
				for (int i = 0; i < polygon.Length; i++)
				{
					int next = (i + 1) % polygon.Length;
					points.Add(new Vector33(polygon[i], layer.Key));
					points.Add(new Vector33(polygon[next], layer.Key));
				}
			}
		}
		SetVertices(points.ToArray());
	}

	public void SetContours(List<Span2> spans)
	{
		// There is no null check here, and an empty list clears the vertices.
		List<Vector33> points = new List<Vector33>();
		foreach (Span2 span in spans)
		{
			points.Add(span.Start);
			points.Add(span.End);
		}
		SetVertices(points.ToArray());
	}

	/// <summary>
	/// Static: this draws through AppStartup.GetMainWindow().SceneView.ghp rather than this instance's
	/// buffer. The ApplyMove/Reset pair brackets only that call.
	/// </summary>
	public static void DrawLine(Vector33 from, Vector33 to, Vector4 color)
	{
		// The transform stretches a unit X segment to the length of delta, turns UnitX onto the
		// direction of delta and moves it to from. For example, from (1,0,0) to (1,3,0) gives
		// length 3, with UnitX turned to UnitY and the segment shifted by (1,0,0).
		Vector33 delta = to - from;
		Matrix42 transform = Matrix42.CreateScale(delta.Length(), 1f, 1f) * Matrix42.CreateRotation(Vector33.UnitX, delta.Normalized(), Vector33.Zero) * Matrix42.CreateTranslation(from);
		ServiceRegistry.GetCamera().ApplyMove(transform, color, false);
		AppStartup.GetMainWindow().SceneView.supportLine.Draw();
		ServiceRegistry.GetCamera().Reset();
	}
}
