/*
 * Draws a text string white-on-black into a 300×300 SkiaSharp bitmap, thresholds it and traces the
 * white areas into closed outlines, then keeps both the full outlines and simplified copies.
 * BuildFromText fills the lines, re-centres them and produces the simplified copies. Offset then
 * extrudes those simplified copies into triangles. Scale and Rotate move lines, simplified lines
 * and triangles together and then recompute the bounds from the full lines. Distribute places
 * rotated clones of sample outlines along a polyline. Width and height are only set by
 * UpdateBounds, so IsValid depends on BuildFromText or a transform having run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

internal sealed class TextOutline
{
	/// <summary>テキストを描くフォント名</summary>
	private string fontFamily;

	/// <summary>描画ゾーンに書かれるテキスト</summary>
	private string text;

	/// <summary>立体の厚み</summary>
	private float depth;

	/// <summary>
	/// 線分のリスト
	/// </summary>
	private List<List<Vector2>> lines;

	/// <summary>
	/// 簡略化した線分のリスト
	/// </summary>
	private List<List<Vector2>> simplifiedLines;

	/// <summary>
	/// 立体たちのリスト
	/// </summary>
	private List<Triangle> nodes;

	/// <summary>
	/// テキストを囲う矩形の最小点
	/// </summary>
	private Vector2 minPoint;

	/// <summary>
	/// テキストを囲う矩形の最大点
	/// </summary>
	private Vector2 maxPoint;

	/// <summary>
	/// テキストを囲う矩形の幅
	/// </summary>
	private float width;

	/// <summary>
	/// テキストを囲う矩形の高さ
	/// </summary>
	private float height;
	#region コンストラクタ
	/// <summary>
	/// Starts with empty line and triangle lists, so Clone, the transforms and Offset can run
	/// before BuildFromText without null lists; the bounds and width/height stay at their defaults
	/// until UpdateBounds runs.
	/// </summary>
	public TextOutline(string text, string fontFamily, float depth)
	{
		SetText(text);
		SetFontFamily(fontFamily);
		SetLines(new List<List<Vector2>>());
		SetSimplifiedLines(new List<List<Vector2>>());
		SetDepth(depth);
		SetNodes(new List<Triangle>());
	}
	#endregion
	#region アクセサ
	private string GetFontFamily()
	{
		return fontFamily;
	}

	private void SetFontFamily(string value)
	{
		fontFamily = value;
	}

	private string GetText()
	{
		return text;
	}

	private void SetText(string value)
	{
		text = value;
	}

	private float GetDepth()
	{
		return depth;
	}

	private void SetDepth(float value)
	{
		depth = value;
	}

	private List<List<Vector2>> GetLines()
	{
		return lines;
	}

	private void SetLines(List<List<Vector2>> value)
	{
		lines = value;
	}

	private List<List<Vector2>> GetSimplifiedLines()
	{
		return simplifiedLines;
	}

	private void SetSimplifiedLines(List<List<Vector2>> value)
	{
		simplifiedLines = value;
	}

	public List<Triangle> GetNodes()
	{
		return nodes;
	}

	public void SetNodes(List<Triangle> value)
	{
		nodes = value;
	}

	public Vector2 GetMinPoint()
	{
		return minPoint;
	}

	public void SetMinPoint(Vector2 value)
	{
		minPoint = value;
	}

	public Vector2 GetMaxPoint()
	{
		return maxPoint;
	}

	public void SetMaxPoint(Vector2 value)
	{
		maxPoint = value;
	}
	#endregion
	#region プロパティ
	/// <summary>
	/// Both this and GetCenter use the min and max points from the last UpdateBounds, not from the
	/// current lines.
	/// </summary>
	public Vector2 GetSize()
	{
		return GetMaxPoint() - GetMinPoint();
	}

	public Vector2 GetCenter()
	{
		return (GetMaxPoint() + GetMinPoint()) / 2.0f;
	}

	private float GetWidth()
	{
		return width;
	}

	private void SetWidth(float value)
	{
		width = value;
	}

	private float GetHeight()
	{
		return height;
	}

	private void SetHeight(float value)
	{
		height = value;
	}
	#endregion
	/// <summary>
	/// A new outline with no traced lines fails the Count check; an empty bounds pass leaves width
	/// at a negative infinity, which the negative test also rejects.
	/// </summary>
	public bool IsValid()
	{
		if (GetLines() is null)
		{
			return false;
		}

		if (GetLines().Count == 0)
		{
			return false;
		}

		if (GetWidth() < 0f ||
			float.IsInfinity(GetWidth()))
		{
			return false;
		}

		if (GetHeight() < 0f ||
			float.IsInfinity(GetHeight()))
		{
			return false;
		}

		return true;
	}
	#region インスタンスメソッド
	/// <summary>
	/// MemberwiseClone copies the fields shallowly, so the line lists are replaced by
	/// ShiftPreviousGroups results. The clone also gets a new triangle list holding each triangle's
	/// Clone, so adding triangles to one outline's list doesn't change the other's.
	/// </summary>
	public TextOutline Clone()
	{
		TextOutline clone = (TextOutline)MemberwiseClone();

		clone.SetLines(PathGeometry.ShiftPreviousGroups(GetLines()));
		clone.SetSimplifiedLines(PathGeometry.ShiftPreviousGroups(GetSimplifiedLines()));

		clone.SetNodes(new List<Triangle>());
		foreach (Triangle node in GetNodes())
		{
			clone.GetNodes().Add(node.Clone());
		}
		return clone;
	}

	public void BuildFromText()
	{
		// Passed to the tracer as an int, so only its integer part counts.
		float gap = 2.0f;

		int bitmapWidth = 300;
		int bitmapHeight = 300;
		using SKBitmap bitmap = new(bitmapWidth, bitmapHeight);
		using (SKCanvas canvas = new (bitmap))
		{
			canvas.Clear(SKColors.Black);

			using SKPaint paint = new (new SKFont(
				SKTypeface.FromFamilyName(GetFontFamily(), 
				SKFontStyle.Bold),
				2 * bitmapHeight / 3f, 
				1f, 
				0f));
			paint.Color = SKColors.White;
			paint.IsAntialias = false;
			canvas.DrawText(GetText(), 
				new SKPoint(80f, 220f), 
				paint);
		}

		// 白の部分を 255 に、それ以外を 0 に
		byte[] pixels = BitmapHelpers.GetPixelBytes(
			bitmap, 
			true);
		// Anti-aliasing is off, but thresholding at 128 still forces a strict two-level image: a
		// value of 200 becomes 255 and 100 becomes 0.
		for (int i = 0; i < pixels.Length; i++)
		{
			if (pixels[i] >= 128)
			{
				pixels[i] = 255;
			}
			else
			{
				pixels[i] = 0;
			}
		}

		// The white pixels are traced into outlines with holes nested inside them; every outline
		// and hole (and any island inside a hole) becomes one closed line.
		ContourTracer tracer = new ContourTracer(pixels, bitmapWidth, bitmapHeight, true, 1, (int)gap);
		List<ContourNode> pending = tracer.GetContours(255);
		// Taking the last item and pushing its inner polygons makes the list a stack, so the whole
		// nesting tree is visited depth first with no recursion.
		while (pending.Count > 0)
		{
			ContourNode node = pending[pending.Count - 1];
			pending.RemoveAt(pending.Count - 1);
			GetLines().Add(node.Points.Select(p => new Vector2(p.X, p.Y)).ToList());
			pending.AddRange(node.InnerPolys);
		}

		// The bounds are needed here for the centre, and are recomputed after the shift so the
		// stored bounds match the moved points.
		UpdateBounds();

		float centerX = (GetMaxPoint().X + 
			GetMinPoint().X) / 
			2.0f;
		List<List<Vector2>> shiftedLines = new List<List<Vector2>>();
		foreach (List<Vector2> line in GetLines())
		{
			// X is centred on zero and Y moves up by a quarter of the bitmap height (75). For
			// example, with x from 80 to 200 the centre is 140, so points end up between -60 and
			// 60.
			shiftedLines.Add(GeometryUtil.OffsetPoints(
				line,
				new Vector2(
					-centerX,
					-bitmapHeight / 4f)));
		}
		SetLines(shiftedLines);

		UpdateBounds();
		foreach (List<Vector2> line in GetLines())
		{
			// Tolerance is 300/200 = 1.5 pixels; only these simplified lines feed Offset.
			List<Vector2> simplified = PathGeometry.SimplifyPath(line, bitmapWidth / 200f);

			GetSimplifiedLines().Add(simplified);
		}
    }

	/// <summary>
	/// Starting min at float.MaxValue and max at float.MinValue lets the first point set both. With
	/// no points they stay there, and width and height become negative.
	/// </summary>
	private void UpdateBounds()
	{
		SetMinPoint(new Vector2(float.MaxValue));
		SetMaxPoint(new Vector2(float.MinValue));
		foreach (List<Vector2> line in GetLines())
		{
			foreach (Vector2 point in line)
			{
				SetMinPoint(
					Vector2.Min(
						GetMinPoint(),
						point));

				SetMaxPoint(
					Vector2.Max(
						GetMaxPoint(),
						point));
			}
		}
		SetWidth(GetMaxPoint().X - GetMinPoint().X);
		SetHeight(GetMaxPoint().Y - GetMinPoint().Y);
	}

	public void Translate(Vector2 offset)
	{
		// Translate doesn't call UpdateBounds, so the min and max points keep their earlier values
		// after a move.
		List<Vector2> current;
		#region KnownLines
		{
			List<List<Vector2>> result = new List<List<Vector2>>();
			foreach (List<Vector2> line in GetLines())
			{
				current = line;
				result.Add(GeometryUtil.OffsetPoints(
					current,
					offset));
			}
			SetLines(result);

			result = new List<List<Vector2>>();
			foreach (List<Vector2> line in GetSimplifiedLines())
			{
				result.Add(GeometryUtil.OffsetPoints(
					line,
					offset));
			}
			SetSimplifiedLines(result);
		}
		#endregion

		#region KnownSolids
		if (GetNodes() != null)
		{
			foreach (Triangle node in GetNodes())
			{
				// Triangles move only in X and Y, leaving their depth unchanged.
				node.Translate(new Vector3(offset.X, 
					offset.Y, 
					0));
			}
		}
		#endregion
	}

	/// <summary>
	/// scaleZ reaches only the triangles, since the lines are 2D, and the bounds are rebuilt from
	/// the full lines only.
	/// </summary>
	public void Scale(float scaleX, float scaleY, float scaleZ)
	{
		#region KnownLines
		{
			List<List<Vector2>> result = new List<List<Vector2>>();
			foreach (List<Vector2> line in GetLines())
			{
				List<Vector2> scaled = new List<Vector2>();
				foreach (Vector2 point in line)
				{
					scaled.Add(new Vector2(point.X * scaleX, 
						point.Y * scaleY));
				}
				result.Add(scaled);
			}
			SetLines(result);

			result = new List<List<Vector2>>();
			foreach (List<Vector2> line in GetSimplifiedLines())
			{
				List<Vector2> scaled = new List<Vector2>();
				foreach (Vector2 point in line)
				{
					scaled.Add(new Vector2(point.X * scaleX, 
						point.Y * scaleY));
				}
				result.Add(scaled);
			}
			SetSimplifiedLines(result);
		}
		#endregion

		#region KnownSolids
		if (GetNodes() != null)
		{
			foreach (Triangle node in GetNodes())
			{
				node.Scale(scaleX, 
					scaleY,
					scaleZ);
			}
		}
		#endregion
		UpdateBounds();
	}

	/// <summary>
	/// Distribute passes the angle in degrees, converted from Atan2 radians. Unlike Translate and
	/// Scale, the triangle list is used here without a null check.
	/// </summary>
	public void Rotate(float angle)
	{
		#region KnownLines
		{
			List<List<Vector2>> result = new List<List<Vector2>>();
			foreach (List<Vector2> line in GetLines())
			{
				result.Add(
					line.Select(
						point => GeometryExtensions.Rotate(
							point, 
							angle)).
					ToList());
			}
			SetLines(result);

			result = new List<List<Vector2>>();
			foreach (List<Vector2> line in GetSimplifiedLines())
			{
				result.Add(
					line.Select(
						point => GeometryExtensions.Rotate(
							point, 
							angle)).
					ToList());
			}
			SetSimplifiedLines(result);
		}
		#endregion

		#region KnownSolids
		foreach (Triangle node in GetNodes())
		{
			node.Rotate(angle);
		}
		#endregion
		UpdateBounds();
	}

	public void ProcessLayers(float amount)
	{
		foreach (List<Vector2> line in GetLines())
		{
		}
		foreach (List<Vector2> line in GetSimplifiedLines())
		{
		}
	}

	/// <summary>
	/// Caps go at Z = offset and Z = offset + depth, for example 0 and 10 with depth 10. Each
	/// line's ring at those two heights is stitched into side walls. Each call appends to the
	/// existing triangles.
	/// </summary>
	public void Offset(float offset)
	{
		float innerOffset = offset;
		float outerOffset = GetDepth() + innerOffset;

		GetNodes().AddRange(
			HatchBuilder.BuildCaps(
				GetSimplifiedLines(),
				innerOffset,
				true));
		GetNodes().AddRange(
			HatchBuilder.BuildCaps(
				GetSimplifiedLines(),
				outerOffset,
				false));

		foreach (List<Vector2> line in GetSimplifiedLines())
		{
			List<Vector3> innerRing =
				(from Vector2 point in line
				 select new Vector3(point.X,
					point.Y,
					innerOffset)).ToList();

			List<Vector3> outerRing =
				(from Vector2 point in line
				 select new Vector3(point.X,
					point.Y,
					outerOffset)).ToList();

			GetNodes().AddRange(
				ContourBuilder.StitchRings(
					innerRing,
					outerRing,
					false));
		}
	}

	/// <summary>
	/// Spacing is 1.5 times the average sample width: widths 40 and 60 give step 75. An empty
	/// sample list makes Average throw, and a path with fewer than two points returns an empty
	/// list.
	/// </summary>
	public static List<TextOutline> Distribute(
		List<Vector2> path,
		List<TextOutline> samples)
	{
		float position = 0f;// 線分上の現在位置
		float step = samples.Average(
			sample => sample.GetWidth()) * 
			1.5f;// 算術平均
		List<Vector2> drawPoints = new List<Vector2>();// 描画点
		int sampleIndex = 0;// 使用する文字列の添え字
		List<TextOutline> output = new List<TextOutline>();// 出力

		int repeatCount = 3;

		// Position carries over between segments. With step 75 and a 100-long segment, one outline
		// goes at 75, position becomes -25, and the next segment's first outline lands 50 along
		// it.
		for (int i = 1; i < path.Count; i++)
		{
			Vector2 segment = path[i] - path[i - 1];
			float segmentLength = segment.Length();
			float angle = (float)Math.Atan2(segment.Y, segment.X) * MathUtil.RadToDeg;
			Vector2 direction = segment.Normalized();

			// 最初の描画点は線分の始点
			if (drawPoints.Count == 0)
			{
                Vector2 startPoint = path[i - 1];
				drawPoints.Add(startPoint);

				if (sampleIndex < samples.Count)
				{
					TextOutline outline = samples[sampleIndex].Clone();
					outline.Rotate(angle);
					outline.Translate(startPoint);
					output.Add(outline);
				}

				// 使用したサンプル文字の添え字をインクリメント
				sampleIndex++;
				// もし、最大の添え字になっていたら
				if (sampleIndex == samples.Count * repeatCount)
				{
					// 先頭に戻す
					sampleIndex = 0;
				}
			}

			#region 線分上に配置したら、次の線分に移動
			// The step > 0 test keeps zero-width samples from looping forever on one segment.
			while (step > 0f && position + step < segmentLength)
			{
				position += step;

                Vector2 point = path[i - 1] + position * direction;
				drawPoints.Add(point);

				if (sampleIndex < samples.Count)
				{
					TextOutline outline = samples[sampleIndex].Clone();
					outline.Rotate(angle);
					outline.Translate(point);
					output.Add(outline);
				}

				// 使用したサンプル文字の添え字をインクリメント
				sampleIndex++;
				// もし、最大の添え字になっていたら
				if (sampleIndex == samples.Count * repeatCount)
				{
					// 先頭に戻す
					sampleIndex = 0;
				}
			}
			#endregion

			// 次の線分では残りの位置から続ける
			position -= segmentLength;
		}
		return output;
	}
	#endregion
}
