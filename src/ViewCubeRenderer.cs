/*
 * Draws a navigation cube in a scissored corner square and turns picked ids into view directions.
 * On first use, Draw builds six SwatchButtonSet faces and a blurred rounded-square image. It then
 * swaps in a small projection between SaveTransform and RestoreTransform and calls ApplySelection
 * or UpdateColors on each face. Axis arrows and labels are drawn only when isInverted is false.
 * ApplyDragOffset sums the anchors of faces owning an id, and Dispose2 releases faces, gizmo and
 * the static labels.
 */
using FCore.pelleria;
using SkiaSharp;

internal sealed partial class ViewCubeRenderer
{
	public ImageHolder CubeLabel;

    public bool b_motion;

    /// <summary>
    /// Cube side in pixels before scale; it also sizes the orthographic volume.
    /// </summary>
    float m_size = 150; // px

	float m_zDist = 3;

	List<SwatchButtonSet> m_members = [];

	ShapeRenderer m_lineGizmo = new (EncodedStringTable.LookupString(-2032602703));

    float m_lineLen = 1.5f;

    /// <summary>
    /// Inclusive id range; every id passed in FillMembers, 11 to 38, falls inside it.
    /// </summary>
    uint m_iMin = 11;
    uint m_iMax = 38;

    FCulture m_fculture = FCulture.en_GB;

    /// <summary>
    /// Static, so every renderer shares these labels, and Dispose2 on any one instance clears them.
    /// </summary>
    public static List<ImageHolder> s_axisLabels = [];

    public void Draw(int x, int y, float scale, bool isInverted)
	{
		if (SceneState.GetSettings().NavigatorType != NavigatorType.ViewCube)
			return;

		if (m_members.Count == 0)
			FillMembers();

		var s = (int)(m_size * scale);

		// Square of side s placed 10 px plus s left of and below (x, y). For (800, 600) at scale 1
		// it starts at (640, 440) with size 150.
		AppStartup.GetThemeManager().SetScissor(x - 10 - s, y - 10 - s, s, s);
		AppStartup.GetThemeManager().Disable(EnableCap.DepthTest);

        var v0 = SceneState.GetCurrentOffset();
        SceneState.GetCurrentScale();
        SceneState.SaveTransform();

        // The cube is pushed to z = -3, or to -3.5 in perspective.
        var z = -m_zDist;

        if (ViewHelper.IsOrthographic(SceneState.viewMode) || SceneState.viewMode == LayoutMode.User)
        {
	        var d = 0.0175f;
	        // The volume is 0.0175 × 150 = 2.625 units wide. It uses m_size rather than s, so
	        // scale changes only pixel size.
	        SceneState.SetCurrentScale(Matrix42.CreateOrthographic(d * m_size, d * m_size, -100, 10_000));
        }
        else
        {
	        z -= 0.5f;
	        // Aspect 1 matches the square scissor box.
	        SceneState.SetCurrentScale(Matrix42.CreatePerspectiveFieldOfView(45 * float.Pi / 180, 1, .1f, 10));
        }

        SceneState.SetCurrentOffset(new Matrix42(new Matrix32(v0)) * Matrix42.CreateTranslation(0, 0, z));

		foreach (var v in m_members)
		{
			if (isInverted)
				v.ApplySelection();
			else
				v.UpdateColors();
		}

		if (!isInverted)
		{
			// The backdrop quad is drawn only while the eye is above the target in Z.
			if (CubeLabel != null && SceneState.eyePosition.Z - SceneState.targetPosition.Z > 0f)
			{
				CubeLabel.Bind(true);

				// Scaled 1.4 and set at z -0.6, just below the cube's bottom face at -0.5.
				AppStartup.GetMainWindow().Viewport.QuadRenderer.Draw(Matrix42.CreateScale(1.4f) * Matrix42.CreateTranslation(0, 0, -0.6f));

				CubeLabel.Unbind();
			}
			draw_axes();
			draw_axis_labels();
		}

		SceneState.RestoreTransform();
		AppStartup.GetThemeManager().SetScissor(0, 0, x, y); // back to prev state
    }

    public void Activate()
	{
		b_motion = true;
	}
	public void Deactivate()
	{
		b_motion = false;
	}

