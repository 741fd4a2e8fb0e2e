/*
 * Offscreen pick buffer: supports, support points and markers are drawn into a private
 * framebuffer, and one packed uint per pixel is kept in __fpixels for hit tests. Callers size it
 * with EnsureSize, request a redraw with MarkDirty and run it with RefreshIfDirty. GetPixel,
 * CollectNearby and GetPixelSet then read the stored values, which stay unchanged until the next
 * refresh. Resize and Render both save the current framebuffer binding and restore it afterwards.
 */
using System;
using System.IO;
using System.Collections.Generic;
using SkiaSharp;

internal sealed partial class RenderBuffer : IDisposable
{
    /// <summary>
    /// Row-major, width × height entries: pixel (x, y) sits at y * _width + x.
    /// </summary>
    private uint[] __fpixels;
    private byte[] __fbytes;

    private int _width, _height;

    /// <summary>
    /// Set by MarkDirty and cleared after Render; while true, RefreshIfDirty redraws.
    /// </summary>
    private bool _framebufferReady = false;

    private int _texture = -1, _depthTexture = -1, _fboHandle = -1;


    public RenderBuffer() { }

    /// <summary>
    /// Releases the old resources through Dispose first, then reallocates both arrays and builds
    /// the framebuffer with a colour attachment and a depth-stencil attachment at the new size.
    /// </summary>
    public void Resize(int w, int h)
    {
        int previousFramebuffer = AppHost.GetGraphics().GetProgramInfo(ProgramInfo.FramebufferBinding);

        Dispose();

        _width = w;
        _height = h;

        __fpixels = new uint[_width * _height];
        __fbytes = new byte[_width * _height * 4];

        AppHost.GetGraphics().QueryValue(1, out _fboHandle);

        AppHost.GetGraphics().BindTarget(FramebufferTarget.Framebuffer, _fboHandle);

        AppHost.GetGraphics().QueryInt(1, out _texture);

        AppHost.GetGraphics().UseProgram(ShaderProgram2.Renderbuffer, _texture);

        AppHost.GetGraphics().BindVertexBuffer(ShaderProgram2.Renderbuffer, VertexBinding.Rgba8, _width, _height);

        AppHost.GetGraphics().BindPipeline(FramebufferTarget.Framebuffer, PipelineState.ColorAttachment0, ShaderProgram2.Renderbuffer, _texture);

        AppHost.GetGraphics().QueryInt(1, out _depthTexture);

        AppHost.GetGraphics().UseProgram(ShaderProgram2.Renderbuffer, _depthTexture);

        AppHost.GetGraphics().BindVertexBuffer(ShaderProgram2.Renderbuffer, VertexBinding.Depth24Stencil8, _width, _height);

        AppHost.GetGraphics().BindPipeline(FramebufferTarget.Framebuffer, PipelineState.DepthStencilAttachment, ShaderProgram2.Renderbuffer, _depthTexture);

        AppHost.GetGraphics().UseProgram(ShaderProgram2.Renderbuffer, 0);

        AppHost.GetGraphics().BindTarget(FramebufferTarget.Framebuffer, previousFramebuffer);
    }

    /// <summary>
    /// Coordinates outside the buffer return uint.MaxValue instead of throwing.
    /// </summary>
    public uint GetPixel(int x, int y)
    {
        if (x >= _width || y >= _height || y < 0 || x < 0)
            return uint.MaxValue;
        int i;
        i = ((y * _width) + x);
        return __fpixels[i];
    }

    /// <summary>CollectNearby under the name the brush tool calls on the view's pick buffer (AppHost.ajpy().pdd.GetSelection()).</summary>
    public List<uint> abfl(int x, int y, int f, HighlightCollection highlights, bool skipHighlighted) => CollectNearby(x, y, f, highlights, skipHighlighted);

