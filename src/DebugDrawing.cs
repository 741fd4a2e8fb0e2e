/*
 * Gathers debug geometry and labels into shared static batches, draws them as an overlay, and
 * keeps an in-memory log. AddLine, AddPolygon, DrawPoint, DrawTriangle and DrawEntity push into
 * three static buffers. DrawDebugOverlay renders those buffers unless the app is loading, then
 * draws each cached bitmap turned about Z towards the eye. The Flush and Release methods clear
 * state only while a debugger is attached, whereas DisposeAll suspends the buffers
 * unconditionally. LogMessage appends timestamped lines to LogLines.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SkiaSharp;
using System.Diagnostics;
using System.Threading;
using System.IO;

/// <summary>
/// Plain property bag: every property reads and writes its backing field directly, with no
/// validation, so nulls and any values pass through unchanged.
/// </summary>
internal sealed class ParameterEntry
{
	private string _type;

	private bool _currentValue;

	private bool _defaultValue;

	private string _tooltip;

	private string _showName;

	private bool _visible;

	private bool _enable;

	public string Type
	{
		get
		{
			return _type;
		}
		set
		{
			_type = value;
		}
	}

	public bool currentvalue
	{
		get
		{
			return _currentValue;
		}
		set
		{
			_currentValue = value;
		}
	}

	public bool defaultvalue
	{
		get
		{
			return _defaultValue;
		}
		set
		{
			_defaultValue = value;
		}
	}

	public string tooltip
	{
		get
		{
			return _tooltip;
		}
		set
		{
			_tooltip = value;
		}
	}

	public string showname
	{
		get
		{
			return _showName;
		}
		set
		{
			_showName = value;
		}
	}

	public bool visible
	{
		get
		{
			return _visible;
		}
		set
		{
			_visible = value;
		}
	}

	public bool enable
	{
		get
		{
			return _enable;
		}
		set
		{
			_enable = value;
		}
	}
}
internal static class DebugDrawing
{
	/// <summary>
	/// The three batches are static and shared by all callers; shapes and points render red and
	/// triangles green in DrawDebugOverlay.
	/// </summary>
	public static ColoredLineBuffer ShapeBatch = new ColoredLineBuffer(10000, ResourceStrings.GetString(1582501986));

	public static MeshBuilder LineBatch = new MeshBuilder(10000, 0.01f, ResourceStrings.GetString(1582501900));

	public static ColorMesh PointBatch = new ColorMesh(1000000, ResourceStrings.GetString(1582501946));

	/// <summary>
	/// Keyed by world position; Dictionary.Add throws on a duplicate key, so CacheBitmap at an
	/// already used position fails until ReleaseCachedBitmaps clears the map.
	/// </summary>
	private static Dictionary<Vector3, GlTexture> cachedBitmaps = new Dictionary<Vector3, GlTexture>();

	public static List<string> LogLines = new List<string>();

	private static Dictionary<string, Stopwatch> timers = new Dictionary<string, Stopwatch>();

	public static void CheckThreadName(string tag)
	{
		_ = Thread.CurrentThread.Name;
	}

	public static void CheckDebuggerAttached()
	{
		_ = Debugger.IsAttached;
	}

	public static void AddLine(ArrowLine line)
	{
		ShapeBatch.AddLine(line);
	}

	public static void AddLine(Vector3 currentv0, Vector3 currentv1)
	{
		ShapeBatch.AddLine(currentv0, currentv1);
	}

	public static void AddLines(List<ArrowLine> lines)
	{
		foreach (ArrowLine line in lines)
		{
			AddLine(line);
		}
	}

	/// <summary>
	/// Open polygons join consecutive points; closed ones add the wrap edge. For four points,
	/// closed gives edges 0-1, 1-2, 2-3, 3-0 and open stops at 2-3. An empty list runs no
	/// iterations, and a single closed point yields one zero-length edge to itself.
	/// </summary>
	public static void AddPolygon(List<Vector3> polyv0, SKColor color, bool closed)
	{
		int num = polyv0.Count - 1;
		if (closed)
		{
			num = polyv0.Count;
		}
		for (int i = 0; i < num; i++)
		{
			int num2 = i + 1;
			if (i == polyv0.Count - 1)
			{
				num2 = 0;
			}
			AddLine(new ArrowLine(new Vector3((float)polyv0[i].X, (float)polyv0[i].Y, (float)polyv0[i].Z), new Vector3((float)polyv0[num2].X, (float)polyv0[num2].Y, (float)polyv0[num2].Z), color, null, 1f, false, false));
		}
	}

	/// <summary>
	/// Same edge rule as the Vector3 overload, with every point lifted to Z = v.
	/// </summary>
	public static void AddPolygon(List<Point2D> polyv0, float v, SKColor color, bool closed)
	{
		int num = polyv0.Count - 1;
		if (closed)
		{
			num = polyv0.Count;
		}
		for (int i = 0; i < num; i++)
		{
			int num2 = i + 1;
			if (i == polyv0.Count - 1)
			{
				num2 = 0;
			}
			AddLine(new ArrowLine(new Vector3((float)polyv0[i].X, (float)polyv0[i].Y, v), new Vector3((float)polyv0[num2].X, (float)polyv0[num2].Y, v), color, null, 1f, false, false));
		}
	}

	/// <summary>
	/// Always closed. X is shifted by xoffset, the second coordinate by zoffset, and the parameter
	/// y becomes the third coordinate.
	/// </summary>
	public static void AddOffsetPolygon(List<Vector2> polyv0, float y, SKColor color, float xoffset, float zoffset)
	{
		for (int i = 0; i < polyv0.Count; i++)
		{
			int num = i + 1;
			if (i == polyv0.Count - 1)
			{
				num = 0;
			}
			AddLine(new ArrowLine(new Vector3((float)polyv0[i].X + xoffset, (float)polyv0[i].Y + zoffset, y), new Vector3((float)polyv0[num].X + xoffset, (float)polyv0[num].Y + zoffset, y), color, null, 1f, false, false));
		}
	}

	/// <summary>
	/// Only center and the colour reach the batch; a null colour becomes black.
	/// </summary>
	public static void DrawPoint(Vector3 center, bool ispoint, SKColor? center_color, float scale, string text)
	{
		if (!center_color.HasValue)
		{
			center_color = SKColors.Black;
		}
		PointBatch.AddPoint(center, center_color.Value);
	}

	public static void DrawTriangle(Vector3 v0, Vector3 v1, Vector3 v2)
	{
		LineBatch.AddTriangle(v0, v1, v2);
	}

	public static void DrawEntity(Mesh model, int toolnum, Guid toolguid)
	{
		Triangle vtransform = model.CreateFaceTriangle(toolnum, toolguid);
		LineBatch.AddTriangle(vtransform);
	}

	public static void CacheBitmap(string image_url, string text, Vector3 vextrude, SKColor color)
	{
		SKFont font = ThemeConfig.ResolveFont(image_url);
		// The using block disposes the bitmap once the GlTexture has been constructed from it.
		using (SKBitmap bitmap = BitmapHelpers.CreateTextBitmap(image_url, font, 10f, SKColors.Transparent, color, 0f, false))
		{
			cachedBitmaps.Add(vextrude, new GlTexture(bitmap, text));
		}
	}

	public static void FlushShapes()
	{
		// Clearing happens only with a debugger attached, so without one, lines keep accumulating
		// in ShapeBatch.
		if (Debugger.IsAttached)
		{
			ShapeBatch.ClearLines();
		}
	}

	public static void FlushPoints()
	{
		if (Debugger.IsAttached)
		{
			PointBatch.ClearPoints();
		}
	}

	public static void FlushLines()
	{
		if (Debugger.IsAttached)
		{
			LineBatch.Reset();
		}
	}

	public static void ReleaseCachedBitmaps()
	{
		if (!Debugger.IsAttached)
		{
			return;
		}
		foreach (KeyValuePair<Vector3, GlTexture> item in cachedBitmaps)
		{
			item.Value.Suspend();
		}
		cachedBitmaps.Clear();
	}

	public static void FlushAll()
	{
		if (Debugger.IsAttached)
		{
			FlushLines();
			FlushPoints();
			FlushShapes();
		}
	}

	public static void DisposeAll()
	{
		ShapeBatch.Suspend();
		PointBatch.Suspend();
		LineBatch.Suspend();
	}

	public static void DrawDebugOverlay()
	{
		if (AppSettings.GetIsLoading())
		{
			return;
		}
		// Buffers draw in order shapes, points, triangles, then cached bitmaps on top.
		ShapeBatch.DrawLines(Matrix4.None2, BitmapHelpers.ToNormalizedColor(SKColors.Red), 3f);
		PointBatch.DrawPoints(Matrix4.None2, BitmapHelpers.ToNormalizedColor(SKColors.Red), 13f);
		LineBatch.Draw(Matrix4.None2, BitmapHelpers.ToNormalizedColor(SKColors.Green));
		foreach (KeyValuePair<Vector3, GlTexture> item in cachedBitmaps)
		{
			Vector3 key = item.Key;
			GlTexture value = item.Value;
			DrawCachedBitmap(key, value);
		}
	}

	private static void DrawCachedBitmap(Vector3 centre, GlTexture image)
	{
		// Label height: in Perspective it is the length of Zero2 minus the eye position, divided
		// by 70; in PerspectiveFar the divisor is 130; otherwise it is 25 screen units. For a
		// length of 140 this gives 2 and about 1.08.
		float num;
		if (AppSettings.CurrentViewMode == ShadingMode.Perspective)
		{
			Vector3 vector = Vector3.Zero2 - AppSettings.EyePosition;
			num = vector.Length() / 70f;
		}
		else if (AppSettings.CurrentViewMode == ShadingMode.PerspectiveFar)
		{
			Vector3 vector = Vector3.Zero2 - AppSettings.EyePosition;
			num = vector.Length() / 130f;
		}
		else
		{
			num = AppSettings.UnitsPerPixel * 25f;
		}
		// Keeps the aspect ratio: a 200×50 image at height 2 gets width 8.
		float sx = num * image.GetWidth() / image.GetHeight();
		float z = 0f;
		float angle = MathUtil.AngleBetweenRadians(-Vector2.UnitY, AppSettings.EyePosition.Xy());
		// The angle is negated when the eye has negative X, so the label's Z rotation follows
		// which side of the Y axis the eye is on.
		if (AppSettings.EyePosition.X < 0f)
		{
			angle *= -1f;
		}
		// Scale first, then the rotations, then translation to centre; the second X rotation uses
		// z = 0 and has no effect.
		Matrix4 trans = Matrix4.CreateScale(sx, num, 1f) * Matrix4.CreateRotationX(90f * MathUtil.Deg2Rad) * Matrix4.CreateRotationX(z * MathUtil.Deg2Rad) * Matrix4.CreateRotationZ(angle) * Matrix4.CreateTranslation(centre.X, centre.Y, centre.Z);
		// The texture must be applied before the draw call and unbound after it.
		image.Apply(true);
		AppHost.ajpy().pdd.aabx.acyu(trans);
		image.Unbind();
	}

	public static void LogMessage(string s)
	{
		LogMessage(s, ResourceStrings.GetString(1582501927));
	}

	public static void LogMessage(string s, string stack)
	{
		// Empty messages and those containing any of three resource substrings are dropped.
		if (string.IsNullOrEmpty(s) || s.Contains(ResourceStrings.GetString(1582502096)) || s.Contains(ResourceStrings.GetString(1582502072)) || s.Contains(ResourceStrings.GetString(1582502196)))
		{
			return;
		}
		// Once more than 2000 lines exist, the whole list is emptied rather than trimmed, so entry
		// 2002 starts a fresh log.
		if (LogLines.Count > 2000)
		{
			LogLines.Clear();
		}
		// Prefix, local long time, separator, stack tag, separator, then the message.
		string item = string.Concat(new string[6]
		{
			ResourceStrings.GetString(1582502364),
			DateTime.Now.ToLongTimeString(),
			ResourceStrings.GetString(1582499431),
			stack,
			ResourceStrings.GetString(1582502356),
			s
		});
		LogLines.Add(item);
	}

	public static void LogCurrentState(string s)
	{
		GlError error = AppHost.GetGlDrawSink().GetGlError();
		// Logs only a real GL error, using the error name as the message and s as its stack tag.
		if (error != GlError.NoError)
		{
			LogMessage(error.ToString(), s);
		}
	}

	public static void LogObjectType(object o)
	{
		// A null object throws NullReferenceException here.
		Type type = o.GetType();
		LogDebugMessage(ResourceStrings.GetString(1582502351) + type.Name);
	}

	public static void LogObjectTypeAlt(object o)
	{
		Type type = o.GetType();
		LogDebugMessage(ResourceStrings.GetString(1582502395) + type.Name);
	}

	public static void LogDebugMessage(string message)
	{
		_ = Debugger.IsAttached;
	}

	public static void LogDebugTiming(string message, Stopwatch stopwatch)
	{
		_ = Debugger.IsAttached;
	}

	public static void LogThreadInfo(string tag)
	{
		if (Debugger.IsAttached)
		{
			_ = Thread.CurrentThread.Name;
			Thread.CurrentThread.ManagedThreadId.ToString();
		}
	}

	public static void WriteExceptionFile(Exception e)
	{
		// File name combines a resource prefix, the current tick count and a resource suffix. The
		// tick count keeps names distinct between calls.
		string path = AppHost.GetDataDirectory() + FileUtils.GetDirectorySeparator() + ResourceStrings.GetString(1582502374) + DateTime.Now.Ticks + ResourceStrings.GetString(1582502289);
		try
		{
			// Any write failure is swallowed, so a failed crash dump leaves no trace.
			File.WriteAllText(path, e.ToString());
		}
		catch (Exception)
		{
		}
	}

	public static void IgnoreMessage(string tag, bool isset)
	{
	}

	public static void IgnoreText(string mem)
	{
	}
}
