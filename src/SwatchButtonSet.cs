/*
 * Draws a 3 × 3 swatch button in the scene. The centre tile is textured with a text label, and
 * four side tiles and four corner tiles surround it, each tied to a colour id for hover and
 * picking. The first instance builds the nine tile transforms in the static SharedTiles list, and
 * each instance multiplies them by its own matrix. UpdateColors paints the tiles in shades of the
 * focus colour. ApplySelection draws the same tiles by id. Both read Transforms 0 to 8 and four
 * entries each from ShadeIds and TintIds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SkiaSharp;

internal sealed class SwatchButtonSet
{
    /// <summary>
    /// Filled in SharedTiles order: index 0 the centre, 1 to 4 the sides, 5 to 8 the corners.
    /// </summary>
    public List<Matrix42> Transforms = new List<Matrix42>();

    public Vector33 Anchor;

    public Matrix42 BaseTransform;

    public string Label;

    public ImageHolder Icon;

    public uint CurrentColorId;

    public List<uint> ShadeIds;

    public List<uint> TintIds;

    /// <summary>
    /// Static, so every instance shares these tiles; they are built only while the list is empty.
    /// </summary>
    public static List<Matrix42> SharedTiles = new List<Matrix42>();

    private static float tileScale = 0.7f;

    public SwatchButtonSet(Vector33 pos, string description, uint axismain, List<uint> axis1, List<uint> axis2, Matrix42 Mwt)
    {
        this.BaseTransform = Mwt;
        this.Label = description;
        this.Anchor = pos;
        this.Icon = this.CreateLabelIcon(40, description.ToUpper());
        this.CurrentColorId = axismain;
        this.ShadeIds = axis1;
        this.TintIds = axis2;
        if (SharedTiles == null || SharedTiles.Count == 0)
        {
            this.BuildSharedTiles();
        }

        if (SharedTiles == null)
        {
            return;
        }

        foreach (Matrix42 item in SharedTiles)
        {
            // Each shared tile is combined with Mwt, so the caller's matrix alone places the
            // button.
            this.Transforms.Add(item * Mwt);
        }
    }

    private void BuildSharedTiles()
    {
        // With tileScale 0.7 the border width num is 0.15 and the offset num2 is 0.075 + 0.35 =
        // 0.425. Half the centre tile plus half a border tile is 0.35 + 0.075 = 0.425, so the
        // tiles meet edge to edge and reach 0.5 from the centre.
        float num = (1f - tileScale) / 2f;
        float num2 = num / 2f + 0.5f * tileScale;
        // The order fixes the indices: the centre, then sides offset along −x, +y, +x and −y, then
        // the four corners.
        SharedTiles.Add(Matrix42.CreateScale(tileScale, tileScale, 1f));
        SharedTiles.Add(Matrix42.CreateScale(num, tileScale, 1f) * Matrix42.CreateTranslation(0f - num2, 0f, 0f));
        SharedTiles.Add(Matrix42.CreateScale(tileScale, num, 1f) * Matrix42.CreateTranslation(0f, num2, 0f));
        SharedTiles.Add(Matrix42.CreateScale(num, tileScale, 1f) * Matrix42.CreateTranslation(num2, 0f, 0f));
        SharedTiles.Add(Matrix42.CreateScale(tileScale, num, 1f) * Matrix42.CreateTranslation(0f, 0f - num2, 0f));
        SharedTiles.Add(Matrix42.CreateScale(num, num, 1f) * Matrix42.CreateTranslation(0f - num2, num2, 0f));
        SharedTiles.Add(Matrix42.CreateScale(num, num, 1f) * Matrix42.CreateTranslation(num2, num2, 0f));
        SharedTiles.Add(Matrix42.CreateScale(num, num, 1f) * Matrix42.CreateTranslation(num2, 0f - num2, 0f));
        SharedTiles.Add(Matrix42.CreateScale(num, num, 1f) * Matrix42.CreateTranslation(0f - num2, 0f - num2, 0f));
    }

    /// <summary>
    /// The centre uses the base colour, sides are 15 darker and corners 30 darker. The tile whose
    /// id equals HoveredId is brightened by 30. ShadeIds and TintIds each need four entries.
    /// </summary>
    public void UpdateColors()
    {
        SKColor sKColor = ColorPalette.GetFocusColor();
        SKColor sKColor2 = sKColor.Brighten(-15);
        SKColor sKColor3 = sKColor.Brighten(-30);
        uint ggp = AppStartup.GetMainWindow().SceneView.HoveredId;
        if (ggp == this.CurrentColorId)
        {
            sKColor = sKColor.Brighten(30);
        }

        // Only the centre tile is drawn textured, between Icon.Bind and Icon.Unbind.
        this.Icon.Bind(true);
        AppStartup.GetMainWindow().SceneView.canvasLayer.Draw(this.Transforms[0], sKColor.ToNormalizedRgba(), MeshDrawMode.Textured);
        this.Icon.Unbind();
        // Both branches below set color, so this first value is never drawn.
        SKColor color = sKColor2;
        for (int num = 1; num < 5; num++)
        {
            // ShadeIds[0] to [3] belong to side tiles 1 to 4; a hovered side is brightened by 30
            // from its darkened colour.
            if (ggp == this.ShadeIds[num - 1])
            {
                color = sKColor2.Brighten(30);
            }
            else
            {
                color = sKColor2;
            }

            AppStartup.GetMainWindow().SceneView.canvasLayer.Draw(this.Transforms[num], color.ToNormalizedRgba(), MeshDrawMode.Solid);
        }

        color = sKColor3;
        for (int num2 = 5; num2 < 9; num2++)
        {
            // TintIds[0] to [3] belong to corner tiles 5 to 8, in the same way.
            if (ggp == this.TintIds[num2 - 5])
            {
                color = sKColor3.Brighten(30);
            }
            else
            {
                color = sKColor3;
            }

            AppStartup.GetMainWindow().SceneView.canvasLayer.Draw(this.Transforms[num2], color.ToNormalizedRgba(), MeshDrawMode.Solid);
        }
    }

    public void ApplySelection()
    {
        // Uses the same id-to-tile mapping as UpdateColors, so the hover test there matches the
        // tile drawn here.
        AppStartup.GetMainWindow().SceneView.canvasLayer.DrawIndexed(this.Transforms[0], this.CurrentColorId);
        for (int i = 1; i < 5; i++)
        {
            AppStartup.GetMainWindow().SceneView.canvasLayer.DrawIndexed(this.Transforms[i], this.ShadeIds[i - 1]);
        }

        for (int j = 5; j < 9; j++)
        {
            AppStartup.GetMainWindow().SceneView.canvasLayer.DrawIndexed(this.Transforms[j], this.TintIds[j - 5]);
        }
    }

    public void ReleaseIcon()
    {
        // Safe to call when Icon is null; no method here creates the icon again.
        this.Icon?.Suspend();
    }

    private ImageHolder CreateLabelIcon(int nSize, string text)
    {
        nSize = 80;
        using SKBitmap sKBitmap = DrawingHelpers.CreateBlankBitmap(nSize, nSize);
        using SKCanvas gfx = new SKCanvas(sKBitmap);
        using SKPaint sKPaint = new SKPaint();
        sKPaint.IsAntialias = true;
        sKPaint.Color = ColorPalette.GetContrastTextColor(0.4f);
        sKPaint.Style = SKPaintStyle.Fill;
        SKFont sKFont = ColorPalette.ResolveFont(text);
        float size = sKFont.Size;
        // The size is restored afterwards so the font from ColorPalette.ResolveFont keeps its own size.
        sKFont.Size = 20f;
        DrawingHelpers.DrawCenteredText(gfx, new SKRect(0f, 0f, nSize, nSize), text, sKFont, sKPaint);
        sKFont.Size = size;
        // A new Guid after the looked-up prefix gives each icon a distinct name, even for equal
        // labels.
        return new ImageHolder(sKBitmap, EncodedStringTable.LookupString(-2032602642) + Guid.NewGuid().ToString());
    }
}
