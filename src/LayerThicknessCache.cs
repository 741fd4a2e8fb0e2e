/// <summary>
/// Builds the slice list and a matching per-layer exposure list from a profile's thickness table.
/// Each table row adds a run of layers of one thickness. Building stops once the stacked height
/// reaches the tallest object. If the table ends short of that height, the last values read are
/// repeated. If no slice could be built, the slices come from RebuildSlices instead. Exposure
/// lookups read the per-layer list, and a bitmap can be drawn that shades each slice by its
/// thickness.
/// </summary>
internal sealed class LayerThicknessCache : LayerSourceBase, ILayerSource
{
	private string lastThicknessData;

	/// <summary>
	/// Holds one exposure per slice, added alongside each slice so that index i matches
	/// GetSliceList()[i].
	/// </summary>
	private System.Collections.Generic.List<float> layerExposures = new System.Collections.Generic.List<float>();

	public LayerThicknessCache() : base(true, false, false)
	{
	}

	public void LoadLayers(System.Collections.Generic.List<ObjectGroup> objects, FCore.pelleria.PrintProfile profile)
	{
		float height;
		float totalHeight = ModelMath.GetMaxHeight(objects);

		if (!string.IsNullOrEmpty(lastThicknessData))
		{
			if (profile.LayerThicknessData.Equals(lastThicknessData))
			{
				return;
			}
		}

		string line = string.Empty;
		System.IO.StringReader reader = new System.IO.StringReader(profile.LayerThicknessData);
		int layerCount = 0;
		float thicknessMicrons;
		float exposure;
		float layerHeight;
		Segment2 slice;

		thicknessMicrons = 0f;
		exposure = 0f;
		height = 0f;

		GetSliceList().Clear();
		layerExposures.Clear();

		while ((line = reader.ReadLine()) != null)
		{
			// A usable row has exactly three fields: layer count, thickness and exposure. Rows
			// with any other number of fields are skipped.
			string[] parts = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);

			if (parts.Length == 3)
			{
				// Commas become dots and parsing uses the invariant culture, so "25,5" and "25.5"
				// both read as 25.5. If a parse fails, the row adds nothing.
				if (int.TryParse(parts[0], out layerCount)
					&& float.TryParse(parts[1].Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out thicknessMicrons)
					&& float.TryParse(parts[2].Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out exposure))
				{
					for (int i = 0; i < layerCount; i++)
					{
						// Thickness is scaled by 0.001 and the slice is placed at its centre. For
						// thickness 50 at height 0, layerHeight is 0.05, the centre is 0.025, and
						// height then becomes 0.05.
						layerHeight = thicknessMicrons * 0.001f;
						slice = new Segment2(layerHeight, height + (0.5f * layerHeight), GetSliceList().Count);
						height += layerHeight;
						GetSliceList().Add(slice);
						layerExposures.Add(exposure);

						if (height >= totalHeight)
						{
							break;
						}
					}
				}

				// The break inside the for loop only leaves that loop, so this second check stops
				// reading further rows.
				if (height >= totalHeight)
				{
					break;
				}
			}
		}

		// This covers an empty or wholly unusable table, and also rows whose count is 0. The early
		// return skips the publish at the end of the method.
		if (GetSliceList().Count == 0)
		{
			RebuildSlices(profile, totalHeight, 0.05f);
			return;
		}

		// Pads with the last thickness and exposure read until the model height is covered. The
		// thickness > 0 test stops the loop when the height could not grow.
		while ((height < totalHeight) && (thicknessMicrons > 0f))
		{
			layerHeight = thicknessMicrons * 0.001f;
			slice = new Segment2(layerHeight, height + (0.5f * layerHeight), GetSliceList().Count);
			height += layerHeight;
			GetSliceList().Add(slice);
			layerExposures.Add(exposure);
		}

		MessageBus.GetInstance().Publish(new LayersLoadedEvent());
	}

	public int GetLayerExposure(int index, FCore.pelleria.PrintProfile profile, FCore.pelleria.Machine machine)
	{
		// An index past the list falls back to the profile's ExposureTime. The float is truncated,
		// so 2.9 becomes 2.
		if (layerExposures.Count > index)
		{
			return (int)layerExposures[index];
		}

		return profile.ExposureTime;
	}

	public SkiaSharp.SKBitmap CreateThicknessBitmap(int width, int height, SkiaSharp.SKColor background)
	{
		SkiaSharp.SKBitmap bitmap = DrawingHelpers.CreateBlankBitmap(width, height);
		using (SkiaSharp.SKCanvas canvas = new SkiaSharp.SKCanvas(bitmap))
		{
			canvas.Clear(background);
			if (SliceCount > 0)
			{
				int margin = 16;
				// Rows share the height left after a 16-pixel margin at top and bottom. For
				// example, height 532 with 100 slices gives 5 pixels per row.
				float rowHeight = (float)(height - (2 * margin)) / (float)SliceCount;
				// Each row is drawn at least 1 pixel tall, even when rows are thinner than that.
				float drawHeight = System.Math.Max(1f, rowHeight);
				float maxWidth = System.Linq.Enumerable.Max(GetSliceList(), s => s.Width);
				float minWidth = System.Linq.Enumerable.Min(GetSliceList(), s => s.Width);

				using (SkiaSharp.SKPaint paint = new SkiaSharp.SKPaint())
				{
					for (int j = 0; j < SliceCount; j++)
					{
						// Maps the thinnest slice to 0.99 and the thickest to 0.01. When all
						// widths are equal the division is 0/0, so blend is forced to 1 just
						// below.
						float blend = System.Math.Max(0.01f, System.Math.Min(0.99f, (maxWidth - GetSliceList()[j].Width) / (maxWidth - minWidth)));

						if (maxWidth - minWidth == 0f)
						{
							blend = 1f;
						}

						// Row 0 sits at the bottom, just above the margin, and higher indices
						// stack upward.
						float top = height - (rowHeight * (1 + j)) - margin;
						paint.Color = DrawingHelpers.BlendColors(blend, SkiaSharp.SKColors.Yellow, SkiaSharp.SKColors.GreenYellow);
						canvas.DrawRect(0f, top, width, drawHeight, paint);
					}
				}
			}
		}

		return bitmap;
	}
}