	void draw_axes()
	{
		// Arrows are built once and cached in the gizmo, so later axis color changes are not
		// picked up.
		if (!m_lineGizmo.HasMainHandle())
		{
			// Starts at the cube corner; arrows of length 1.5 end at 1.0 on their axis.
			var origin = new Vector33(-0.5f);
			var arrows = new List<ArrowSegment>();

			arrows.Add(new ArrowSegment(origin, origin + new Vector33(m_lineLen, 0, 0), SceneState.GetSettings().XAxisColor, null, 1f, false, false));
			arrows.Add(new ArrowSegment(origin, origin + new Vector33(0, m_lineLen, 0), SceneState.GetSettings().YAxisColor, null, 1f, false, false));
			arrows.Add(new ArrowSegment(origin, origin + new Vector33(0, 0, m_lineLen), SceneState.GetSettings().ZAxisColor, null, 1f, false, false));

			m_lineGizmo.SetEdgeList(arrows);
		}

		m_lineGizmo.DrawMeshWithTransform(Matrix42.Identity, 10f);
	}

	void draw_axis_labels()
	{
		if (s_axisLabels.Count == 0)
		{
			string[] names =
			[
				EncodedStringTable.LookupString(-2032607268),
				EncodedStringTable.LookupString(-2032607276),
				EncodedStringTable.LookupString(-2032607700)
			];

			SKColor[] colors =
			[
				SceneState.GetSettings().XAxisColor,
				SceneState.GetSettings().YAxisColor,
				SceneState.GetSettings().ZAxisColor
			];

			for (var i = 0; i < names.Length; i++)
			{
				using var bitmap = DrawingHelpers.RenderTextImage(names[i], ColorPalette.GetFont(names[i]), 13f, SKColors.Transparent, colors[i], 0f, true);

				s_axisLabels.Add(new ImageHolder(bitmap, EncodedStringTable.LookupString(-2032602748) + names[i]));
			}
		}

		var height = 0.3f;
		var origin = new Vector33(-0.5f);

		for (var i = 0; i < s_axisLabels.Count; i++)
		{
			var label = s_axisLabels[i];
			// Keeps the image aspect: a 60 × 20 label at height 0.3 is 0.9 wide.
			var width = height * label.GetWidth() / label.GetHeight();

			var position = new Vector33(0f, 0f, 0.05f);
			// The X label sits at (-0.5 + 1.65, -0.5, -0.45) = (1.15, -0.5, -0.45). For Z, the
			// 0.05 lift is overwritten.
			position[i] = m_lineLen * 1.1f;
			position += origin;

			// Each label is rotated about Z by the angle between -Y and the view direction,
			// negated when the eye has negative X.
			var angle = MathUtil.AngleBetween(-Vector3D.UnitY, (SceneState.eyePosition - SceneState.targetPosition).Normalized());
			if (SceneState.eyePosition.X < 0f)
				angle *= -1f;

			var model = Matrix42.CreateScale(width, height, 1f)
			            * Matrix42.CreateRotationX(90f * MathUtil.DegToRad)
			            * Matrix42.CreateRotationZ(angle)
			            * Matrix42.CreateTranslation(position.X, position.Y, position.Z);

			label.Bind(true);
			AppStartup.GetMainWindow().Viewport.QuadRenderer.Draw(model);
			label.Unbind();
		}
	}

	public bool IsFaceVisible(uint o)
	{
		return m_iMin <= o && 
		       o <= m_iMax;
	}

    /// <summary>
    /// Each face whose face id, shade ids or tint ids contain a adds its anchor once. Id 31 is in
    /// the top, left and back tint lists, giving UnitZ - UnitX + UnitY before normalizing.
    /// </summary>
    public void ApplyDragOffset(uint a)
    {
		Vector33 v = Vector33.Zero;

		foreach (var f in m_members)
		{
			if (f.CurrentColorId == a)
			{
				v += f.Anchor;
				continue;
			}

			if (f.ShadeIds.Contains(a))
			{
				v += f.Anchor;
				continue;
			}
			if (f.TintIds.Contains(a))
			{
				v += f.Anchor;
			}
		}

		v.Normalize();
        // Orthographic modes reset the view before LookAlong.
        if (ViewHelper.IsOrthographic(SceneState.viewMode))
            AppHost.Viewport().ResetView();

        AppStartup.GetMainWindow().Viewport.LookAlong(v);
    }

