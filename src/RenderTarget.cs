/*
 * Offscreen framebuffer for picking: the project's pick renderer draws into it, and each pixel is
 * read back as a packed uint id that can be looked up by point, by circle or by rectangle. Static
 * state shared by every instance hands out id ranges to pickable objects. Rebuilding reseeds that
 * range at random, bumps a generation counter and has the project refresh its ids before
 * rendering. The expected order is Allocate or Resize, which marks the target dirty, then
 * FlushIfDirty to render and read back, then queries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;

internal sealed class RenderTarget : IDisposable
{
    /// <summary>
    /// One packed id per pixel in row-major order at index y*width+x; _logValues holds the raw RGBA
    /// readback at 4 bytes per pixel.
    /// </summary>
    private uint[] _values;
    private byte[] _logValues;
    public int width;
    public int height;
    private bool _dirty;

    /// <summary>
    /// A value of -1 means no GL objects exist yet, and Dispose checks fbo against it.
    /// </summary>
    private int fbo = -1;
    private int depthStencilBuffer = -1;
    private int colorBuffer = -1;

    public RenderTarget()
    {

    }

    public static uint DefaultChannel = 11;
    /// <summary>
    /// Start of the next unassigned id, shared by all instances because it is static.
    /// </summary>
    private static uint nextColorID = 1000;
    public static uint generation = 1;
    /// <summary>
    /// Gives the object the current id as its mask and advances by the object's GetPickId count;
    /// for example, at 1000 with a count of 3 the mask is 1000 and the next id is 1003. It then
    /// stamps the current generation.
    /// </summary>
    public static void WriteState(IPickable bim)
    {
        bim.SetPickMask(RenderTarget.nextColorID);
        nextColorID = nextColorID + (uint)bim.GetPickId();
        bim.SetPickFlags(RenderTarget.generation);
    }

    /// <summary>Hands out count consecutive ids from the current range and returns the first.</summary>
    public static uint ReserveIds(int count)
    {
        // With nextColorID at 1000 and a count of 5, this returns 1000 and leaves 1005 for the
        // next caller.
        uint first = RenderTarget.nextColorID;
        nextColorID = nextColorID + (uint)count;
        return first;
    }

    /// <summary>
    /// Reads the next id without consuming it.
    /// </summary>
    public static uint GetSeed()
    {
        return RenderTarget.nextColorID;
    }

    /// <summary>
    /// Moves the id base to a random value from RandomUtils between 1000 and 1000000, and raises
    /// the generation so that flags stamped earlier no longer match.
    /// </summary>
    private static void NextIDBaseNumber()
    {
        RenderTarget.nextColorID = 1000;
        RenderTarget.nextColorID = (uint)RandomUtils.RandomInt(1000, 1000000);
        RenderTarget.generation = RenderTarget.generation + 1;
    }
    /// <summary>
    /// Frees any earlier GL objects and resizes both arrays. It creates a framebuffer with an RGBA8
    /// color renderbuffer and a depth24/stencil8 renderbuffer, then marks the target dirty so the
    /// next flush renders at the new size.
    /// </summary>
    public void Allocate(int x, int y)
    {
        // The caller's framebuffer binding is saved here and restored at the end, so allocating
        // doesn't change what is bound.
        int keepFrameBuffer = AppStartup.GetThemeManager().GetInteger(GetPName.FramebufferBinding);
        this.Dispose();
        width = x;
        height = y;
        _values = new uint[width * height];
        _logValues = new byte[width * height * 4];
        AppStartup.GetThemeManager().GenFramebuffers(1, out fbo);
        AppStartup.GetThemeManager().BindFramebuffer(FramebufferTarget.Framebuffer, fbo);
        AppStartup.GetThemeManager().GenRenderbuffers(1, out colorBuffer);
        AppStartup.GetThemeManager().BindRenderbuffer(RenderbufferTarget.Renderbuffer, colorBuffer);
        AppStartup.GetThemeManager().RenderbufferStorage(RenderbufferTarget.Renderbuffer, RenderbufferFormat.Rgba8, width, height);
        AppStartup.GetThemeManager().FramebufferRenderbuffer(FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0, RenderbufferTarget.Renderbuffer, colorBuffer);

        AppStartup.GetThemeManager().GenRenderbuffers(1, out depthStencilBuffer);
        AppStartup.GetThemeManager().BindRenderbuffer(RenderbufferTarget.Renderbuffer, depthStencilBuffer);
        AppStartup.GetThemeManager().RenderbufferStorage(RenderbufferTarget.Renderbuffer, RenderbufferFormat.Depth24Stencil8, width, height);
        AppStartup.GetThemeManager().FramebufferRenderbuffer(FramebufferTarget.Framebuffer, FramebufferAttachment.DepthStencilAttachment, RenderbufferTarget.Renderbuffer, depthStencilBuffer);
        AppStartup.GetThemeManager().BindRenderbuffer(RenderbufferTarget.Renderbuffer, 0); // unbind it
        AppStartup.GetThemeManager().BindFramebuffer(FramebufferTarget.Framebuffer, keepFrameBuffer);
        MarkDirty();
    }

    /// <summary>
    /// Coordinates out of range return uint.MaxValue. Otherwise, on a 4-pixel-wide target, pixel
    /// (1,2) reads index 2*4+1=9.
    /// </summary>
    public uint GetPixel(int x, int y)
    {
        if (x >= width || y >= height || y < 0 || x < 0)
        {
            return uint.MaxValue;
        }

        int i = y * width + x;
        return _values[i];
    }

    /// <summary>
    /// Scans the 2r by 2r box running from x-r to x+r-1 and keeps in-bounds pixels whose squared
    /// distance is strictly below r*r. For r=2 at (10,10), (9,9) at distance² 2 is kept and (8,10)
    /// at distance² 4 is not; r=0 yields an empty list. The list can repeat ids.
    /// </summary>
    public List<uint> CollectNeighbors(int x, int y, int r, SelectionTracker currentThread, bool onlyNext)
    {
        List<uint> aroundIds = new List<uint>();
        int diameter = 2 * r;
        int span = 2 * r;
        int startX = x - r;
        int startY = y - r;
        int selectionR = r * r;
        for (int i = startX; i < startX + diameter; i++)
        {
            for (int j = startY; j < startY + span; j++)
            {
                if (i >= 0 && j >= 0 && i <= width - 1 && j <= height - 1)
                {
                    int index = j * width + i;
                    uint elementCut = _values[index];
                    // When onlyNext is set and a tracker is given, ids already tracked are
                    // skipped, and each id that is added becomes tracked.
                    if (!onlyNext || currentThread == null || !currentThread.IsTracked(elementCut))
                    {
                        if ((i - x) * (i - x) + (j - y) * (j - y) < selectionR)
                        {
                            aroundIds.Add(elementCut);
                            if (currentThread != null) {
                                currentThread.TrackObject(elementCut);
                            }
                        }
                    }

                }
            }
        }

        return aroundIds;
    }

    /// <summary>
    /// The width and height parameters shadow the fields, so this.width serves for clamping and for
    /// the row stride sx.
    /// </summary>
    public HashSet<uint> GetRegionValues(int x, int y, int width, int height)
    {
        // Negative extents are flipped by moving the origin; for example, x=10 with width=-4
        // becomes x=6 with width=4.
        if (height < 0)
        {
            y += height;
            height *= -1;
        }
        if (width < 0)
        {
            x += width;
            width *= -1;
        }

        if (x < 0)
        {
            x = 0;
        }
        if (y < 0)
        {
            y = 0;
        }
        // A rectangle wholly past the edge ends with a width or height of zero or less, so the
        // loops don't run and the set is empty.
        if (x + width > this.width)
        {
            width = this.width - x;
        }
        if (y + height > this.height)
        {
            height = this.height - y;
        }

        int sx = this.width;
        // A HashSet returns each distinct id in the region once.
        HashSet<uint> aroundIds = new HashSet<uint>();
        for (int i = x; i < x + width; i++)
        {
            for (int j = y; j < y + height; j++)
            {
                int index = j * sx + i;
                aroundIds.Add(_values[index]);
            }
        }
        return aroundIds;
    }

    /// <summary>
    /// Reallocates only on a size change, so an unchanged size keeps the current ids and the dirty
    /// state.
    /// </summary>
    public void Resize(int x, int y)
    {
        if(width != x || height != y)
        {
            Allocate(x, y);
        }
    }

    private void RebuildTexture()
    {
        // The ids are reseeded and the project's pick ids refreshed before rendering, so the drawn
        // colors use the new range.
        NextIDBaseNumber(); // Add key to the ID generation, which is based on this random number
        AppStartup.GetMainWindow().currentProject.UpdatePickIds();
        int keepFrameBuffer = AppStartup.GetThemeManager().GetInteger(GetPName.FramebufferBinding);
        // The busy flag is saved and forced on during the pick pass, then restored afterwards.
        bool keepLed = SceneState.isBusyFlag;
        SceneState.isBusyFlag = true;
        AppStartup.GetThemeManager().BindFramebuffer(FramebufferTarget.Framebuffer, fbo);
        // Clearing to opaque white makes empty pixels pack to 0xFFFFFFFF, the same as GetPixel's
        // out-of-range value uint.MaxValue.
        AppStartup.GetThemeManager().ClearColor(1f, 1f, 1f, 1f);
        AppStartup.GetThemeManager().Clear(ClearMask.ColorBufferBit | ClearMask.DepthBufferBit | ClearMask.StencilBufferBit);
        RenderQueue.End();
        SceneState.EnableSliceLock();
        SceneState.NotifyObjectsSaved();
        SceneState.DisableSliceLock();
        SceneState.NotifyExtraObjectsChanged();
        // Existing picks on the selection, markers, labels and pickables are cleared before the
        // pick render.
        if (SceneState.objectSelection.GetCount() > 0)
        {
            SceneState.objectSelection.ClearPicks(true);
        }
        if (AppStartup.GetMainWindow().currentProject.markers.GetCount() > 0)
        {
            AppStartup.GetMainWindow().currentProject.markers.ClearPick();
        }
        if (AppStartup.GetMainWindow().currentProject.labels.GetCount() > 0)
        {
            AppStartup.GetMainWindow().currentProject.labels.ClearPicks();
        }
        if (AppStartup.GetMainWindow().currentProject.pickables.Count > 0)
        {
            AppStartup.GetMainWindow().currentProject.pickables.ForEach((each) => each.ClearPick());
        }
        AppStartup.GetMainWindow().currentProject.GetPickRenderer().Render(width, height, AppStartup.GetMainWindow().currentProject.GetCamera(), true);
        AppStartup.GetThemeManager().ReadBuffer(ReadBufferMode.ColorAttachment0);

        AppStartup.GetThemeManager().ReadPixels(0, 0, width, height, BufferFlags.Rgba, PixelType.UnsignedByte, _logValues);

        // Packs the four bytes little-endian with R lowest; for example, R=0xE8, G=0x03, B=0, A=0
        // gives 1000.
        for (int i = 0; i < _values.Length; i++)
        {
            _values[i] = _logValues[i * 4] + (((uint)_logValues[i * 4 + 1]) << 8) + (((uint)_logValues[i * 4 + 2]) << 16)
                    + (((uint)_logValues[i * 4 + 3]) << 24);
        }
        AppStartup.GetThemeManager().BindFramebuffer(FramebufferTarget.Framebuffer, keepFrameBuffer);

        SceneState.isBusyFlag = keepLed;
        // RenderQueue is restarted only when the anti-aliasing setting is nonzero.
        if ((int)SceneState.GetSettings().AntiAliasingInterface != 0)
        {
            RenderQueue.Begin();
        }
        _dirty = false;
    }

    public void MarkDirty()
    {
        _dirty = true;
    }

    /// <summary>
    /// Rebuilds only when marked dirty, so repeated calls between changes do no GL work.
    /// </summary>
    public void FlushIfDirty()
    {
        if (!_dirty)
        {
            return;
        }
        RebuildTexture();
        _dirty = false;
    }

    public void SavePng()
    {
        // Splits each id into bytes through BitConverter and IPv4Address, writes three of them in
        // reversed octet order into BGRA, and forces alpha to 255 so the image is opaque.
        byte[] logValues = new byte[_values.Length * 4];
        for (int x = 0; x < _values.Length; x++)
        {
            IPv4Address octets = new IPv4Address(BitConverter.GetBytes(_values[x]));
            logValues[x * 4] = octets.Octet2;
            logValues[x * 4 + 1] = octets.Octet1;
            logValues[x * 4 + 2] = octets.Octet0;
            logValues[x * 4 + 3] = Convert.ToByte(255);
        }
        using (var img = DrawingHelpers.CreateBitmapFromPixels(logValues, width, height, SKColorType.Bgra8888))
        {
            // Flipped because GL readback stores the bottom row first.
            DrawingHelpers.FlipVertical(img);
            // Writes to a file on the desktop, and FileMode.Create replaces any file already
            // there.
            using (var smig = new FileStream(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + FileSystemHelper.GetSeparator() + EncodedStringTable.LookupString(-2032601622), FileMode.Create))
            {
                img.Encode(SKEncodedImageFormat.Png, 100).SaveTo(smig);
            }
        }
    }

    public void Dispose()
    {
        // GL objects are deleted only when a framebuffer was created.
        if (fbo != -1)
        {
            AppStartup.GetThemeManager().DeleteFramebuffer(fbo);
            AppStartup.GetThemeManager().DeleteRenderbuffer(depthStencilBuffer);
            AppStartup.GetThemeManager().DeleteRenderbuffer(colorBuffer);
        }
    }
}
