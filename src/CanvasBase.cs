/*
 * Renders theme-aware square icon bitmaps with SkiaSharp. A canvas is made through the public
 * constructor or Create, and both reach DrawBitmap. DrawBitmap sets the pixel size and stroke
 * unit, allocates the bitmap and an SKCanvas, clears it to transparent, and runs OnDraw. OnDraw
 * calls every virtual hook in a fixed order. Subclasses override hooks and call the protected
 * helpers, which take positions and sizes as fractions of the canvas side and multiply them by
 * canvasSize. Colours are chosen by the current theme at draw time, and LogEncodedImage can append
 * the finished bitmap as base64 PNG text to a file.
 */
using SkiaSharp;
using System;
using System.IO;

internal partial class CanvasBase
{
	/// <summary>
	/// For canvases without a constructor of their own: Create makes them and then draws them.
	/// </summary>
	protected CanvasBase()
	{
	}
	/// <summary>
	/// Drawing runs inside this constructor, so when a subclass's hooks run, its field initialisers
	/// have already run but its own constructor body has not.
	/// </summary>
	public CanvasBase(int size, string name)
	{
		DrawBitmap(size, name);
	}
	/// <summary>
	/// Makes the canvas of the given type at the given size: through its (int size) constructor when
	/// it has one, otherwise through its parameterless constructor and then drawing it, unnamed.
	/// Gives null for a type that is not a CanvasBase.
	/// </summary>
	public static CanvasBase Create(Type type, int size)
	{
		// Null, abstract and unrelated types give null instead of throwing.
		if (type == null || !typeof(CanvasBase).IsAssignableFrom(type) || type.IsAbstract)
		{
			return null;
		}
		// GetConstructor with a type array searches public instance constructors only, so a
		// non-public (int) constructor falls through to the parameterless path below.
		if (type.GetConstructor(new[] { typeof(int) }) != null)
		{
			return (CanvasBase)Activator.CreateInstance(type, size);
		}
		// Passing true lets Activator use a non-public parameterless constructor, such as the
		// protected one above; a type with neither constructor makes Activator throw.
		CanvasBase canvas = (CanvasBase)Activator.CreateInstance(type, true);
		// Canvases made this way get the empty string as Name.
		canvas.DrawBitmap(size, string.Empty);
		return canvas;
	}
	/// <summary>
	/// The fields must be set before OnDraw, because every helper scales by canvasSize and
	/// strokeUnit and draws on Canvas.
	/// </summary>
	private void DrawBitmap(int size, string name)
	{
		Name = name;
		canvasSize = size;
		// One stroke unit is 5% of the side. For example, size 32 gives 1.6 px, so a helper given
		// width 2 strokes 3.2 px.
		strokeUnit = 0.05f * size;
		Bitmap = new SKBitmap(size, size, false);
		// The local keeps a reference to the same canvas so that the finally block disposes it
		// even if a hook reassigns the field.
		SKCanvas canvas = (Canvas = new SKCanvas(Bitmap));
		try
		{
			Canvas.Clear(SKColors.Transparent);
			OnDraw();
		}
		finally
		{
			// Afterwards the Canvas field still refers to the disposed canvas, so the drawing
			// helpers may only be called from inside the OnDraw hooks.
			canvas.Dispose();
		}
	}
	private SKColor OutlineColor()
	{
		return ForegroundColor();
	}
	private bool IsDarkTheme()
	{
		// The theme is read on every call, so colours follow the theme in force when drawing
		// happens, not when the type was loaded.
		return ThemeConfig.IsDarkTheme;
	}
	/// <summary>
	/// ForegroundColor and InverseColor always return opposite members of the white/black pair for
	/// the same theme.
	/// </summary>
	protected SKColor ForegroundColor()
	{
		SKColor result;
		if (IsDarkTheme())
		{
			result = SKColors.White;
		}
		else
		{
			result = SKColors.Black;
		}
		return result;
	}
	protected SKColor InverseColor()
	{
		SKColor result;
		if (IsDarkTheme())
		{
			result = SKColors.Black;
		}
		else
		{
			result = SKColors.White;
		}
		return result;
	}
	protected SKColor BaseColor()
	{
		// The accent is converted first, but the dark theme replaces it with gray, so the
		// conversion only shows on the light theme.
		SKColor result = BitmapHelpers.ToHsvColor(ThemeConfig.GetAccentFillColor());
		if (IsDarkTheme())
		{
			result = SKColors.Gray;
		}
		return result;
	}
	protected SKColor HighlightColor()
	{
		SKColor result;
		if (IsDarkTheme())
		{
			result = ThemeConfig.GetAccentFillColor();
		}
		else
		{
			result = SKColors.Gold;
		}
		return result;
	}
	protected SKColor ShadowColor()
	{
		SKColor result;
		if (IsDarkTheme())
		{
			// In the dark theme the shadow is the accent colour passed through OffsetColor with
			// -30, a shade related to the highlight colour.
			result = BitmapHelpers.OffsetColor(ThemeConfig.GetAccentFillColor(), -30);
		}
		else
		{
			result = SKColors.Goldenrod;
		}
		return result;
	}
	protected SKColor SecondaryColor()
	{
		SKColor result;
		if (IsDarkTheme())
		{
			result = ThemeConfig.GetAccentFillColor();
		}
		else
		{
			result = SKColors.DarkBlue;
		}
		return result;
	}
	/// <summary>
	/// The base hooks are empty. A subclass that overrides several of them gets them in this
	/// sequence on one canvas, so later hooks paint over earlier ones.
	/// </summary>
	protected virtual void OnDraw()
	{
		DrawCanvas();
		Draw();
		Render();
		DrawContent();
		DrawIcon();
		ApplyTheme();
		Configure();
		CreateGraphicContent();
		CreateTexture();
		DrawImages();
		DrawNoiseStuff();
		DrawPlaceholder();
		DrawScene();
		DrawShape();
		Execute();
		FillNodeData();
		FillThreads();
		InitData();
		InitializeInternal();
		InitializeNodeData();
		Paint();
		Store();
		createView();
	}
	// The drawing step under the other names the subclasses override; each subclass overrides one.
	protected virtual void DrawCanvas()
	{
	}
	protected virtual void Draw()
	{
	}
	protected virtual void Render()
	{
	}
	protected virtual void DrawContent()
	{
	}
	protected virtual void DrawIcon()
	{
	}
	protected virtual void ApplyTheme()
	{
	}
	protected virtual void Configure()
	{
	}
	protected virtual void CreateGraphicContent()
	{
	}
	protected virtual void CreateTexture()
	{
	}
	protected virtual void DrawImages()
	{
	}
	protected virtual void DrawNoiseStuff()
	{
	}
	protected virtual void DrawPlaceholder()
	{
	}
	protected virtual void DrawScene()
	{
	}
	protected virtual void DrawShape()
	{
	}
	protected virtual void Execute()
	{
	}
	protected virtual void FillNodeData()
	{
	}
	protected virtual void FillThreads()
	{
	}
	protected virtual void InitData()
	{
	}
	protected virtual void InitializeInternal()
	{
	}
	protected virtual void InitializeNodeData()
	{
	}
	protected virtual void Paint()
	{
	}
	protected virtual void Store()
	{
	}
	protected virtual void createView()
	{
	}
	/// <summary>
	/// Each call appends one record to a file in the application base directory: a blank line, the
	/// runtime type name, then the PNG bytes as base64 between two resource strings.
	/// FileMode.Append creates the file if it is absent. Bitmap must already be drawn.
	/// </summary>
	public void LogEncodedImage()
	{
		FileStream fileStream = new FileStream(AppDomain.CurrentDomain.BaseDirectory + ResourceStrings.GetString(1582528691), FileMode.Append);
		try
		{
			MemoryStream memoryStream = new MemoryStream();
			try
			{
				Bitmap.Encode(SKEncodedImageFormat.Png, 100).SaveTo(memoryStream);
				string encoded = Convert.ToBase64String(memoryStream.ToArray());
				// The finally blocks dispose the writer first, which flushes it while the file
				// stream is still open; then the memory stream and the file stream are disposed.
				StreamWriter streamWriter = new StreamWriter(fileStream);
				try
				{
					streamWriter.WriteLine(string.Empty);
					streamWriter.WriteLine(GetType().Name);
					streamWriter.WriteLine(ResourceStrings.GetString(1582528675) + encoded + ResourceStrings.GetString(1582528891));
				}
				finally
				{
					streamWriter.Dispose();
				}
			}
			finally
			{
				memoryStream.Dispose();
			}
		}
		finally
		{
			fileStream.Dispose();
		}
	}
	/// <summary>
	/// The gradient runs diagonally from the colour to OffsetColorBy(color, 50), in pixel space.
	/// For size 64 it runs from (-32,32) to (32,-32), so a pixel's position along it is (x - y +
	/// 64) / 128: 0 at the bottom-left corner, 0.5 on the main diagonal, and 1 at the top-right.
	/// </summary>
	private SKShader CreateGradient(SKColor color)
	{
		return SKShader.CreateLinearGradient(new SKPoint(-canvasSize / 2, canvasSize / 2), new SKPoint(canvasSize / 2, -canvasSize / 2), new SKColor[]
		{
			color,
			BitmapHelpers.OffsetColorBy(color, 50)
		}, new float[]
		{
			0f,
			1f
		}, SKShaderTileMode.Repeat);
	}
	/// <summary>
	/// Stretches the image over the whole bitmap in pixels. Antialiasing is always on here,
	/// whatever the Antialias field says.
	/// </summary>
	protected void DrawImage(SKBitmap image)
	{
		SKPaint paint = new SKPaint();
		try
		{
			paint.IsAntialias = true;
			Canvas.DrawBitmap(image, new SKRect(0f, 0f, Bitmap.Width, Bitmap.Height), paint);
		}
		finally
		{
			paint.Dispose();
		}
	}
	/// <summary>
	/// The offsets are canvas fractions. The black width-3 line is drawn first and the shorter
	/// white width-2 line on top of it, which leaves a black rim. The polygon sits between the two
	/// lines in drawing order.
	/// </summary>
	protected void DrawCheckMark(float offsetX, float offsetY)
	{
		SKPoint[] points = new SKPoint[]
		{
			new SKPoint(0.4f + offsetX, 0.4f + offsetY),
			new SKPoint(0.9f + offsetX, 0.6f + offsetY),
			new SKPoint(0.6f + offsetX, 0.9f + offsetY)
		};
		DrawLine(0.7f + offsetX, 0.7f + offsetY, 1f + offsetX, 1f + offsetY, SKColors.Black, 3f);
		DrawPolygon(points, SKColors.White, true, ResourceStrings.GetString(1582528879), 1f);
		DrawLine(0.7f + offsetX, 0.7f + offsetY, 0.95f + offsetX, 0.95f + offsetY, SKColors.White, 2f);
	}
	protected void DrawPlus(float x, float y, SKColor color, float width)
	{
		// half is 0.25, so each arm spans 0.5 of the canvas centred on (x, y); width is in stroke
		// units.
		float half = 0.5f / 2f;
		DrawLine(x, y - half, x, y + half, color, width);
		DrawLine(x - half, y, x + half, y, color, width);
	}
	/// <summary>
	/// Draws two gradient-filled polygons without outline: a triangular tip at the lower left and a
	/// slanted four-sided body.
	/// </summary>
	protected void DrawTickMarks()
	{
		SKPoint[] tip = new SKPoint[]
		{
			new SKPoint(0f, 1f),
			new SKPoint(0.05f, 0.75f),
			new SKPoint(0.25f, 0.95f)
		};
		DrawPolygon(tip, ForegroundColor(), false, ResourceStrings.GetString(1582508818), 1f);
		SKPoint[] body = new SKPoint[]
		{
			new SKPoint(0.15f, 0.65f),
			new SKPoint(0.35f, 0.85f),
			new SKPoint(0.95f, 0.25f),
			new SKPoint(0.75f, 0.05f)
		};
		DrawPolygon(body, ForegroundColor(), false, ResourceStrings.GetString(1582508818), 1f);
	}
	/// <summary>
	/// SKPoint is a struct, so scaling center here leaves the caller's value in fractions.
	/// </summary>
	protected void DrawDot(SKPoint center, float diameter, SKColor color, bool outline)
	{
		diameter *= canvasSize;
		center.X *= canvasSize;
		center.Y *= canvasSize;
		SKPaint paint = new SKPaint();
		try
		{
			paint.Style = SKPaintStyle.Fill;
			paint.Color = color;
			paint.IsAntialias = Antialias;
			// A transparent colour with Src blending writes transparent pixels over whatever is
			// below, which cuts a round hole instead of drawing nothing.
			if (color == SKColors.Transparent)
			{
				paint.BlendMode = SKBlendMode.Src;
			}
			else
			{
				paint.Shader = CreateGradient(color);
			}
			Canvas.DrawCircle(center, diameter / 2f, paint);
		}
		finally
		{
			paint.Dispose();
		}
		if (outline)
		{
			SKPaint outlinePaint = new SKPaint();
			try
			{
				outlinePaint.Style = SKPaintStyle.Stroke;
				outlinePaint.Color = OutlineColor();
				// OutlineWidth is applied in pixels, not in stroke units.
				outlinePaint.StrokeWidth = OutlineWidth;
				outlinePaint.IsAntialias = Antialias;
				Canvas.DrawCircle(center, diameter / 2f, outlinePaint);
			}
			finally
			{
				outlinePaint.Dispose();
			}
		}
	}
	/// <summary>
	/// Ring width is in stroke units. For example, width 1 on a 64 px canvas strokes 3.2 px around
	/// a circle whose diameter is given as a fraction.
	/// </summary>
	protected void DrawRing(SKPoint center, float diameter, SKColor color, float width)
	{
		diameter *= canvasSize;
		center.X *= canvasSize;
		center.Y *= canvasSize;
		SKPaint paint = new SKPaint();
		try
		{
			paint.Style = SKPaintStyle.Stroke;
			paint.Color = color;
			paint.StrokeWidth = strokeUnit * width;
			paint.IsAntialias = Antialias;
			Canvas.DrawCircle(center, diameter / 2f, paint);
		}
		finally
		{
			paint.Dispose();
		}
	}
	protected void DrawConnector(SKColor bodyColor, SKColor endColor, SKPoint start, SKPoint end, float startWidth, float endWidth)
	{
		SKPoint startPoint = new SKPoint(start.X * canvasSize, start.Y * canvasSize);
		SKPoint endPoint = new SKPoint(end.X * canvasSize, end.Y * canvasSize);
		startWidth *= canvasSize;
		endWidth *= canvasSize;
		// The angle is -atan2(dx, dy). For a segment pointing straight down, dx is 0 and the angle
		// is 0, so the ±width/2 offsets along x are already perpendicular; other directions rotate
		// those offsets by the same angle.
		float angle = -(float)Math.Atan2(endPoint.X - startPoint.X, endPoint.Y - startPoint.Y);
		RotationMatrix rotation = RotationMatrix.FromAxisAngle(Vector3.UnitZ, angle);
		Vector2 startLeft = Vector2.Transform(new Vector2(-startWidth / 2f, 0f), rotation);
		Vector2 startRight = Vector2.Transform(new Vector2(startWidth / 2f, 0f), rotation);
		Vector2 endRight = Vector2.Transform(new Vector2(endWidth / 2f, 0f), rotation);
		Vector2 endLeft = Vector2.Transform(new Vector2(-endWidth / 2f, 0f), rotation);
		// The corners run start-left, start-right, end-right, end-left, so the closed quad does
		// not cross itself.
		SKPoint corner1 = new SKPoint(startPoint.X + startLeft.X, startPoint.Y + startLeft.Y);
		SKPoint corner2 = new SKPoint(startPoint.X + startRight.X, startPoint.Y + startRight.Y);
		SKPoint corner3 = new SKPoint(endPoint.X + endRight.X, endPoint.Y + endRight.Y);
		SKPoint corner4 = new SKPoint(endPoint.X + endLeft.X, endPoint.Y + endLeft.Y);
		SKPoint[] corners = new SKPoint[]
		{
			corner1,
			corner2,
			corner3,
			corner4
		};
		float shift = 0.03f;
		// DrawDot expects fractions, so the 0.03 shift is applied to the unscaled points and the
		// widths are divided back by canvasSize.
		SKPoint startDot = new SKPoint(start.X - shift, start.Y - shift);
		SKPoint endDot = new SKPoint(end.X - shift, end.Y - shift);
		// Both dots use endColor and are drawn before the body, so the quad covers the parts of
		// them it overlaps.
		DrawDot(startDot, startWidth / canvasSize, endColor, false);
		DrawDot(endDot, endWidth / canvasSize, endColor, false);
		SKPaint paint = new SKPaint();
		try
		{
			paint.Style = SKPaintStyle.Fill;
			paint.Color = bodyColor;
			paint.IsAntialias = Antialias;
			SKPath path = new SKPath();
			try
			{
				path.AddPoly(corners, true);
				Canvas.DrawPath(path, paint);
			}
			finally
			{
				path.Dispose();
			}
		}
		finally
		{
			paint.Dispose();
		}
	}
	protected void DrawCrosshair(SKPoint center, float diameter, SKColor color)
	{
		diameter *= canvasSize;
		center.X *= canvasSize;
		center.Y *= canvasSize;
		SKPaint paint = new SKPaint();
		try
		{
			paint.Style = SKPaintStyle.Stroke;
			paint.Color = color;
			paint.StrokeWidth = OutlineWidth;
			paint.IsAntialias = Antialias;
			Canvas.DrawCircle(center, diameter / 2f, paint);
			// Lines sit at ±0.33 of the radius and reach ±0.89 of it. For example, diameter 0.5 on
			// 64 px gives radius 16, lines offset 5.28 px, ends at 14.24 px.
			float inner = 0.33f * diameter / 2f;
			float outer = 0.89f * diameter / 2f;
			Canvas.DrawLine(center.X + inner, center.Y - outer, center.X + inner, center.Y + outer, paint);
			Canvas.DrawLine(center.X - inner, center.Y - outer, center.X - inner, center.Y + outer, paint);
			Canvas.DrawLine(center.X + outer, center.Y + inner, center.X - outer, center.Y + inner, paint);
			Canvas.DrawLine(center.X + outer, center.Y - inner, center.X - outer, center.Y - inner, paint);
		}
		finally
		{
			paint.Dispose();
		}
	}
	protected void DrawDotGrid(SKColor color, float width)
	{
		SKPaint paint = new SKPaint();
		try
		{
			paint.Style = SKPaintStyle.Stroke;
			paint.Color = color;
			paint.StrokeWidth = strokeUnit * width;
			paint.IsAntialias = Antialias;
			// Steps are 0.33 with 0.27 squares, leaving 0.06 gaps. The 0.9 bound stops after 0, 0.33
			// and 0.66, since float accumulation gives about 0.99 for a fourth step.
			for (float x = 0f; x < 0.9f; x += 0.33f)
			{
				// DrawRect takes x, y, width and height here, so each call strokes a 0.27-side
				// square. On 64 px these are 17.28 px squares at about 0, 21.12 and 42.24 on each
				// axis.
				for (float y = 0f; y < 0.9f; y += 0.33f)
				{
					Canvas.DrawRect(x * canvasSize, y * canvasSize, 0.27f * canvasSize, 0.27f * canvasSize, paint);
				}
			}
		}
		finally
		{
			paint.Dispose();
		}
	}
	/// <summary>
	/// Scales the caller's array in place, so an array must hold fractions on entry; passing an
	/// already scaled array multiplies it by canvasSize again.
	/// </summary>
	protected void DrawPolygon(SKPoint[] points, SKColor color, bool outline, string outlineColor, float outlineWidth)
	{
		int index = 0;
		while (index <= points.Length - 1)
		{
			points[index].X = points[index].X * canvasSize;
			points[index].Y = points[index].Y * canvasSize;
			index++;
		}
		SKPaint paint = new SKPaint();
		try
		{
			paint.Style = SKPaintStyle.Fill;
			paint.Color = color;
			paint.Shader = CreateGradient(color);
			paint.IsAntialias = Antialias;
			SKPath path = new SKPath();
			try
			{
				path.AddPoly(points, true);
				Canvas.DrawPath(path, paint);
			}
			finally
			{
				path.Dispose();
			}
		}
		finally
		{
			paint.Dispose();
		}
		if (outline)
		{
			SKPaint outlinePaint = new SKPaint();
			try
			{
				outlinePaint.Style = SKPaintStyle.Stroke;
				// A resource-defined substring is removed before parsing. ParseColor gives light grey if
				// what remains is not a colour.
				outlinePaint.Color = BitmapHelpers.ParseColor(outlineColor.Replace(ResourceStrings.GetString(1582508800), string.Empty));
				outlinePaint.IsAntialias = Antialias;
				// The stroke defaults to OutlineWidth in pixels. Any outlineWidth other than 1 is
				// taken directly as pixels, not stroke units, so callers passing 1 get 0.5 px.
				outlinePaint.StrokeWidth = OutlineWidth;
				if (outlineWidth != 1f)
				{
					outlinePaint.StrokeWidth = outlineWidth;
				}
				SKPath outlinePath = new SKPath();
				try
				{
					outlinePath.AddPoly(points, true);
					Canvas.DrawPath(outlinePath, outlinePaint);
				}
				finally
				{
					outlinePath.Dispose();
				}
			}
			finally
			{
				outlinePaint.Dispose();
			}
		}
	}
	/// <summary>
	/// Scales the array in place, as DrawPolygon does, and strokes the closed shape only, with
	/// width in stroke units.
	/// </summary>
	protected void DrawOutline(SKPoint[] points, SKColor color, float width)
	{
		int index = 0;
		while (index <= points.Length - 1)
		{
			points[index].X = points[index].X * canvasSize;
			points[index].Y = points[index].Y * canvasSize;
			index++;
		}
		SKPaint paint = new SKPaint();
		try
		{
			paint.Style = SKPaintStyle.Stroke;
			paint.Color = color;
			paint.IsAntialias = Antialias;
			paint.StrokeWidth = strokeUnit * width;
			SKPath path = new SKPath();
			try
			{
				path.AddPoly(points, true);
				Canvas.DrawPath(path, paint);
			}
			finally
			{
				path.Dispose();
			}
		}
		finally
		{
			paint.Dispose();
		}
	}
	protected void DrawSpinner()
	{
		DrawDot(new SKPoint(0.3f, 0.3f), 0.4f, ForegroundColor(), false);
		double angle = 0.0;
		// The angle steps by π/4 while below 2π, placing dots of diameter 0.25 on a radius of 0.15
		// around (0.3, 0.3), over the solid centre dot.
		while (angle < 6.283185307179586)
		{
			double x = 0.15000000596046448 * Math.Cos(angle) + 0.30000001192092896;
			double y = 0.15000000596046448 * Math.Sin(angle) + 0.30000001192092896;
			DrawDot(new SKPoint((float)x, (float)y), 0.25f, ForegroundColor(), false);
			angle += 0.7853981633974483;
		}
		// The inverse-colour dot is drawn last, so it hollows out the centre of the spinner.
		DrawDot(new SKPoint(0.3f, 0.3f), 0.2f, InverseColor(), false);
	}
	/// <summary>
	/// With outline, the rectangle is stroked in stroke units with a plain colour; without it, it
	/// is filled with the CreateGradient shader.
	/// </summary>
	protected void DrawRectangle(float x, float y, float width, float height, SKColor color, bool outline, float strokeWidth)
	{
		SKPaint paint = new SKPaint();
		try
		{
			if (outline)
			{
				paint.Style = SKPaintStyle.Stroke;
				paint.Color = color;
				paint.StrokeWidth = strokeUnit * strokeWidth;
				paint.IsAntialias = Antialias;
			}
			else
			{
				paint.Style = SKPaintStyle.Fill;
				paint.Color = color;
				paint.Shader = CreateGradient(color);
				paint.IsAntialias = Antialias;
			}
			// For example, (0.25, 0.25, 0.5, 0.5) on 64 px becomes a 32 px square at (16, 16).
			Canvas.DrawRect(x * canvasSize, y * canvasSize, width * canvasSize, height * canvasSize, paint);
		}
		finally
		{
			paint.Dispose();
		}
	}
	protected void DrawRoundedRectangle(float x, float y, float width, float height, float radius, SKColor color)
	{
		SKPaint paint = new SKPaint();
		try
		{
			paint.Style = SKPaintStyle.Fill;
			paint.Color = color;
			paint.Shader = CreateGradient(color);
			paint.IsAntialias = Antialias;
			// The corner radius is also a fraction of the side, used for both the x and y corner
			// radii.
			SKRoundRect roundRect = new SKRoundRect(new SKRect(x * canvasSize, y * canvasSize, canvasSize * (x + width), canvasSize * (y + height)), canvasSize * radius);
			Canvas.DrawRoundRect(roundRect, paint);
		}
		finally
		{
			paint.Dispose();
		}
	}
	/// <summary>
	/// Draws an isometric cube from three gradient polygons: top rhombus, then the right and left
	/// faces. Each later face paints over the shared edges of the earlier ones.
	/// </summary>
	protected void DrawCubeTop(SKColor topColor, SKColor leftColor, SKColor rightColor)
	{
		SKPoint[] top = new SKPoint[]
		{
			new SKPoint(0.5f, 0f),
			new SKPoint(1f, 0.2f),
			new SKPoint(0.5f, 0.4f),
			new SKPoint(0f, 0.2f)
		};
		DrawPolygon(top, topColor, false, ResourceStrings.GetString(1582508818), 1f);
		SKPoint[] right = new SKPoint[]
		{
			new SKPoint(0.5f, 0.4f),
			new SKPoint(1f, 0.2f),
			new SKPoint(1f, 0.8f),
			new SKPoint(0.5f, 1f)
		};
		DrawPolygon(right, rightColor, false, ResourceStrings.GetString(1582508818), 1f);
		SKPoint[] left = new SKPoint[]
		{
			new SKPoint(0.5f, 0.4f),
			new SKPoint(0f, 0.2f),
			new SKPoint(0f, 0.8f),
			new SKPoint(0.5f, 1f)
		};
		DrawPolygon(left, leftColor, false, ResourceStrings.GetString(1582508818), 1f);
	}
	protected void DrawCubeEdges(SKColor color, float width)
	{
		float scale = 0.8f;
		float centerX = 0.5f;
		float centerY = 0.5f;
		// With scale 0.8 the points come to top (0.5, 0.1), middle (0.5, 0.42), bottom (0.5, 0.9),
		// sides at x 0.1 and 0.9, and y 0.26 or 0.74.
		SKPoint middle = new SKPoint(centerX, centerY - 0.1f * scale);
		SKPoint top = new SKPoint(centerX, centerY - 0.5f * scale);
		SKPoint bottom = new SKPoint(centerX, centerY + 0.5f * scale);
		SKPoint leftTop = new SKPoint(centerX - 0.5f * scale, centerY - 0.3f * scale);
		SKPoint leftBottom = new SKPoint(centerX - 0.5f * scale, centerY + 0.3f * scale);
		SKPoint rightTop = new SKPoint(centerX + 0.5f * scale, centerY - 0.3f * scale);
		SKPoint rightBottom = new SKPoint(centerX + 0.5f * scale, centerY + 0.3f * scale);
		SKPoint[] face = new SKPoint[]
		{
			top,
			leftTop,
			middle,
			rightTop
		};
		DrawOutline(face, color, width);
		// A fresh array is needed for each face because DrawOutline scales in place. The SKPoint
		// locals are copied into each array, so they stay in fractions.
		face = new SKPoint[]
		{
			leftTop,
			leftBottom,
			bottom,
			middle
		};
		DrawOutline(face, color, width);
		face = new SKPoint[]
		{
			rightTop,
			middle,
			bottom,
			rightBottom
		};
		DrawOutline(face, color, width);
	}
	/// <summary>
	/// The same faces as DrawCubeTop mirrored top to bottom (y becomes 1 - y), so the rhombus sits
	/// at the bottom.
	/// </summary>
	protected void DrawCubeBottom(SKColor bottomColor, SKColor leftColor, SKColor rightColor)
	{
		SKPoint[] bottom = new SKPoint[]
		{
			new SKPoint(0.5f, 1f),
			new SKPoint(1f, 0.8f),
			new SKPoint(0.5f, 0.6f),
			new SKPoint(0f, 0.8f)
		};
		DrawPolygon(bottom, bottomColor, false, ResourceStrings.GetString(1582508818), 1f);
		SKPoint[] right = new SKPoint[]
		{
			new SKPoint(0.5f, 0.6f),
			new SKPoint(1f, 0.8f),
			new SKPoint(1f, 0.2f),
			new SKPoint(0.5f, 0f)
		};
		DrawPolygon(right, rightColor, false, ResourceStrings.GetString(1582508818), 1f);
		SKPoint[] left = new SKPoint[]
		{
			new SKPoint(0.5f, 0.6f),
			new SKPoint(0f, 0.8f),
			new SKPoint(0f, 0.2f),
			new SKPoint(0.5f, 0f)
		};
		DrawPolygon(left, leftColor, false, ResourceStrings.GetString(1582508818), 1f);
	}
	protected void DrawNumber(int number, SKColor color)
	{
		// The whole canvas is gradient-filled first; the number is then drawn on top, centred at
		// 0.04 from the top.
		DrawRectangle(0f, 0f, 1f, 1f, color, false, 1f);
		DrawCenteredText(ForegroundColor(), number.ToString(), 0.04f, 1.4f, true);
	}
	protected void DrawCenteredText(SKColor color, string text, float top, float scale, bool bold)
	{
		float heightFactor = 1f;
		// For example, scale 1.4 on 64 px gives 1.4 × 1.4 × 7 × 64 / 18 ≈ 48.8 px.
		float textSize = 1.4f * scale * 7f * canvasSize / 18f;
		SKPaint paint = new SKPaint();
		try
		{
			paint.TextSize = textSize;
			paint.Color = color;
			paint.FakeBoldText = bold;
			paint.TextAlign = SKTextAlign.Left;
			paint.IsAntialias = Antialias;
			SKRect bounds = default(SKRect);
			paint.MeasureText(text, ref bounds);
			// A negative Top means glyphs rise above the baseline; the 1.1 factor moves the
			// baseline a little further down.
			if (bounds.Top < 0f)
			{
				heightFactor = 1.1f;
			}
			float width = bounds.Width;
			// canvasSize / 2 is integer division, so an odd size rounds down: for example, 33
			// gives 16.
			float x = canvasSize / 2 - width / 2f;
			SKFont font = new SKFont(ThemeConfig.ResolveFont(text).Typeface, 12f, 1f, 0f);
			try
			{
				font.Size = textSize;
				// The text is measured with paint's own settings but drawn with the font resolved
				// for this text at the same size.
				Canvas.DrawText(text, x, top * canvasSize + bounds.Height * heightFactor, font, paint);
			}
			finally
			{
				font.Dispose();
			}
		}
		finally
		{
			paint.Dispose();
		}
	}
	/// <summary>
	/// Works like DrawCenteredText, but the text starts at x as a fraction of the side instead of
	/// being centred.
	/// </summary>
	protected void DrawLabel(SKColor color, string text, float x, float y, float scale, bool bold)
	{
		float heightFactor = 1f;
		float textSize = 1.4f * scale * 7f * canvasSize / 18f;
		SKPaint paint = new SKPaint();
		try
		{
			paint.TextSize = textSize;
			paint.Color = color;
			paint.FakeBoldText = bold;
			paint.TextAlign = SKTextAlign.Left;
			paint.IsAntialias = Antialias;
			SKRect bounds = default(SKRect);
			paint.MeasureText(text, ref bounds);
			if (bounds.Top < 0f)
			{
				heightFactor = 1.1f;
			}
			SKFont font = new SKFont(ThemeConfig.ResolveFont(text).Typeface, 12f, 1f, 0f);
			try
			{
				font.Size = textSize;
				Canvas.DrawText(text, x * canvasSize, y * canvasSize + bounds.Height * heightFactor, font, paint);
			}
			finally
			{
				font.Dispose();
			}
		}
		finally
		{
			paint.Dispose();
		}
	}
	/// <summary>
	/// Angles are in degrees, with 0 on the positive x axis, turning clockwise on the y-down
	/// canvas. useCenter false gives an open arc inside the fractional bounding rect.
	/// </summary>
	protected void DrawArc(SKColor color, float x, float y, float width, float height, float startAngle, float sweepAngle, float strokeWidth)
	{
		SKPaint paint = new SKPaint();
		try
		{
			paint.Style = SKPaintStyle.Stroke;
			paint.Color = color;
			paint.StrokeWidth = strokeUnit * strokeWidth;
			paint.IsAntialias = Antialias;
			SKRect rect = new SKRect(x * canvasSize, y * canvasSize, (x + width) * canvasSize, (y + height) * canvasSize);
			Canvas.DrawArc(rect, startAngle, sweepAngle, false, paint);
		}
		finally
		{
			paint.Dispose();
		}
	}
	protected void DrawSector(SKColor color, float x, float y, float width, float height, float startAngle, float sweepAngle, bool outline, float strokeWidth)
	{
		SKPaint paint = new SKPaint();
		try
		{
			// When filled, useCenter joins the arc ends to the centre, making a pie wedge. When
			// outlined, only the curve is stroked.
			bool useCenter = true;
			if (outline)
			{
				paint.Style = SKPaintStyle.Stroke;
				useCenter = false;
				// Here the stroke width is in pixels, not stroke units.
				paint.StrokeWidth = strokeWidth;
			}
			else
			{
				paint.Style = SKPaintStyle.Fill;
				paint.Shader = CreateGradient(color);
			}
			paint.Color = color;
			paint.IsAntialias = Antialias;
			SKRect rect = new SKRect(x * canvasSize, y * canvasSize, (x + width) * canvasSize, (y + height) * canvasSize);
			Canvas.DrawArc(rect, startAngle, sweepAngle, useCenter, paint);
		}
		finally
		{
			paint.Dispose();
		}
	}
	protected void DrawFilledOval(SKColor color, float x, float y, float width, float height)
	{
		SKPaint paint = new SKPaint();
		try
		{
			paint.Style = SKPaintStyle.Fill;
			paint.Color = color;
			paint.Shader = CreateGradient(color);
			paint.IsAntialias = Antialias;
			SKRect rect = new SKRect(x * canvasSize, y * canvasSize, (x + width) * canvasSize, (y + height) * canvasSize);
			Canvas.DrawOval(rect, paint);
		}
		finally
		{
			paint.Dispose();
		}
	}
	protected void DrawOvalOutline(SKColor color, float x, float y, float width, float height, float strokeWidth)
	{
		SKPaint paint = new SKPaint();
		try
		{
			paint.Style = SKPaintStyle.Stroke;
			paint.Color = color;
			// Here the width is in stroke units, unlike DrawSector's outline.
			paint.StrokeWidth = strokeWidth * strokeUnit;
			paint.IsAntialias = Antialias;
			SKRect rect = new SKRect(x * canvasSize, y * canvasSize, (x + width) * canvasSize, (y + height) * canvasSize);
			Canvas.DrawOval(rect, paint);
		}
		finally
		{
			paint.Dispose();
		}
	}
	protected void DrawLine(float x1, float y1, float x2, float y2, SKColor color, float width)
	{
		SKPaint paint = new SKPaint();
		try
		{
			paint.Style = SKPaintStyle.Stroke;
			// As in DrawDot, a transparent colour with Src blending erases along the line.
			if (color == SKColors.Transparent)
			{
				paint.BlendMode = SKBlendMode.Src;
				paint.Color = color;
			}
			else
			{
				paint.Color = color;
			}
			paint.StrokeWidth = width * strokeUnit;
			paint.IsAntialias = Antialias;
			Canvas.DrawLine(x1 * canvasSize, y1 * canvasSize, x2 * canvasSize, y2 * canvasSize, paint);
		}
		finally
		{
			paint.Dispose();
		}
	}
	protected void DrawDashedLine(float x1, float y1, float x2, float y2, SKColor color, float width)
	{
		float strokeWidth = width * strokeUnit;
		SKPaint paint = new SKPaint();
		try
		{
			paint.Style = SKPaintStyle.Stroke;
			paint.Color = color;
			paint.StrokeWidth = strokeWidth;
			paint.IsAntialias = Antialias;
			// The dash and the gap are each three stroke widths. For example, width 1 on 64 px
			// gives 3.2 px strokes, with 9.6 px dashes and gaps.
			paint.PathEffect = SKPathEffect.CreateDash(new float[]
			{
				3f * strokeWidth,
				3f * strokeWidth
			}, 0f);
			Canvas.DrawLine(x1 * canvasSize, y1 * canvasSize, x2 * canvasSize, y2 * canvasSize, paint);
		}
		finally
		{
			paint.Dispose();
		}
	}

	/// <summary>
	/// The drawing result, allocated by DrawBitmap and read by DrawImage and LogEncodedImage.
	/// </summary>
	public SKBitmap Bitmap;

	/// <summary>
	/// Valid only while OnDraw runs; DrawBitmap disposes it afterwards.
	/// </summary>
	protected SKCanvas Canvas;

	public bool IsHighlighted;

	protected string PrimaryStyle = ResourceStrings.GetString(1582528643);

	protected string SecondaryStyle = ResourceStrings.GetString(1582528699);

	/// <summary>
	/// Copied into every paint the shape and text helpers build.
	/// </summary>
	protected bool Antialias = true;

	/// <summary>
	/// Used in pixels by the DrawDot outline, DrawCrosshair and the default DrawPolygon outline.
	/// </summary>
	protected float OutlineWidth = 0.5f;

	public string Name;

	/// <summary>
	/// Side length in pixels, used to scale every fractional coordinate.
	/// </summary>
	private int canvasSize;

	/// <summary>
	/// 5% of canvasSize, the unit for most stroke widths.
	/// </summary>
	private float strokeUnit;
}
