[CriticalFeature(FCore.io.FTypes.FSupportInkjet)]
internal sealed partial class InkjetSupport : ChildItem, IModelProvider
{
	private GlTexture _activeSupport;

	public short PropertyCount => 0;

	public new void LoadModel(IValueSetter setter)
	{
		// While exporting, base loading is skipped, but the depth step always runs with zero
		// properties.
		if (!SerializationHelper.IsExporting)
		{
			base.LoadModel(setter);
		}
		SerializationHelper.ApplyDepth(setter, PropertyCount);
	}

	public new void ReadModel(IValueReader reader)
	{
		if (!SerializationHelper.IsExporting)
		{
			base.ReadModel(reader);
		}
		SerializationHelper.CaptureDepth(reader);
	}

	public GlTexture GetActiveSupport()
	{
		return _activeSupport;
	}

	public void SetActiveSupport(GlTexture support)
	{
		_activeSupport = support;
	}

	public override void ResetStyles()
	{
		foreach (Mesh mesh in GetChildren())
		{
			mesh.Style.SetAll(false);
		}
	}

	public InkjetSupport CloneTyped()
	{
		return (InkjetSupport)CloneCore();
	}

	protected override EditableObject CloneCore()
	{
		var supp = (InkjetSupport)base.CloneCore();
		// A clone starts without an active support, so it never shares the original's texture and
		// builds its own on its next render.
		supp.SetActiveSupport(null);
		return supp;
	}

	/// <summary>The model releases its items' resources here (DisposeResources); the texture goes with the meshes.</summary>
	public override void DisposeUnusedChildren()
	{
		FreeMemory();
		base.DisposeUnusedChildren();
	}

	public long FreeMemory()
	{
		if (GetActiveSupport() != null)
		{
			// The texture is suspended before the reference is dropped, and the method always
			// reports 0 bytes freed.
			GetActiveSupport().Suspend();
		}
		SetActiveSupport(null);
		return 0L;
	}

	public override void Translate(float x, float y, float z)
	{
		// Only X and Y are applied to the children; z is ignored, and a zero X/Y move does
		// nothing.
		if (x != 0f || y != 0f)
		{
			foreach (Mesh mesh in GetChildren())
			{
				mesh.Translate(x, y, 0f);
			}
		}
	}

	public override void Transform(float x, float y, float z, Vector3 anchorPoint)
	{
		// Children are transformed only when z is non-zero.
		if (z != 0)
		{
			foreach (Mesh mesh in GetChildren())
			{
				mesh.ApplyTransform(x, y, z, anchorPoint, false);
			}
		}
	}

	/// <summary>The support texture is made ready before the children are drawn.</summary>
	public override void Render()
	{
		BeforeRender();
		base.Render();
	}

	public void BeforeRender()
	{
		// Support preparation is skipped while an overlay, refresh, drain or slice is active.
		if (AppSettings.IsOverlayShown || AppSettings.GetIsRefreshing() || AppSettings.IsDrainEnabled || AppSettings.isSliceActive)
		{
			return;
		}

		if (GetActiveSupport() == null)
		{
			PrepareSupport();
		}

		Vector3 center = GetModel().GetSecondaryBox().GetCenter();
		// Each loaded model gets its own offset, e.g. index 2 gives 0.02 + 2 × 0.005 = 0.03.
		float height = 0.02f + AppSettings.LoadedModels.IndexOf(GetModel()) * 0.005f;

		Matrix4.CreateTranslation(center.X, center.Y, height);
		Matrix4.CreateTranslation(-center.X, -center.Y, -height);
	}

	/// <summary>The model hands its matrix to its children here; a rotation rebuilds the support texture.</summary>
	public override void ApplyMatrix(Matrix4 matrix, bool force) => UpdateTransform(matrix, force);

	public void UpdateTransform(Matrix4 movedMatrix, bool forceRebulidSupport)
	{
		// A rebuild needs an existing support and either a non-zero rotation or a forced request.
		if (GetActiveSupport() != null)
		{
			RotationMatrix sourceBuffer = movedMatrix.GetRotation(true);

			bool movingDetected = sourceBuffer.GetX() != 0f || sourceBuffer.GetY() != 0f || sourceBuffer.GetZ() != 0f;
			if (movingDetected || forceRebulidSupport)
			{
				PrepareSupport();
			}
		}
	}
	/// <summary>
	/// Renders the model's top-down silhouette (the area the inkjet support fills under it) into the
	/// support texture: 512 pixels wide with a 5-pixel border, the height following the model's
	/// footprint, support-coloured where the model is and clear elsewhere.
	/// </summary>
	private void PrepareSupport()
	{
		const int width = 512;
		const int border = 5;
		BoundingBox box = GetModel().GetSecondaryBox();
		float sizeX = box.GetMax().X - box.GetMin().X;
		float sizeY = box.GetMax().Y - box.GetMin().Y;
		if (sizeX <= 0f || sizeY <= 0f)
		{
			return;
		}
		int height = (int)(sizeY / sizeX * (width - 2 * border)) + 2 * border;
		byte[] mask = GetModel().RenderBitmap(width, border, true, false);
		SkiaSharp.SKColor color = AppSettings.GetSettings().NodeColor;
		byte[] rgba = new byte[mask.Length * 4];
		for (int i = 0; i < mask.Length; i++)
		{
			if (mask[i] == 0)
			{
				continue;
			}
			rgba[i * 4] = color.Red;
			rgba[i * 4 + 1] = color.Green;
			rgba[i * 4 + 2] = color.Blue;
			rgba[i * 4 + 3] = color.Alpha;
		}
		GlTexture texture = GetActiveSupport() ?? new GlTexture(nameof(InkjetSupport));
		texture.LoadRaw(rgba, width, Math.Min(height, mask.Length / width), BufferFlags.Rgba);
		SetActiveSupport(texture);
	}
}
