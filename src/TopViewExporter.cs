/*
 * Renders the scene's parts and linked copies to SkiaSharp bitmaps through an OffscreenRenderer.
 * When the element is changed, it saves a labelled top view as a PNG. RenderFullView draws every
 * sliceable part, window part and sliceable linked copy from above with a numbered name label.
 * RenderViewport frames the scene or the build volume from one of six sides, and RenderObjects
 * fits either the whole scene or a single group. The one-line public methods forward to these
 * three, and each render creates and disposes its own renderer, so no drawing state carries over
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SkiaSharp;
using FCore.objects;
using FCore.fobject;

[ToolbarHint("Top view", CommandCategory.File, "Export your build platform as a topview (.png) with part names. Can be used in post production", 0)]
internal sealed class TopViewExporter : ElementBase2
{
    // Names the registry's callers use (CommandRegistry.adXX).
    public SKBitmap RenderGroupImage(int width, int height, bool isTransparent, SKColor specColor, bool drawWatermark, ObjectGroup stlObj) => RenderObjects(width, height, isTransparent, specColor, drawWatermark, stlObj);

    public SKBitmap RenderTopView() => RenderFullView();

    // Names the export writers use (AppHost.Renderer: PrintJob's preview and view files, ModelExporter's thumbnails).
    public SKBitmap GetPreview(int width, int height, bool isTransparent, SKColor specColor, bool drawWatermark, ObjectGroup stlObj) => RenderObjects(width, height, isTransparent, specColor, drawWatermark, stlObj);

    // The name the slice session's job preview uses (AppHost.ImageUtils).
    public SKBitmap CreatePreviewBitmap(int width, int height, bool isTransparent, SKColor specColor, bool drawWatermark, ObjectGroup stlObj) => RenderObjects(width, height, isTransparent, specColor, drawWatermark, stlObj);

    public SKBitmap RenderImage(int width, int height, bool isTransparent, SKColor specColor, bool drawWatermark, ObjectGroup stlObj) => RenderObjects(width, height, isTransparent, specColor, drawWatermark, stlObj);

    /// <summary>
    /// Only this alias takes a LayoutMode and fitBuildVolume; the aliases that take an ObjectGroup
    /// frame by object bounds instead.
    /// </summary>
    public SKBitmap GetView(int width, int height, LayoutMode type, bool isTransparent, SKColor specColor, bool drawWatermark, bool fitBuildVolume) => RenderViewport(width, height, type, isTransparent, specColor, drawWatermark, fitBuildVolume);

    public SKBitmap GetTopViewWithNames() => RenderFullView();

    /// <summary>The critical-area highlight the part drawing (ObjectGroup) sets: the draw sink's blend mode, as its twin RenderContext sets it.</summary>
    public void SetHighlightMode(int mode) => AppHost.GetDrawCommandSink().SetBlendMode(mode);

    public TopViewExporter() : base(EncodedStringTable.LookupString(-2032531794))
    {
        SetCategory(EncodedStringTable.LookupString(-2032500149));
        SetDescription(EncodedStringTable.LookupString(-2032500052));
        SetElementType(typeof(TriangleDemoSetup));
        SetModified(true);
        SetHelpText(LocalizedStrings.LocalizedText2032478615());
    }

    public override string GetTag() => LocalizedStrings.LocalizedText2032500149();
    public override string GetDescription() => LocalizedStrings.LocalizedText2032500052();

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // The image is rendered before any dialog appears; a null result returns without showing
        // one.
        var bm = RenderFullView();

        if (bm == null)
            return;

        using (IReportWriter sfd = AppStartup.dialogFactory.CreateSaveDialog())
        {
            sfd.Append(EncodedStringTable.LookupString(-2032512729), EncodedStringTable.LookupString(-2032651123));
            sfd.SetName(EncodedStringTable.LookupString(-2032643367));
            // The file is written only when IsOpen returns true; otherwise the rendered bitmap is
            // not saved.
            if (sfd.IsOpen())
            {
                // FileMode.Create overwrites an existing file at the chosen path, and the using
                // declaration closes the stream when this block ends.
                using var stream = new FileStream(sfd.GetName(), FileMode.Create);

                // PNG is lossless, so the quality value of 100 does not lower the image fidelity.
                bm.Encode(SKEncodedImageFormat.Png, 100).SaveTo(stream);

                AppStartup.GetErrorLogger().ShowMessage(LocalizedStrings.LocalizedText2322() + EncodedStringTable.LookupString(-2032513939) + sfd.GetName());
            }
        }
    }

    public SKBitmap RenderFullView()
    {
        // The longer machine side gets 1920 pixels and the other side is scaled by the machine
        // aspect, then truncated. Example: SizeX 200 and SizeY 125 give 1920 x 1200. SizeX 120 and
        // SizeY 192 first give a height of 3072, which exceeds the width, so the height becomes
        // 1920 and the width 1200.
        int pictureWidth = 1920;
        int pictureHeight = (int)(1920f * SceneState.GetMachine().SizeY / SceneState.GetMachine().SizeX);
        if (pictureHeight > pictureWidth)
        {
            pictureHeight = 1920;
            pictureWidth = (int)(1920f * SceneState.GetMachine().SizeX / SceneState.GetMachine().SizeY);
        }

        // Size passed to CreateLabelBitmap for every name label.
        var size = 36;
        SKBitmap bm = null;
        using (var ds = new OffscreenRenderer(pictureWidth, pictureHeight, true))
        {
            // The camera sits 10000 units above the origin and looks down at it. The machine's
            // SizeX is passed as the width argument, the same kind of extent RenderViewport
            // passes, so the frame follows the bed aspect the pixel size was chosen from.
            ds.SetCameraData(new Vector33(0f, 0f, 10000f), Vector33.Zero, LayoutMode.Top, SceneState.GetMachine().SizeX);
            ds.SetBackgroundColor(SKColors.White, false, null);
            // One counter runs across both loops, starting at 0, so linked copies continue the
            // numbering after the parts.
            int partCounter = 0;
            foreach (ObjectGroup v in SceneState.GetSliceableParts(true).Concat(SceneState.GetWindowParts()))
            {
                ds.SetDrawObject(v, true, true);

                // Each label is the counter, a fixed separator string and the object name; the
                // label bitmap is disposed right after being passed to SetBottomLeftStlName.
                using (var bmp3 = DrawingHelpers.CreateLabelBitmap(size, partCounter.ToString() + EncodedStringTable.LookupString(-2032651134) + v.ObjectName))
                {
                    ds.SetBottomLeftStlName(v.GetPrimaryBounds().GetCenterPoint(), bmp3, true);
                }
                partCounter++;
            }
            foreach (FLinkedCopy v in SceneState.GetSliceableLinkedCopies())
            {
                ds.SetDrawObject(v);
                using (var bmp3 = DrawingHelpers.CreateLabelBitmap(size, partCounter.ToString() + EncodedStringTable.LookupString(-2032651134) + v.ObjectName))
                {
                    // Linked copies are anchored at the centre of CreateLabel(false), whereas
                    // parts are anchored at the centre of their primary bounds.
                    ds.SetBottomLeftStlName(v.CreateLabel(false).Center(), bmp3, true);
                }
                partCounter++;
            }
            // The snapshot is taken inside the using block, before the renderer is disposed.
            bm = ds.GetSnapShot();
        }


        return bm;
    }

    public SKBitmap RenderViewport(int width, int height, LayoutMode type, bool isTransparent, SKColor specColor, bool drawWatermark, bool fitBuildVolume)
    {
        List<ObjectGroup> windowParts = SceneState.GetWindowParts();
        // The framing bounds take all stlObjects plus the window parts, then are widened to
        // include all linked copies.
        var bd = new BoundingBox2(SceneState.stlObjects.Concat(windowParts).ToList(), true);
        var copyBounds = new BoundingBox2(SceneState.linkedCopies, true);
        bd.Include(copyBounds);

        // This camera distance of 1e7 units along the view axis is used by the six handled view
        // directions.
        float visualZ = 1e+07f;

        // With fitBuildVolume the scene bounds are discarded and the build volume becomes the
        // frame instead.
        if (fitBuildVolume)
        {
            // The build volume is centred on the origin in X and Y and stands on Z 0.
            Vector33 volume = SceneState.GetMachine().GetBuildVolume();
            bd = new BoundingBox2(new Vector33(-volume.X / 2f, -volume.Y / 2f, 0f), new Vector33(volume.X / 2f, volume.Y / 2f, volume.Z));
        }

        SKBitmap bm = null;
        using (var ds = new OffscreenRenderer(width, height, true))
        {
            // These defaults stay in effect for any LayoutMode other than the six handled below:
            // an X by Z extent, with the camera 10000 above the origin looking at the origin.
            float sizeX = bd.GetSize().X;
            float sizeY = bd.GetSize().Z;
            Vector33 position = new Vector33(0f, 0f, 10000f);
            Vector33 position2 = Vector33.Zero;

            // Top and Bottom look along Z at the XY centre of the bounds, from +1e7 or -1e7, and
            // aim at Z 0.
            if (type == LayoutMode.Top ||
                type == LayoutMode.Bottom)
            {
                sizeX = bd.GetSize().X;
                sizeY = bd.GetSize().Y;
                position = new Vector33(bd.GetCenterPoint().GetXY(), type == LayoutMode.Top ? visualZ : -visualZ);
                position2 = new Vector33(bd.GetCenterPoint().GetXY(), 0f);
            }
            else if (type == LayoutMode.Left || type == LayoutMode.Right)
            {
                sizeX = bd.GetSize().Y;
                sizeY = bd.GetSize().Z;
                position = new Vector33(type == LayoutMode.Left ? -visualZ : visualZ, bd.GetCenterPoint().Y, bd.GetCenterPoint().Z);
                position2 = new Vector33(0f, bd.GetCenterPoint().Y, bd.GetCenterPoint().Z);
            }
            else if (type == LayoutMode.Front || type == LayoutMode.Back)
            {
                sizeX = bd.GetSize().X;
                sizeY = bd.GetSize().Z;
                position = new Vector33(bd.GetCenterPoint().X, type == LayoutMode.Front ? -visualZ : visualZ, bd.GetCenterPoint().Z);
                position2 = new Vector33(bd.GetCenterPoint().X, 0f, bd.GetCenterPoint().Z);
            }

            // The horizontal extent is widened when the bounds are taller than the image aspect
            // allows, so both dimensions fit. Example: an 800 x 600 image with sizeX 100 and sizeY
            // 90 gives visibleY = 100*600/800 = 75. That is less than 90, so sizeX becomes
            // 90/75*100 = 120, and 120*600/800 = 90 covers the height exactly.
            float visibleY = sizeX * height / width;
            if (visibleY < sizeY)
            {
                sizeX = sizeY / visibleY * sizeX;
            }

            // The extent gets a 5% margin, so the content does not touch the image edges.
            ds.SetCameraData(position, position2, type, sizeX * 1.05f);
            ds.SetBackgroundColor(specColor, isTransparent, null);

            foreach (ObjectGroup v in SceneState.GetSliceableParts(true).Concat(windowParts))
            {
                ds.SetDrawObject(v, true, true);
            }

            foreach (FLinkedCopy v in SceneState.GetSliceableLinkedCopies())
            {
                ds.SetDrawObject(v);
            }

            bm = ds.GetSnapShot();
        }

        // The watermark is drawn on the returned bitmap after the renderer has been disposed.
        if (drawWatermark)
            DrawingHelpers.DrawCornerWatermark(bm);

        return bm;
    }

    public SKBitmap RenderObjects( int width, int height, bool isTransparent, SKColor specColor, bool drawWatermark, ObjectGroup stlObj )
    {
        // Without stlObj, the frame covers every stlObjects entry and window part, widened by all
        // linked copies; these lists are not limited to sliceable objects as in the other two
        // renders.
        List<ObjectGroup> objects = SceneState.stlObjects.Concat( SceneState.GetWindowParts() ).ToList();
        var bd = new BoundingBox2( objects, true );
        var copyBounds = new BoundingBox2( SceneState.linkedCopies, true );
        bd.Include( copyBounds );

        // A non-null stlObj replaces the frame with that group's secondary bounds; below, it also
        // becomes the only object drawn, and linked copies are skipped.
        if (stlObj != null)
        {
            bd = new BoundingBox2( stlObj.GetSecondaryBounds().GetMin(), stlObj.GetSecondaryBounds().GetMax() );
        }

        SKBitmap bm = null;
        using (var ds = new OffscreenRenderer( width, height, true ))
        {
            // FitToBounds derives the camera from the box here, unlike RenderViewport, which sets
            // the camera itself; no LayoutMode is chosen by this method.
            ds.FitToBounds( bd );
            ds.SetBackgroundColor( specColor, isTransparent, null );

            if (stlObj != null)
            {
                objects = new List<ObjectGroup> { stlObj };
            }

            foreach (var v in objects)
            {
                ds.SetDrawObject( v, true, true );
            }

            if (stlObj == null)
            {
                foreach (FLinkedCopy v in SceneState.linkedCopies)
                {
                    ds.SetDrawObject( v );
                }
            }

            // The background colour is applied again after all objects are drawn, just before the
            // snapshot is taken.
            ds.ApplyBackgroundColor( specColor, isTransparent );
            bm = ds.GetSnapShot();
        }

        if (drawWatermark)
            DrawingHelpers.DrawCornerWatermark( bm );

        return bm;
    }

}
