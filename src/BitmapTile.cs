/*
 * Wraps a raw BGRA bitmap as a texture that is drawn as a flat quad centred on the origin, can be
 * picked, highlighted and summarised into a JobDescriptor. DrawFrame has two modes chosen by
 * SceneState.isBusyFlag: when it is set, the quad goes into the pick pass tagged with the tile's
 * pick mask; otherwise the quad is drawn plainly, followed by an optional per-texel grid and a
 * selection rectangle. HasPick depends on the pick mask and pick flags, so both must be set before
 * picks are tested. UpdateData replaces the pixels but keeps the texture size fixed at
 * construction.
 */
using FClip;
using FCore;
using FCore.geometry;
using static Geometry;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class BitmapTile : ImageHolder, IPickable, IStepper
{
    /// <summary>Frees the tile's GL texture.</summary>
    public void ReleaseResources() => Dispose();

    // Queued on RenderQueue, a dropped tile deletes its texture on the GL thread.
    void IStepper.Begin() { }
    void IStepper.Process() { }
    void IStepper.End() => End();

    public SKColor Color;
    private bool enabled = true;
    public int Index = -1;
    public bool Mirrored = true;
    private Vector2 bottomLeft;
    private Vector2 bottomRight;
    private Vector2 topRight;
    private Vector2 topLeft;
    private bool highlighted;
    private uint pickMask;
    private uint pickFlags;

    /// <summary>
    /// data must hold width by height BGRA pixels; this width and height become the texture size
    /// that UpdateData later reuses. The base name is a looked-up prefix followed by the index, so
    /// index 3 appends "3".
    /// </summary>
    public BitmapTile(int width, int height, byte[] data, int index, SKColor color, bool mirrored)
      : base(EncodedStringTable.LookupString(-2032468713) + index.ToString())
    {
        SetSmoothing(false);
        SetWidth(width);
        SetHeight(height);
        Index = index;
        SetPixelated(true);
        Color = color;
        Mirrored = mirrored;
        LoadRaw(data, width, height, BufferFlags.Bgra);
    }

    public bool IsHighlighted()
    {
        return highlighted;
    }

    public void Highlight()
    {
        highlighted = true;
    }

    public void Unhighlight()
    {
        highlighted = false;
    }

    public void UpdateData(byte[] data, int index, SKColor color, bool mirrored)
    {
        // When textureId is -1 the whole update is skipped, so Index, Color and Mirrored also stay
        // unchanged.
        if (textureId == -1)
            return;
        Index = index;
        Color = color;
        Mirrored = mirrored;
        // Reuses the size from construction, so data must hold GetTextureWidth() by GetTextureHeight() pixels in BGRA.
        LoadRaw(data, GetTextureWidth(), GetTextureHeight(), BufferFlags.Bgra);
    }

    public uint GetPickMask()
    {
        return pickMask;
    }

    public void SetPickMask(uint mask)
    {
        pickMask = mask;
    }

    public uint GetPickFlags()
    {
        return pickFlags;
    }

    public void SetPickFlags(uint flags)
    {
        pickFlags = flags;
    }

    public int GetPickId()
    {
        return 2;
    }

    public bool HasPick(uint pick)
    {
        // Matches the half-open range [mask, mask + 2), because GetPickId is 2, so a mask of 10
        // accepts picks 10 and 11. The long casts stop mask + 2 from wrapping near uint.MaxValue.
        // A match counts only when the pick flags equal the current RenderTarget.generation.
        if (pick >= GetPickMask() && (long) pick < (long) GetPickMask() + GetPickId())
            return RenderTarget.generation == GetPickFlags();
        return false;
    }

    public void ClearPick()
    {
    }

    public void DrawFrame(float z, bool flipX, bool flipY, float width, float height, bool flag)
    {
        // flipY is inverted on entry, so passing false draws with a negative Y size and passing
        // true draws with a positive one.
        flipY = !flipY;
        BitmapTile tile = this;
        float sizeX = width;
        float sizeY = height;
        int signX = flipX ? -1 : 1;
        int signY = flipY ? -1 : 1;
        tile.Apply(true);
        Vector33 origin = new Vector33(0.0f, 0.0f, z);
        // In the busy pass the quad is drawn with the pick mask as its id, and neither the grid
        // nor the highlight is drawn afterwards.
        if (SceneState.isBusyFlag)
        {
            tile.SetPick();
            TriangleBatch.DrawIndexedMarker(origin, signX * sizeX, signY * sizeY, Vector33.UnitZ, tile.GetPickMask());
        }
        else
            TriangleBatch.DrawMarker(origin, signX * sizeX, signY * sizeY, Vector33.UnitZ);
        tile.Unbind();
        // The corners are centred on the origin and use the unsigned sizes, so flipping never
        // changes them; the grid below is laid out from these corners.
        tile.bottomLeft = new Vector2((-1f * sizeX) / 2f, (-1f * sizeY) / 2f);
        tile.bottomRight = new Vector2(sizeX / 2f, (-1f * sizeY) / 2f);
        tile.topRight = new Vector2(sizeX / 2f, sizeY / 2f);
        tile.topLeft = new Vector2((-1f * sizeX) / 2f, sizeY / 2f);
        if (!SceneState.isBusyFlag)
        {
            if (SceneState.viewMode == LayoutMode.peo || SceneState.viewMode == LayoutMode.peq)
            {
                // The grid appears only when gridExtent divided by one texel's width is below 250.
                // For example, SizeX 200 and zoom 0.5 give 150; with a texel width of 1 the ratio
                // is 150 and lines are drawn, while a texel width of 0.5 gives 300 and none are.
                // step is only ever 0 or 1.
                float gridExtent = 1.5f * SceneState.GetMachine().SizeX * SceneState.fixedViewZoom;
                float cellWidth = sizeX / tile.GetTextureWidth();
                float cellHeight = sizeY / tile.GetTextureHeight();
                float cellRatio = gridExtent / cellWidth;
                int step = 0;
                if (cellRatio < 250f)
                    step = 1;
                if (step > 0)
                {
                    // The grid lines are drawn between RenderQueue.End and Begin, at z + 0.001 so
                    // they sit just off the quad's plane.
                    RenderQueue.End();
                    // One vertical line is drawn per texel column, starting at the left edge. The
                    // loop stops before the width, so there is no line at the right edge, and the
                    // row loop likewise leaves out the top edge.
                    for (int index = 0; index < tile.GetTextureWidth(); index += step)
                        PathRenderer2.DrawLine(new Vector33(tile.bottomLeft.X + index * cellWidth, tile.bottomLeft.Y, z + 1f / 1000f), new Vector33(tile.bottomLeft.X + index * cellWidth, tile.topLeft.Y, z + 1f / 1000f), DrawingHelpers.ToNormalizedRgba(new SKColor((byte) 100, (byte) 100, (byte) 100)));
                    for (int index = 0; index < tile.GetTextureHeight(); index += step)
                        PathRenderer2.DrawLine(new Vector33(tile.bottomLeft.X, tile.bottomLeft.Y + index * cellHeight, z + 1f / 1000f), new Vector33(tile.bottomRight.X, tile.bottomLeft.Y + index * cellHeight, z + 1f / 1000f), DrawingHelpers.ToNormalizedRgba(new SKColor((byte) 100, (byte) 100, (byte) 100)));
                    RenderQueue.Begin();
                }
            }
            // The selection rectangle is drawn only in the normal pass and uses the full unsigned
            // size.
            if (tile.highlighted)
                ShapeRenderer.DrawRectangle(new Vector2(sizeX, sizeY), Vector33.Zero, DrawingHelpers.ToNormalizedRgba(SceneState.GetSettings().SelectionColor), 5f);
        }
    }

    /// <summary>
    /// Counts zero bytes into DarkPixelCount and non-zero bytes into LitPixelCount, and lists the distinct byte values
    /// in ascending order.
    /// </summary>
    public JobDescriptor BuildStats(byte[] data, float width, float height)
    {
        JobDescriptor stats = new JobDescriptor();
        stats.LayerIndex = Index;
        stats.WidthPixels = GetTextureWidth();
        stats.HeightPixels = GetTextureHeight();
        stats.WidthMm = width;
        stats.HeightMm = height;
        HashSet<byte> values = new HashSet<byte>();
        // Every byte is counted exactly once, so DarkPixelCount plus LitPixelCount always equals
        // data.Length.
        foreach (byte value in data)
        {
            if (!values.Contains(value))
                values.Add(value);
            if (value == 0)
                ++stats.DarkPixelCount;
            else
                ++stats.LitPixelCount;
        }
        // LitArea assumes square pixels of WidthMm / WidthPixels and ignores HeightMm. For
        // example, 100 mm over 200 pixels gives 0.5 mm per pixel, and 40 lit bytes then give 10
        // mm².
        float pixelSize = stats.WidthMm / (float) stats.WidthPixels;
        stats.LitArea = pixelSize * pixelSize * (float) stats.LitPixelCount;
        stats.PixelValues = string.Join(EncodedStringTable.LookupString(-2032505045), values.ToArray().OrderBy(id => id));
        return stats;
    }
}