    /// <summary>
    /// Scans the 2f by 2f square from (x - f, y - f) and keeps in-bounds pixels strictly inside
    /// radius f. With f = 3 and x = 10, columns 7 to 12 are scanned, and column 7 on row y is
    /// dropped because 9 is not below 9. Each hit is also added to highlights, so with
    /// skipHighlighted a value already collected, here or in an earlier call, is not returned
    /// again.
    /// </summary>
    public List<uint> CollectNearby(int x, int y, int f, HighlightCollection highlights, bool skipHighlighted)
    {
        int x2, y2;
        uint pt;
        int offset = 2 * f;
        int max = 2 * f;
        int startX = x - f;
        int startY = y - f;

        int fSquared = f * f;
        List<uint> trues = new List<uint>();
        for (x2 = startX; x2 < startX + offset; x2++)
        {
            for (y2 = startY; y2 < startY + max; y2++)
            {
                if (x2 >= 0 && y2 >= 0 && x2 <= _width - 1 && y2 <= _height - 1)
                {
                    var i = ((y2 * _width) + x2);
                    pt = __fpixels[i];

                    if (skipHighlighted && highlights != null && highlights.Contains(pt)) continue;
                    if ((x2 - x) * (x2 - x) + (y2 - y) * (y2 - y) < fSquared)
                    {
                        trues.Add(pt);

                        if (highlights != null)
                            highlights.Add(pt);
                    }
                }
            }
        }

        return trues;
    }

    public System.Collections.Generic.HashSet<uint> GetPixelSet(int startx, int starty, int wx, int wy)
    {

        // A negative extent is flipped so the rectangle starts at its smaller corner: startx 10
        // with wx -4 becomes startx 6, wx 4.
        if (wy < 0)
        {
            starty += wy;
            wy *= -1;
        }
        if (wx < 0)
        {
            startx += wx;
            wx *= -1;
        }
        // The start is then clamped to 0, and the extent is cut at the right and bottom edges so
        // the loops stay inside the array.
        if (startx < 0)
        {
            startx = 0;
        }
        if (starty < 0)
        {
            starty = 0;
        }
        if (startx + wx > _width)
            wx = _width - startx;
        if (starty + wy > _height)
            wy = _height - starty;

        System.Collections.Generic.HashSet<uint> result = new System.Collections.Generic.HashSet<uint>();
        for (int x = startx; x < startx + wx; x++)
        {
            for (int y = starty; y < starty + wy; y++)
            {
                int i = ((y * _width) + x);
                result.Add(__fpixels[i]);
            };
        }

        return result;
    }

    /// <summary>
    /// Resizes only when a dimension differs, so repeated calls at the same size keep the existing
    /// buffer.
    /// </summary>
    public void EnsureSize(int w, int h)
    {
        if ((_width != w) || (_height != h))
        {
            Resize(w, h);
        }
    }

