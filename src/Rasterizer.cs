/*
 * Renders meshes, lines, slice contours and bitmaps into a private BGRA byte buffer with a float
 * depth buffer, then exports the buffer as a SkiaSharp bitmap, a PNG file or raw bytes. SetCamera
 * must run before any drawing because it builds the view and projection matrices and the light
 * direction that every draw uses. Each mesh draw calls ApplyModelMatrix, projects and shades its
 * faces through DrawTriangle and FillTriangle or DrawLine, and then calls ResetTransform. Pixels
 * reach the buffers only through WritePixel, except in DrawBitmapAt and CenterContent. Parallel
 * drawing relies on four static locks, one for each screen quadrant.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using SkiaSharp;
using System.Runtime.InteropServices;
using System.IO;
using FCore.objects;
using FCore.fobject;

internal sealed class Rasterizer : IDisposable
{
    /// <summary>
    /// Sets up an image of width by height pixels. The image buffer starts as all-zero bytes, which
    /// is transparent black, and the depth buffer starts empty; parallel chooses Parallel.For or a
    /// plain loop in the batch draw methods.
    /// </summary>
    public Rasterizer(int width, int height, bool parallel = true)
    {
        Height = height;
        Width = width;
        halfHeight = Height / 2f;
        halfWidth = Width / 2f;
        // Integer centre lines used only to choose a quadrant lock; for a 101-pixel width the
        // split column is 50.
        centerRow = Height / 2;
        centerColumn = Width / 2;
        useParallel = parallel;
        depthBuffer = new float[width * height];
        ResetDepth();
        // Four bytes per pixel in B, G, R, A order, rows top to bottom, matching the Bgra8888
        // layout used by ToBitmap.
        ImageData = new byte[width * height * 4];
    }

    /// <summary>
    /// Static, so every Rasterizer instance shares the same four locks. Index 0 is the top-left
    /// quadrant, 1 bottom-left, 2 top-right and 3 bottom-right.
    /// </summary>
    private static object[] quadrantLocks = new[] { new object(), new object(), new object(), new object() };
    private int Height;
    private int Width;
    private int centerRow;
    private int centerColumn;
    private float halfWidth;
    private float halfHeight;
    /// <summary>
    /// One depth value per pixel. A smaller value is nearer; float.MaxValue marks a pixel that has
    /// not been drawn.
    /// </summary>
    private float[] depthBuffer;
    private byte[] ImageData;
    private bool useParallel;
    private Vector3 eye;
    private Vector3 target;
    private Matrix4 projection;
    private Matrix4 view;
    private Matrix4 modelViewProjection;
    private Vector3 lightColor;
    private Vector3 eyePosition;
    private Vector3 lightDirection;
    /// <summary>
    /// The light direction expressed in the current model space; ApplyModelMatrix and
    /// ResetTransform keep it consistent with modelViewProjection.
    /// </summary>
    private Vector3 currentLightDirection;
    private bool useOverrideColor;
    private SKColor overrideColor;
    /// <summary>
    /// A field rather than a local, so an up vector set by a Top or Bottom camera stays in effect
    /// for later SetCamera and FitCameraToBounds calls.
    /// </summary>
    private Vector3 up = Vector3.UnitZ;

    /// <summary>
    /// Paints every pixel of buffer, or of ImageData when buffer is null, with one colour;
    /// transparent forces alpha to 0 while keeping the RGB bytes. It does not touch the depth
    /// buffer.
    /// </summary>
    public void FillPixels(SKColor fill, bool transparent, byte[] buffer)
    {
        byte[] color = ImageData;
        if (buffer != null)
        {
            color = buffer;
        }

        for (int i = 0; i < color.Length / 4; i++)
        {
            color[i * 4 + 0] = fill.Blue;
            color[i * 4 + 1] = fill.Green;
            color[i * 4 + 2] = fill.Red;
            color[i * 4 + 3] = transparent ? (byte)0 : fill.Alpha;
        }
    }

    public void ResetDepth()
    {
        for (int p = 0; p < depthBuffer.Length; p++)
        {
            depthBuffer[p] = float.MaxValue;
        }
    }

    /// <summary>
    /// Builds the matrices for either a perspective camera or an orthographic camera whose visible
    /// width is viewWidth world units. The light always points from the target back toward the eye,
    /// so surfaces facing the camera are brightest.
    /// </summary>
    public void SetCamera(Vector3 position, Vector3 lookAt, ShadingMode mode, float viewWidth)
    {
        eye = position;
        target = lookAt;
        if (mode == ShadingMode.Perspective)
        {
            float aspect = (float)Width / Height;
            projection = Matrix4.CreatePerspectiveFieldOfView(0.62831855f, aspect, 1f, 10000f);
            view = Matrix4.LookAt(eye, target, up);
        }
        else
        {
            float sX = viewWidth;
            // Keeps the image aspect ratio: a viewWidth of 10 on a 200x100 image gives a visible
            // height of 5.
            float sY = sX * Height / Width;
            if (mode == ShadingMode.Top)
            {
                up = Vector3.UnitY;
            }
            if (mode == ShadingMode.Bottom)
            {
                up = -Vector3.UnitY;
            }

            projection = Matrix4.CreateOrthographic(sX, sY, -1000000f, 1000000f);
            view = Matrix4.LookAt(eye, target, up);
        }

        // Row-vector order is used: points are multiplied on the left, so view is applied before
        // projection.
        modelViewProjection = view * projection;
        lightColor = new Vector3(0.8f, 0.8f, 0.8f);
        eyePosition = eye;
        lightDirection = (eyePosition - target).Normalized();
        currentLightDirection = lightDirection;
    }

    /// <summary>
    /// Starts at corner 4, pushed one unit outward along the direction from the box centre, and
    /// steps back one unit at a time until all eight corners project inside the image. The camera
    /// state left behind is the one from the last passing SetCamera call.
    /// </summary>
    public void FitCameraToBounds(BoundingBox box)
    {
        Vector3[] pts = box.GetCorners();
        Vector3 offset = pts[4] - box.Center();
        offset.NormalizeFast();
        Vector3 pos = pts[4] + offset;
        Vector3 step = offset.Normalized();
        bool exit = false;
        while (!exit)
        {
            exit = true;
            SetCamera(pos, box.Center(), ShadingMode.Perspective, 1f);
            for (int i = 0; i < pts.Length; i++)
            {
                var tpt = Vector3.Zero2;
                Project(ref pts[i], out tpt);
                if (tpt.X < 0 || tpt.X > Width ||
                    tpt.Y < 0 || tpt.Y > Height)
                {
                    exit = false;
                    break;
                }
            }

            pos += step;
        }
    }

    public void SetOverrideColor(SKColor ambient)
    {
        useOverrideColor = true;
        overrideColor = ambient;
    }

    /// <summary>
    /// The model matrix is applied before view and projection. This is instance state, so every
    /// triangle drawn until ResetTransform uses it.
    /// </summary>
    public void ApplyModelMatrix(Matrix4 model)
    {
        Vector3 tmp;
        modelViewProjection = model * view * projection;
        // The light is moved into model space with the inverse matrix so dot products against
        // untransformed face normals stay correct.
        tmp = Vector3.TransformVector(lightDirection, model.Inverted());
        currentLightDirection = tmp.Normalized();
    }

    public void ResetTransform()
    {
        modelViewProjection = view * projection;
        currentLightDirection = lightDirection;
    }

    /// <summary>
    /// Multiplies point as a row vector by modelViewProjection, divides by w and maps the result to
    /// pixels. With a 200x100 image, NDC x 0.5 becomes 150, and NDC y 0.5 becomes 25 because screen
    /// y grows downward. Z is kept in NDC for depth tests.
    /// </summary>
    private void Project(ref Vector3 point, out Vector3 result)
    {
        result.X = point.X * modelViewProjection.Row0.X +
                   point.Y * modelViewProjection.Row1.X +
                   point.Z * modelViewProjection.Row2.X +
                   modelViewProjection.Row3.X;
        result.Y = point.X * modelViewProjection.Row0.Y +
                   point.Y * modelViewProjection.Row1.Y +
                   point.Z * modelViewProjection.Row2.Y +
                   modelViewProjection.Row3.Y;
        result.Z = point.X * modelViewProjection.Row0.Z +
                   point.Y * modelViewProjection.Row1.Z +
                   point.Z * modelViewProjection.Row2.Z +
                   modelViewProjection.Row3.Z;
        var w = point.X * modelViewProjection.Row0.W +
                point.Y * modelViewProjection.Row1.W +
                point.Z * modelViewProjection.Row2.W +
                modelViewProjection.Row3.W;
        result.X /= w;
        result.Y /= w;
        result.Z /= w;
        result.X = result.X * halfWidth + halfWidth;
        result.Y = halfHeight - result.Y * halfHeight;
    }

    /// <summary>
    /// Bresenham stepping between the projected end points: the longer axis advances every step and
    /// the shorter one advances when Numerator overflows. From (0,0) to (4,2) this plots (0,0),
    /// (1,1), (2,1), (3,2) and (4,2).
    /// </summary>
    public void DrawLine(ref Vector3 start, ref Vector3 end, ref Vector3 color)
    {
        Vector3 tmpA;
        Project(ref start, out tmpA);
        Vector3 tmpD;
        Project(ref end, out tmpD);
        int x1 = (int)tmpA.X;
        int y1 = (int)tmpA.Y;
        int x2 = (int)tmpD.X - x1;
        int y2 = (int)tmpD.Y - y1;
        int dx1 = 0;
        int dy1 = 0;
        int dx2 = 0;
        int dy2 = 0;
        int longest;
        // dx1/dy1 give the diagonal step; dx2/dy2 give the straight step along the dominant axis.
        if (x2 < 0) dx1 = -1;
        else if (x2 > 0) dx1 = 1;
        if (y2 < 0) dy1 = -1;
        else if (y2 > 0) dy1 = 1;
        if (x2 < 0) dx2 = -1;
        else if (x2 > 0) dx2 = 1;
        longest = Math.Abs(x2);
        int shortest = Math.Abs(y2);
        if (longest <= shortest)
        {
            longest = Math.Abs(y2);
            shortest = Math.Abs(x2);
            if (y2 < 0) dy2 = -1;
            else if (y2 > 0) dy2 = 1;
            dx2 = 0;
        }

        // Starting at half of longest centres the rounding, so diagonal steps fall midway along
        // each run.
        int Numerator = longest >> 1;
        float dz = tmpD.Z - tmpA.Z;
        float dx = tmpD.X - tmpA.X;
        float dy = tmpD.Y - tmpA.Y;
        var col = overrideColor;
        if (!useOverrideColor)
        {
            // Uses a screen-space perpendicular of the line as its normal, so the line's shade
            // depends on its on-screen direction relative to the light.
            Vector3 v2 = new Vector3(dy, -dx, 0);
            Vector3 v2n = v2.Normalized();
            col = ShadeColor(ref color, ref v2n);
        }

        for (int i = 0; i <= longest; i++)
        {
            float z;
            // Depth is interpolated from the pixel's position along x, or along y for nearly
            // vertical lines, so the division does not approach zero.
            if (Math.Abs(dx) > 0.1f) z = tmpA.Z + dz * (x1 - tmpA.X) / dx;
            else z = tmpA.Z + dz * (y1 - tmpA.Y) / dy;
            if (y1 >= 0 && y1 <= Height - 1 && x1 >= 0 && x1 <= Width - 1)
            {
                // Picks the quadrant lock. On a 100x80 image, pixel (60,50) has y ≥ 40 and x ≥ 50,
                // so it uses lock 3.
                int bi = (y1 >= centerRow ? 1 : 0) + (x1 < centerColumn ? 0 : 2);
                lock (quadrantLocks[bi])
                {
                    WritePixel(ref x1, ref y1, ref z, ref col);
                }
            }

            Numerator += shortest;
            if (Numerator >= longest)
            {
                Numerator -= longest;
                x1 += dx1;
                y1 += dy1;
            }
            else
            {
                x1 += dx2;
                y1 += dy2;
            }
        }
    }

    /// <summary>
    /// Projects, culls, shades and fills one triangle. When normal is zero, a normal is computed
    /// and written back through the ref to the caller's variable.
    /// </summary>
    public void DrawTriangle(ref Vector3 p1, ref Vector3 p2, ref Vector3 p3, ref Vector3 color, ref Vector3 normal)
    {
        Vector3 a1;
        Project(ref p1, out a1);
        Vector3 d1;
        Project(ref p2, out d1);
        Vector3 o1;
        Project(ref p3, out o1);
        // The 2D cross product of two projected edges gives the winding on screen. Triangles with
        // a negative value are skipped before any shading or filling.
        if ((o1.X - a1.X) * (d1.Y - a1.Y) -
            (o1.Y - a1.Y) * (d1.X - a1.X) < 0)
            return;
        var col = overrideColor;
        if (normal.Equals(Vector3.Zero2))
        {
            Vector3 v1 = p3 - p1;
            Vector3 v2 = p2 - p1;
            // Uses Cross(p2-p1, p3-p1) in object space, so it is compared against
            // currentLightDirection, which is in the same space.
            Vector3.Cross(ref v2, ref v1, out normal);
            normal.Normalize();
        }

        if (!useOverrideColor)
        {
            col = ShadeColor(ref color, ref normal);
        }

        FillTriangle(ref a1, ref d1, ref o1, ref col);
    }

    /// <summary>
    /// Draws the three axes from the origin with length size, coloured red for X, green for Y and
    /// blue for Z, using the current transform.
    /// </summary>
    public void DrawAxes(float size)
    {
        var c = Vector3.Zero2;

        var m1 = new Vector3(size, 0, 0);
        var m2 = new Vector3(0, size, 0);
        var m3 = new Vector3(0, 0, size);
        var c1 = BitmapHelpers.ToNormalizedRgb(SKColors.Red);
        var c2 = BitmapHelpers.ToNormalizedRgb(SKColors.Green);
        var c3 = BitmapHelpers.ToNormalizedRgb(SKColors.Blue);

        DrawLine(ref c, ref m1, ref c1);
        DrawLine(ref c, ref m2, ref c2);
        DrawLine(ref c, ref m3, ref c3);
    }

    /// <summary>
    /// Corners 0–3 form one loop and corners 4–7 another, and each corner i is joined to i+4,
    /// giving 12 edges.
    /// </summary>
    public void DrawBoundingBox(BoundingBox box, SKColor col)
    {
        var pts = box.GetCorners();
        var col1 = BitmapHelpers.ToNormalizedRgb(col);
        DrawLine(ref pts[0], ref pts[1], ref col1);
        DrawLine(ref pts[1], ref pts[2], ref col1);
        DrawLine(ref pts[2], ref pts[3], ref col1);
        DrawLine(ref pts[3], ref pts[0], ref col1);

        DrawLine(ref pts[0], ref pts[4], ref col1);
        DrawLine(ref pts[1], ref pts[5], ref col1);
        DrawLine(ref pts[2], ref pts[6], ref col1);
        DrawLine(ref pts[3], ref pts[7], ref col1);

        DrawLine(ref pts[4], ref pts[5], ref col1);
        DrawLine(ref pts[5], ref pts[6], ref col1);
        DrawLine(ref pts[6], ref pts[7], ref col1);
        DrawLine(ref pts[7], ref pts[4], ref col1);
    }

    /// <summary>
    /// Centres bmp on the projected position. With trim, the placement is clamped so the bitmap
    /// stays inside the image: a 20-wide bitmap projected at x=5 starts at X=0 instead of -5.
    /// </summary>
    public void DrawBitmapAt(Vector3 position, SKBitmap bmp, bool trim)
    {
        Vector3 tmp;
        Project(ref position, out tmp);
        int X = (int)tmp.X - bmp.Width / 2;
        int Y = (int)tmp.Y - bmp.Height / 2;
        if (trim)
        {
            if (X < 0) X = 0;
            if (X + bmp.Width > Width - 1) X = Width - bmp.Width - 1;
            if (Y < 0) Y = 0;
            if (Y + bmp.Height > Height - 1) Y = Height - bmp.Height - 1;
        }

        DrawBitmapAt(X, Y, bmp);
    }

    /// <summary>
    /// Reads bmp.Bytes as tightly packed 4-byte pixels and copies them unchanged, skipping pixels
    /// whose fourth byte is 0 and pixels outside the image. It bypasses the quadrant locks.
    /// </summary>
    public void DrawBitmapAt(int X, int Y, SKBitmap bmp)
    {
        var map = bmp.Bytes;
        for (int w = 0; w < bmp.Width; w++)
        {
            for (int h = 0; h < bmp.Height; h++)
            {
                int X1 = X + w;
                int Y1 = Y + h;
                if (X1 < 0) continue;
                if (X1 > Width - 1 || Y1 < 0 || Y1 > Height - 1) continue;
                int dix = Y1 * Width * 4 + X1 * 4;
                int i = h * bmp.Width * 4 + w * 4;
                if (map[i + 3] > 0)
                {
                    ImageData[dix] = map[i];
                    ImageData[dix + 1] = map[i + 1];
                    ImageData[dix + 2] = map[i + 2];
                    ImageData[dix + 3] = map[i + 3];
                    // Setting depth to the lowest float makes later triangles and lines, which
                    // have larger depth, fail the test there, so the bitmap stays on top.
                    depthBuffer[Y1 * Width + X1] = float.MinValue;
                }
            }
        }
    }

    /// <summary>
    /// Treats vertices as a flat list in which each three consecutive entries form a triangle; one
    /// or two leftover vertices are ignored. A fresh zero normal per triangle makes DrawTriangle
    /// compute the face normal.
    /// </summary>
    public void DrawTriangles(Vector3[] vertices, SKColor col)
    {
        var e = ToNormalizedColor(col);
        if (useParallel)
        {
            Parallel.For(0, vertices.Length / 3,
                i =>
                {
                    var normal = Vector3.Zero2;
                    DrawTriangle(ref vertices[i * 3], ref vertices[i * 3 + 1], ref vertices[i * 3 + 2], ref e, ref normal);
                });
        }
        else
        {
            for (int i = 0; i < vertices.Length / 3; i++)
            {
                var normal = Vector3.Zero2;
                DrawTriangle(ref vertices[i * 3], ref vertices[i * 3 + 1], ref vertices[i * 3 + 2], ref e, ref normal);
            }
        }
    }

    /// <summary>
    /// Draws nothing when the item is hidden or has no meshes. Models draw their first mesh and, if
    /// showChildren is set and children exist, their child meshes, node group meshes and optionally
    /// attached meshes. Parts and imported items draw their first mesh, and slice-type items are
    /// drawn as contour lines.
    /// </summary>
    public void DrawStlModel(RenderContext model, bool showChildren, bool showAttached)
    {
        if (!model.Visible) return;
        if (model.GetMeshes() == null || model.GetMeshes().Count == 0) return;
        if (model.GetKind() == ItemKind3.Model)
        {
            DrawMeshObject(model.GetMeshes().First(), false, null);
            if (showChildren && model.GetChildren() != null && model.GetChildren().Count > 0)
            {
                foreach (Mesh item in model.GetChildMeshes())
                {
                    DrawMeshObject(item, false, null);
                }

                foreach (ChildItem item in model.GetChildren())
                {
                    if (item is NodeGroup)
                    {
                        foreach (Mesh item2 in item.GetMeshes())
                        {
                            DrawMeshObject(item2, false, null);
                        }
                    }
                }

                if (showAttached)
                {
                    foreach (Mesh item in model.GetAttachedMeshes())
                    {
                        DrawMeshObject(item, false, null);
                    }
                }
            }
        }
        else
        {
            if (model.GetKind() == ItemKind3.Part || model.GetKind() == ItemKind3.Imported)
            {
                DrawMeshObject(model.GetMeshes().First(), false, null);
            }
            else if (model.GetKind() == ItemKind3.Slices || model.GetKind() == ItemKind3.Contours ||
                     model.GetKind() == ItemKind3.Layers)
            {
                var slices = model.GetMeshes().First() as CurveGroup;
                if (slices != null) DrawSliceModel(slices, null);
            }
        }
    }

    /// <summary>
    /// Draws the source item's meshes tinted with the linked-copy colour and moved by the copy's
    /// transform. Child, group and attached meshes are drawn only when the source has at least one
    /// child.
    /// </summary>
    public void DrawLinkedCopy(FLinkedCopy copy)
    {
        if (!copy.Visible) return;
        var source = copy.GetSource();
        if (source == null) return;
        Matrix4 tr = copy.GetTransform();

        DrawMeshObject(source.GetMeshes().First(), true, tr);

        if (source.GetChildren() != null)
            if (source.GetChildren().Count > 0)
            {
                foreach (Mesh item in source.GetChildMeshes())
                {
                    DrawMeshObject(item, true, tr);
                }

                foreach (ChildItem item in source.GetChildren())
                {
                    if (item is NodeGroup)
                    {
                        foreach (Mesh item2 in item.GetMeshes())
                        {
                            DrawMeshObject(item2, true, tr);
                        }
                    }
                }

                if (!AppSettings.HideAttachedOnCopies)
                {
                    foreach (Mesh item2 in source.GetAttachedMeshes())
                    {
                        DrawMeshObject(item2, true, tr);
                    }
                }
            }
    }

    /// <summary>
    /// The copy transform is multiplied after the mesh's own transform, so it acts in world space
    /// after the mesh is placed. Faces index into the vertex array and supply their own normals; a
    /// zero normal is replaced by a computed one through the ref.
    /// </summary>
    public void DrawMeshObject(Mesh mesh, bool linked, System.Nullable<Matrix4> trnf)
    {
        var ccol = ToNormalizedColor(mesh.GetColor());
        if (linked)
        {
            ccol = ToNormalizedColor(AppSettings.GetCurrent().LinkedCopyColor);
        }

        var tr = mesh.GetTransform(false);
        if (trnf.HasValue)
        {
            tr *= trnf.Value;
        }

        ApplyModelMatrix(tr);

        if (useParallel)
        {
            Parallel.For(0, mesh.GetFaces().Length,
                i =>
                {
                    DrawTriangle(ref mesh.GetVertices()[mesh.GetFaces()[i].Indices[0]],
                        ref mesh.GetVertices()[mesh.GetFaces()[i].Indices[1]],
                        ref mesh.GetVertices()[mesh.GetFaces()[i].Indices[2]],
                        ref ccol,
                        ref mesh.GetFaces()[i].Normal);
                });
        }
        else
        {
            for (int i = 0; i < mesh.GetFaces().Length; i++)
            {
                DrawTriangle(ref mesh.GetVertices()[mesh.GetFaces()[i].Indices[0]],
                    ref mesh.GetVertices()[mesh.GetFaces()[i].Indices[1]],
                    ref mesh.GetVertices()[mesh.GetFaces()[i].Indices[2]], ref ccol,
                    ref mesh.GetFaces()[i].Normal);
            }
        }

        // Restores the camera-only matrix and light, so the next draw does not inherit this mesh's
        // transform.
        ResetTransform();
    }

    /// <summary>
    /// Draws each layer's contours as closed loops at height layer.Key, always in sky blue, after
    /// applying the slice group's transform.
    /// </summary>
    public void DrawSliceModel(CurveGroup slices, System.Nullable<Matrix4> trnf)
    {
        var emgs = this;
        var ccol = ToNormalizedColor(slices.GetColor());
        var tr = slices.GetTransform(false);
        if (trnf.HasValue)
        {
            tr *= trnf.Value;
        }

        ApplyModelMatrix(tr);
        ccol = ToNormalizedColor(SKColors.SkyBlue);

        if (useParallel)
        {
            Parallel.ForEach(slices.GetLayers(), layer =>
            {
                // Each parallel task gets its own endpoint vectors because DrawLine takes them by
                // ref; shared ones would be overwritten by other tasks mid-draw.
                var w1 = Vector3.Zero2;
                var w2 = Vector3.Zero2;
                foreach (var contour in layer.Value)
                {
                    for (int i = 0; i < contour.Length; i++)
                    {
                        // The modulo wraps the last point back to index 0, which closes the loop:
                        // for 4 points the segments are 0-1, 1-2, 2-3 and 3-0.
                        int i2 = ((i + 1) % contour.Length);
                        w1.X = contour[i].X;
                        w1.Y = contour[i].Y;
                        w1.Z = layer.Key;
                        w2.X = contour[i2].X;
                        w2.Y = contour[i2].Y;
                        w2.Z = layer.Key;
                        emgs.DrawLine(ref w1, ref w2, ref ccol);
                    }
                }
            });
        }
        else
        {
            int i2;
            var w1 = Vector3.Zero2;
            var w2 = Vector3.Zero2;
            foreach (var layer in slices.GetLayers())
            {
                foreach (var contour in layer.Value)
                {
                    for (int i = 0; i < contour.Length; i++)
                    {
                        i2 = ((i + 1) % contour.Length);
                        w1.X = contour[i].X;
                        w1.Y = contour[i].Y;
                        w1.Z = layer.Key;
                        w2.X = contour[i2].X;
                        w2.Y = contour[i2].Y;
                        w2.Z = layer.Key;
                        emgs.DrawLine(ref w1, ref w2, ref ccol);
                    }
                }
            }
        }

        ResetTransform();
    }

    /// <summary>
    /// Maps 0–255 channels to 0–1 floats and drops alpha.
    /// </summary>
    public static Vector3 ToNormalizedColor(SKColor color)
    {
        float r = Math.Clamp(color.Red / 255f, 0f, 1f);
        float g = Math.Clamp(color.Green / 255f, 0f, 1f);
        float bb = Math.Clamp(color.Blue / 255f, 0f, 1f);
        return new Vector3(r, g, bb);
    }

    public static SKColor ToSkColor(Vector3 color)
    {
        var t = color.X;
        var t2 = color.Y;
        var t3 = color.Z;
        // Truncates each channel: 0.4 becomes 102. This SKColor constructor makes the colour
        // opaque.
        var c = new SKColor((byte)(t * 255), (byte)(t2 * 255), (byte)(t3 * 255));
        return c;
    }

    /// <summary>
    /// Mirrors direction about normal with d - 2(d·n)n and normalises the result; normal is
    /// expected to be unit length.
    /// </summary>
    public static Vector3 Reflect(Vector3 normal, Vector3 direction)
    {
        return (direction - 2 * Vector3.Dot(direction, normal) * normal).Normalized();
    }

    /// <summary>
    /// Lambert shading: the colour is scaled by the cosine between the normal and the light. A grey
    /// of 0.5 at dp 0.8 becomes 0.4, or byte 102; faces turned away from the light come out black.
    /// </summary>
    private SKColor ShadeColor(ref Vector3 col, ref Vector3 normal)
    {
        float dp = Vector3.Dot(normal, currentLightDirection);
        if (dp > 0)
            return ToSkColor(col * dp);
        return SKColors.Black;
    }

    /// <summary>
    /// Scans the triangle's bounding box, clipped to the image, and writes each pixel whose
    /// barycentric weights are all non-negative, so pixels on edges are included. Depth is
    /// interpolated from the unrounded projected Z values.
    /// </summary>
    private void FillTriangle(ref Vector3 Va, ref Vector3 Vb, ref Vector3 Vc, ref SKColor color)
    {
        var V1 = new IntVector3(Va);
        var V2 = new IntVector3(Vb);
        var V3 = new IntVector3(Vc);
        Vector3 bar;
        bar = default;
        var edgeX = default(Vector3);
        var edgeY = default(Vector3);
        int minx = Math.Min(Math.Min(V2.X, V3.X), V1.X);
        int miny = Math.Min(Math.Min(V2.Y, V3.Y), V1.Y);

        int maxx = Math.Max(Math.Max(V2.X, V3.X), V1.X);
        int maxy = Math.Max(Math.Max(V2.Y, V3.Y), V1.Y);

        if (minx < 0) minx = 0;
        if (miny < 0) miny = 0;
        if (maxx > Width - 1) maxx = Width - 1;
        if (maxy > Height - 1) maxy = Height - 1;

        for (int x = minx; x <= maxx; x++)
        {
            for (int y = miny; y <= maxy; y++)
            {
                ComputeBarycentric(ref x, ref y, ref V1, ref V2, ref V3, ref bar, ref edgeX, ref edgeY);
                if (bar.X < 0 || bar.Y < 0 || bar.Z < 0) continue;

                var newZ = bar.X * Va.Z + bar.Y * Vb.Z +
                           bar.Z * Vc.Z;

                int bi = (y >= centerRow ? 1 : 0) + (x < centerColumn ? 0 : 2);
                lock (quadrantLocks[bi])
                {
                    WritePixel(ref x, ref y, ref newZ, ref color);
                }
            }
        }
    }

    /// <summary>
    /// Finds the barycentric weights of pixel (x,y) from a cross product of edge x and y
    /// components. For V1=(0,0), V2=(0,10), V3=(10,0) and pixel (2,3), u=(20,30,100), giving
    /// weights 0.5, 0.3 and 0.2. edgeX and edgeY are caller-owned scratch vectors.
    /// </summary>
    private void ComputeBarycentric(ref int x, ref int y, ref IntVector3 V1, ref IntVector3 V2, ref IntVector3 V3,
        ref Vector3 bar, ref Vector3 edgeX, ref Vector3 edgeY)
    {
        edgeX.X = V3.X - V1.X;
        edgeX.Y = V2.X - V1.X;
        edgeX.Z = V1.X - x;

        edgeY.X = V3.Y - V1.Y;
        edgeY.Y = V2.Y - V1.Y;
        edgeY.Z = V1.Y - y;

        Vector3 u;
        Vector3.Cross(ref edgeX, ref edgeY, out u);

        // u.Z is twice the triangle's signed area in pixel units; below 1 the triangle is treated
        // as degenerate and every pixel is rejected through a negative weight.
        if (Math.Abs(u.Z) < 1.0f)
        {
            bar.X = -1;
            return;
        }

        bar.X = 1.0f - (u.X + u.Y) / u.Z;
        bar.Y = (u.Y) / u.Z;
        bar.Z = (u.X) / u.Z;
    }

    /// <summary>
    /// Writes colour and depth only when newZ is not farther than the stored depth, so an equal
    /// depth overwrites. Callers hold the lock for the pixel's quadrant.
    /// </summary>
    private void WritePixel(ref int x, ref int y, ref float newZ, ref SKColor color)
    {
        int ixy = y * Width;
        if (depthBuffer[ixy + x] < newZ) return;

        if (x >= Width || x < 0) return;
        if (y >= Height || y < 0) return;

        depthBuffer[ixy + x] = newZ;

        ixy = y * Width * 4 + x * 4;
        ImageData[ixy] = color.Blue;
        ImageData[ixy + 1] = color.Green;
        ImageData[ixy + 2] = color.Red;
        ImageData[ixy + 3] = color.Alpha;
    }

    /// <summary>
    /// Finds the bounding box of pixels whose RGB differs from color, ignoring alpha, and moves it
    /// to the image centre on a freshly filled buffer. For width 100 and content in columns 10–29,
    /// offX is 30, so the content lands in columns 40–59. The depth buffer is not moved.
    /// </summary>
    public void CenterContent(SKColor color, bool transp)
    {
        int minX = Width, maxX = -1, minY = Height, maxY = -1;
        for (int x = 0; x < Width; x++)
        {
            for (int y = 0; y < Height; y++)
            {
                int i = y * Width * 4 + x * 4;
                bool isFore = ImageData[i + 0] != color.Blue || ImageData[i + 1] != color.Green ||
                              ImageData[i + 2] != color.Red;
                if (isFore)
                {
                    if (x > maxX) maxX = x;
                    if (x < minX) minX = x;
                    if (y > maxY) maxY = y;
                    if (y < minY) minY = y;
                }
            }
        }

        byte[] newImageData;
        int offX = (Width - maxX + minX) / 2 - minX;
        int offY = (Height - maxY + minY) / 2 - minY;

        newImageData = new byte[ImageData.Length];
        FillPixels(color, transp, newImageData);
        for (int y = minY; y <= maxY; y++)
        {
            for (int x = minX; x <= maxX; x++)
            {
                int x2 = x + offX;
                int iy = (y + offY) * Width * 4 + x2 * 4;
                int ix = y * Width * 4 + x * 4;
                for (int d = 0; d < 4; d++)
                {
                    newImageData[iy + d] = ImageData[ix + d];
                }
            }
        }

        // Replacing the array means bitmaps already made by ToBitmap keep showing the old pixels.
        ImageData = newImageData;
    }

    /// <summary>
    /// Wraps ImageData without copying by pinning it. The release callback frees the pin when
    /// SkiaSharp releases the pixels, and until then later drawing shows through the bitmap.
    /// </summary>
    public SKBitmap ToBitmap()
    {
        var bmp = new SKBitmap();
        var ptr = GCHandle.Alloc(ImageData, GCHandleType.Pinned);
        var info = new SKImageInfo(Width, Height, SKColorType.Bgra8888, SKAlphaType.Unpremul);
        bmp.InstallPixels(info, ptr.AddrOfPinnedObject(), info.RowBytes, delegate { ptr.Free(); }, null);
        return bmp;
    }

    /// <summary>
    /// With rOnly set, returns the first byte of each pixel, which in this B,G,R,A layout is the
    /// blue channel. Otherwise it returns the live ImageData array itself.
    /// </summary>
    public byte[] GetPixelData(bool rOnly)
    {
        if (rOnly)
        {
            byte[] bits = new byte[ImageData.Length / 4];
            for (int x = 0; x < bits.Length; x++)
            {
                bits[x] = ImageData[x * 4];
            }

            return bits;
        }

        return ImageData;
    }

    /// <summary>
    /// Swaps all four bytes of each pixel, so alpha moves with its color.
    /// </summary>
    public void FlipVertical()
    {
        int ii;
        // Swaps row y with row Height-1-y; on an odd height the middle row stays in place.
        for (int y = 0; y < Height / 2; y++)
        {
            int y2 = Height - y - 1;
            int index1 = y * Width * 4;
            int index2 = y2 * Width * 4;
            for (int x = 0; x < Width; x++)
            {
                int ix = x * 4;
                for (ii = 0; ii < 4; ii++)
                {
                    byte t = ImageData[index1 + ix + ii];
                    ImageData[index1 + ix + ii] = ImageData[index2 + ix + ii];
                    ImageData[index2 + ix + ii] = t;
                }
            }
        }
    }

    /// <summary>
    /// Overwrites or creates the file and writes a PNG of the current buffer.
    /// </summary>
    public void SaveToFile(string fileName)
    {
        using (var fs = new FileStream(fileName, FileMode.Create))
        {
            using (var bmp = ToBitmap())
            {
                bmp.Encode(SKEncodedImageFormat.Png, 100).SaveTo(fs);
            }
        }
    }

    /// <summary>
    /// Reads a binary STL file: an 80-byte header, a 4-byte triangle count and 50-byte records of
    /// 12 floats plus 2 extra bytes. It returns three vertices per triangle and discards the stored
    /// normals.
    /// </summary>
    public Vector3[] ReadStlTriangles(string fileName)
    {
        using (var fs = new FileStream(fileName, FileMode.Open))
        using (var br = new BinaryReader(fs))
        {
            br.ReadBytes(80);
            int rc = BitConverter.ToInt32(br.ReadBytes(4), 0);
            long available = (fs.Length - fs.Position) / 50;
            // Rejects counts that are negative, larger than the remaining records or large enough
            // to overflow rc*50; a count of 0 yields an empty array.
            if (rc < 0 || rc > available || rc > int.MaxValue / 50)
            {
                throw new InvalidDataException("STL triangle count does not match the file size.");
            }

            var addVertices = new Vector3[rc * 3];
            var buff2 = new float[12];
            var buff = br.ReadBytes(rc * 50);
            for (int i = 0; i < rc; i++)
            {
                // Copies the 48 float bytes of triangle i. Floats 0–2 are the normal, so the
                // vertices start at float index 3.
                Buffer.BlockCopy(buff, 50 * i, buff2, 0, 48);
                for (int ai = 0; ai < 3; ai++)
                {
                    addVertices[i * 3 + ai].X = buff2[ai * 3 + 3];
                    addVertices[i * 3 + ai].Y = buff2[ai * 3 + 1 + 3];
                    addVertices[i * 3 + ai].Z = buff2[ai * 3 + 2 + 3];
                }
            }

            return addVertices;
        }
    }

    /// <summary>
    /// Drops the references to both buffers; a bitmap still wrapping ImageData keeps it pinned
    /// until SkiaSharp releases it.
    /// </summary>
    public void Dispose()
    {
        ImageData = null;
        depthBuffer = null;
    }
}
