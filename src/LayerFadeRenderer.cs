/// <summary>
/// Rewrites the nonzero pixels of one layer image in place, based on the height of that layer. If
/// the layer's height falls inside the fade range, pixels get a gray level that falls linearly
/// across the range. Otherwise they are set to 255. Zero pixels are never changed.
/// </summary>
internal sealed class LayerFadeRenderer : ByteWriterBase
{
	private float sliceThickness;
	private float fadeStart;
	private float fadeEnd;

	public LayerFadeRenderer(float start, float end, float thickness)
		: base(LocalizedStrings.ResourceText062(), true)
	{
		sliceThickness = thickness;
		fadeStart = start;
		fadeEnd = end;
		SceneState.SetLicensed(false);
	}

	public override void ProcessImage(byte[] a, int d)
	{
		int i;
		float z;
		System.Diagnostics.Stopwatch start = StartTimer();
		// This is the centre height of layer d: d slices up, less half a slice. For example,
		// thickness 50 and d = 10 give -0.025 + 0.5 = 0.475.
		z = (0f - sliceThickness) / 1000f * 0.5f + (float)d * (sliceThickness / 1000f);

		if ((z >= fadeStart) == true)
		{
			if ((z <= fadeEnd) == true)
			{
				float progress = (z - fadeStart) / (fadeEnd - fadeStart);
				// The level runs from 255 at fadeStart down to 127 at fadeEnd. With a range of 0
				// to 1 and z = 0.475, progress is 0.475 and the level is 255 - 60 = 195.
				byte value = (byte)RandomUtils.Clamp(255 - (int)(128f * progress), 255, 0);
				for (i = 0; i < a.Length; i++)
				{
					if (a[i] != 0)
					{
						a[i] = value;
					}
				}

				StopTimer(start);
				return;
			}
		}

		int j;
		for (j = 0; j < a.Length; j++)
		{
			if (a[j] != 0)
			{
				a[j] = byte.MaxValue;
			}
		}
		StopTimer(start);
	}

	public override void WriteBytesRange(byte[] a, int d, int o)
	{
		int i;
		float z;
		System.Diagnostics.Stopwatch start = StartTimer();
		// The computation matches ProcessImage, except that the layer index comes from o.
		z = (0f - sliceThickness) / 1000f * 0.5f + (float)o * (sliceThickness / 1000f);

		if ((z >= fadeStart) == true)
		{
			if ((z <= fadeEnd) == true)
			{
				float progress = (z - fadeStart) / (fadeEnd - fadeStart);
				byte value = (byte)RandomUtils.Clamp(255 - (int)(128f * progress), 255, 0);
				for (i = 0; i < a.Length; i++)
				{
					if (a[i] != 0)
					{
						a[i] = value;
					}
				}

				StopTimer(start);
				return;
			}
		}

		int j;
		for (j = 0; j < a.Length; j++)
		{
			if (a[j] != 0)
			{
				a[j] = byte.MaxValue;
			}
		}
		StopTimer(start);
	}
}