    private void Render()
    {
        AppHost.GetController().Scene.ResetBuffers();
        int previousFramebuffer = AppHost.GetGraphics().GetProgramInfo(ProgramInfo.FramebufferBinding);
        // Drain mode is forced on for the draw, and the earlier setting is restored at the end.
        bool wasDrainEnabled = AppSettings.IsDrainEnabled;
        AppSettings.IsDrainEnabled = true;

        AppHost.GetGraphics().BindTarget(FramebufferTarget.Framebuffer, _fboHandle);
        AppHost.GetGraphics().SetViewport(1f, 1f, 1f, 1f);
        AppHost.GetGraphics().SetProgram(ProgramHandle.ColorDepthStencilBuffer);

        // ScaleCache is shut down for the pick render and restarted at the end only when
        // AntiAliasingInterface is not 0.
        ScaleCache.Shutdown();
        AppSettings.LockSlice();
        AppSettings.RefreshModelBounds();
        AppSettings.UnlockSlice();
        AppSettings.ResetSupportObjects();
        if (AppSettings.ViewOptions.HelpPlaneCount() > 0) AppSettings.ViewOptions.RenderHelpPlanes(true);

        //draw supports
        if (AppHost.GetController().Scene.Supports.Count() > 0)
            AppHost.GetController().Scene.Supports.Render(Matrix4.None2, BitmapHelpers.ToNormalizedColor(SKColors.Gray));

        if (AppHost.GetController().Scene.SupportPoints.Count() > 0)
            AppHost.GetController().Scene.SupportPoints.Render(Matrix4.None2, BitmapHelpers.ToNormalizedColor(SKColors.Gray), 20);

        if (AppHost.GetController().Scene.Markers.Count > 0)
        {
            foreach (MarkerItem item in AppHost.GetController().Scene.Markers)
            {
                AppHost.GetController().Scene.DrawMarker(item.kind, item.identifier, item.GetScale(), false);
            }
        }

        AppHost.GetGraphics().SetBlend(BlendState.ColorAttachment0);
        AppHost.GetGraphics().WriteBuffer<byte>(0, 0, _width, _height, BufferFlags.Rgba, BufferAccess.UnsignedByte, __fbytes);

        //Convert Bytes to Uints 
        for (int i = 0; i < __fpixels.Length; i++)
        {
            // Packs the four bytes little-endian: bytes 0x11, 0x22, 0x33 and 0x44 give 0x44332211.
            __fpixels[i] = (uint)(__fbytes[i * 4] | (__fbytes[i * 4 + 1] << 8) | (__fbytes[i * 4 + 2] << 16) | (__fbytes[i * 4 + 3] << 24));
        };

        AppHost.GetGraphics().BindTarget(FramebufferTarget.Framebuffer, previousFramebuffer);
        AppSettings.IsDrainEnabled = wasDrainEnabled;

        if ((int)AppSettings.GetSettings().AntiAliasingInterface != 0)
            ScaleCache.Initialize();

        _framebufferReady = false;
    }

    public void MarkDirty()
    {
        _framebufferReady = true;
    }

    /// <summary>
    /// Redraws at most once per MarkDirty; later calls do nothing until the buffer is marked again.
    /// </summary>
    public void RefreshIfDirty()
    {
        if (_framebufferReady)
        {
            Render();
            _framebufferReady = false;
        }
    }

    /// <summary>
    /// Saves the current pick values as a PNG on the desktop. Each value's bytes are reordered into
    /// Bgra8888 with alpha forced to 255, and the rows are flipped before encoding.
    /// </summary>
    public void SaveToDesktop()
    {
        //Create a new bitmap
        byte[] bytes = new byte[__fpixels.Length * 4];
        for (int i = 0; i < __fpixels.Length; i++)
        {
            ByteQuad sep = new ByteQuad(BitConverter.GetBytes(__fpixels[i]));
            bytes[i * 4] = sep.Third;
            bytes[i * 4 + 1] = sep.Second;
            bytes[i * 4 + 2] = sep.First;
            bytes[i * 4 + 3] = 255;
        };

        SKBitmap bmp = BitmapHelpers.CreateBitmapFromBytes(bytes, _width, _height, SKColorType.Bgra8888);

        BitmapHelpers.FlipVertical(bmp);

        using FileStream outStream = new FileStream(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + FileUtils.GetDirectorySeparator() + ResourceStrings.GetString(1582394944), FileMode.Create);

        using var image = bmp.Encode(SKEncodedImageFormat.Png, 100);

        // save the data to a stream
        image.SaveTo(outStream);
    }

    /// <summary>
    /// Does nothing until Resize has created a framebuffer.
    /// </summary>
    public void Dispose()
    {
        if (_fboHandle != -1)
        {
            AppHost.GetGraphics().SetStencil(_fboHandle);
            AppHost.GetGraphics().SetFrontFace(_depthTexture);
            AppHost.GetGraphics().SetFrontFace(_texture);
        }
    }
}