    public void Dispose2()
	{
		foreach (var x in m_members)
		{
			x.ReleaseIcon();
		}

		m_members.Clear();

		m_lineGizmo?.End();

		foreach (var label in s_axisLabels)
		{
			label.End();
		}

		s_axisLabels.Clear();
	}

	void FillMembers()
    {
        m_fculture = SceneState.GetSettings().fculture;

    // Arguments: outward anchor, localized name, face id, shade ids, tint ids, and a placement
    // moving the face to ±0.5 on its axis.
    m_members.Add(new SwatchButtonSet(Vector33.UnitZ, LocalizedStrings.ResourceText0222(), 11,
		[30, 29, 28, 27], [31, 32, 33, 34],
		Matrix42.CreateTranslation(0, 0, 0.5f)));

    m_members.Add(new SwatchButtonSet(-Vector33.UnitZ, LocalizedStrings.BottomFaceText(), 12,
		[22, 19, 20, 21], [38, 37, 36, 35],
		Matrix42.CreateRotationX(180f * MathUtil.DegToRad) * Matrix42.CreateTranslation(0, 0, -0.5f)));

    m_members.Add(new SwatchButtonSet(-Vector33.UnitX, LocalizedStrings.ResourceText319(), 13,
		[26, 30, 23, 22], [31, 34, 38, 35],
		Matrix42.CreateRotationX(90f * MathUtil.DegToRad) * Matrix42.CreateRotationZ(-90f * MathUtil.DegToRad) * Matrix42.CreateTranslation(-0.5f, 0, 0)));

    m_members.Add(new SwatchButtonSet(Vector33.UnitX, LocalizedStrings.LocalizedText2012(), 14,
		[24, 28, 25, 20], [33, 32, 36, 37],
		Matrix42.CreateRotationX(90f * MathUtil.DegToRad) * Matrix42.CreateRotationZ(90f * MathUtil.DegToRad) * Matrix42.CreateTranslation(0.5f, 0, 0)));

    m_members.Add(new SwatchButtonSet(-Vector33.UnitY, LocalizedStrings.ResourceText021(), 15,
		[23, 27, 24, 19], [34, 33, 37, 38],
		Matrix42.CreateRotationX(90f * MathUtil.DegToRad) * Matrix42.CreateTranslation(0, -0.5f, 0)));

    m_members.Add(new SwatchButtonSet(Vector33.UnitY, LocalizedStrings.BackFaceText(), 16,
		[25, 29, 26, 21], [32, 31, 35, 36],
		Matrix42.CreateRotationX(90f * MathUtil.DegToRad) * Matrix42.CreateRotationZ(180f * MathUtil.DegToRad) * Matrix42.CreateTranslation(0, 0.5f, 0)));


        CubeLabel = init_gizmo(50);
	}

    ImageHolder init_gizmo(int s)
	{
		// Insets the rectangle 10 px from each edge and blurs with sigma 5. A 50 px image gets a
		// rectangle from 10 to 40.
		const float scte = 10;

		using var btm = DrawingHelpers.CreateBlankBitmap(s, s);

		using (var cnv = new SKCanvas(btm))
		using (var sdk = new SKPaint())
		{
			sdk.IsAntialias = true;

			// The color follows the theme at creation time only.
			if (ColorPalette.IsDarkTheme)
			{
				sdk.Color = new SKColor(200, 200, 200);
			}
			else
			{
				sdk.Color = new SKColor(50, 50, 50);
			}

			sdk.Style = SKPaintStyle.Fill;
			sdk.MaskFilter = SKMaskFilter.CreateBlur(SKBlurStyle.Normal, scte / 2);

			cnv.DrawRoundRect(new SKRoundRect(new SKRect(scte, scte, s - scte, s - scte)), sdk);
		}

		return new ImageHolder(btm, EncodedStringTable.LookupString(-2032602642) + Guid.NewGuid().ToString());
	}
}
