using FCore.fobject;
using SkiaSharp;

/// <summary>
/// Draws models into a picture without a window, for the top-view export, the side-view pictures and the
/// footprint bitmap of a part: a camera (SetCameraData / SetupView or FitToBounds), a background, the models,
/// their labels, then GetSnapShot. It draws with the CPU Rasterizer, so it needs no GL context.
/// </summary>
internal sealed class OffscreenRenderer : IDisposable
{
    private readonly Rasterizer rasterizer;

    /// <param name="width">Picture width in pixels.</param>
    /// <param name="height">Picture height in pixels.</param>
    /// <param name="parallel">Rasterize triangles on several threads.</param>
    public OffscreenRenderer(int width, int height, bool parallel)
    {
        Width = width;
        Height = height;
        rasterizer = new Rasterizer(width, height, parallel);
    }

    public int Width { get; }

    public int Height { get; }

    /// <summary>Places the camera at position looking at target, with the view kind and the visible width in mm.</summary>
    public void SetCameraData(Vector33 position, Vector33 target, LayoutMode mode, float viewWidth)
    {
        rasterizer.SetCamera(ToVector3(position), ToVector3(target), mode, viewWidth);
    }

    public void SetupView(Vector33 position, Vector33 target, LayoutMode mode, float viewWidth)
    {
        SetCameraData(position, target, mode, viewWidth);
    }

    /// <summary>Moves a perspective camera back until the whole box is in the picture.</summary>
    public void FitToBounds(BoundingBox2 bounds)
    {
        rasterizer.FitCameraToBounds(new BoundingBox(bounds.GetMin(), bounds.GetMax()));
    }

    /// <summary>Fills the picture with the colour (alpha 0 when transparent) and clears the depth buffer.</summary>
    public void SetBackgroundColor(SKColor color, bool transparent, byte[] buffer)
    {
        rasterizer.FillPixels(color, transparent, buffer);
        rasterizer.ResetDepth();
    }

    public void DrawBackground(SKColor color, bool transparent, byte[] buffer)
    {
        SetBackgroundColor(color, transparent, buffer);
    }

    /// <summary>Draws every following triangle flat in this colour, without shading.</summary>
    public void Clear(SKColor color)
    {
        rasterizer.SetOverrideColor(color);
    }

    /// <summary>Centres the drawn content in the picture over the background colour.</summary>
    public void ApplyBackgroundColor(SKColor color, bool transparent)
    {
        rasterizer.CenterContent(color, transparent);
    }

    /// <summary>
    /// Draws a part: its own meshes and, with showChildren, the meshes of its attached objects (supports ...);
    /// without showAttached the support base (raft, feet connector) is left out.
    /// </summary>
    public void SetDrawObject(ObjectGroup group, bool showChildren, bool showAttached)
    {
        if (group == null)
        {
            return;
        }
        foreach (MeshModel mesh in group.GetOwnMeshes())
        {
            DrawMesh(mesh);
        }
        if (showChildren)
        {
            foreach (MeshModel mesh in group.GetChildMeshes(!showAttached))
            {
                DrawMesh(mesh);
            }
        }
    }

    public void DrawObject(ObjectGroup group, bool showChildren, bool showAttached)
    {
        SetDrawObject(group, showChildren, showAttached);
    }

    /// <summary>Draws a linked copy in the linked-copy colour.</summary>
    public void SetDrawObject(FLinkedCopy copy)
    {
        if (copy != null)
        {
            rasterizer.DrawLinkedCopy(copy);
        }
    }

    /// <summary>Draws a label bitmap centred on a point in the scene; trim keeps it inside the picture.</summary>
    public void SetBottomLeftStlName(Vector33 position, SKBitmap label, bool trim)
    {
        if (label != null)
        {
            rasterizer.DrawBitmapAt(ToVector3(position), label, trim);
        }
    }

    /// <summary>The picture as a bitmap.</summary>
    public SKBitmap GetSnapShot()
    {
        // Copied, so the bitmap stays valid after this renderer is disposed.
        using (SKBitmap view = rasterizer.ToBitmap())
        {
            return view.Copy();
        }
    }

    /// <summary>The raw pixels: one byte per pixel (the first channel) when firstChannelOnly, else four.</summary>
    public byte[] ToPng(bool firstChannelOnly)
    {
        return rasterizer.GetPixelData(firstChannelOnly);
    }

    public void Dispose()
    {
        rasterizer.Dispose();
    }

    private void DrawMesh(MeshModel mesh)
    {
        if (mesh == null)
        {
            return;
        }
        Vector33[] vertices = mesh.GetTransformedVertices();
        Triangle2[] triangles = mesh.GetTriangles();
        if (vertices == null || triangles == null || triangles.Length == 0)
        {
            return;
        }
        Vector3[] corners = new Vector3[triangles.Length * 3];
        for (int i = 0; i < triangles.Length; i++)
        {
            for (int k = 0; k < 3; k++)
            {
                corners[i * 3 + k] = ToVector3(vertices[triangles[i].Indices[k]]);
            }
        }
        rasterizer.DrawTriangles(corners, mesh.GetColor());
    }

    private static Vector3 ToVector3(Vector33 v)
    {
        return new Vector3(v.X, v.Y, v.Z);
    }
}
