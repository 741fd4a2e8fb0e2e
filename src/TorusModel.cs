/*
 * Builds a triangle mesh over a longitude/latitude grid of points from MathUtil.pad at radius 0.5,
 * with one flat normal per triangle, and draws it through the theme manager. The constructor
 * stores the segment count, builds the geometry and then uploads buffers. Both draw methods call
 * Begin first when PendingUpload is set, then apply a gradient style, bind VertexArrayId, draw
 * CornerCount corners as triangles and unbind. AppendGeometry copies the template triangles and
 * vertices into caller-owned arrays, and RenderWithTransform hands drawing to a selection style.
 */
using SkiaSharp;

        internal sealed class TorusModel : ConfigFlags
        {
            /// <summary>
            /// Serves as both the segment count and the ring count; the constructor replaces the
            /// default 9 before BuildGeometry reads it.
            /// </summary>
            public int Segments = 9;

            public TorusModel(int segments) : base(EncodedStringTable.LookupString(-2032456646))
            {
                this.Segments = segments;
                BuildGeometry();
                UploadBuffers();
            }

            public override void BuildGeometry()
            {
                int index = 0;
                float radius = 0.5f;
                int segmentCount = Segments;
                int ringCount = Segments;
                // The first and last rings each give one triangle per segment and every middle
                // ring gives two, so the total is segments * (2 * rings - 2). With 9 that is 9 *
                // 16 = 144 triangles and 432 corners. With a Segments of 1 the arrays get size 0
                // while the j == 0 branch still writes, which throws IndexOutOfRangeException.
                int triangleCount = segmentCount * (ringCount * 2 - 2);
                // Longitude covers a full turn over the segments and latitude covers half a turn
                // over the rings; with 9, the steps are 40 and 20 degrees.
                double segmentStep = 6.283185307179586 / segmentCount;
                double ringStep = 3.141592653589793 / ringCount;
                TriangleCorners = new Vector33[triangleCount * 3];
                CornerNormals = new Vector33[TriangleCorners.Length];
                // This fixed offset in radians is added to every longitude.
                double angleOffset = 0.11729999631643295;
                for (int i = 0; i < segmentCount; i++)
                {
                    // The last segment wraps back to 0, which closes the grid around the full
                    // turn.
                    int nextSegment = (i + 1) % segmentCount;
                    for (int j = 0; j < ringCount; j++)
                    {
                        // nextRing is not wrapped: at j = rings - 1 it gives latitude π, the far
                        // end of the half turn.
                        int nextRing = j + 1;
                        double longitude = i * segmentStep + angleOffset;
                        double nextLongitude = nextSegment * segmentStep + angleOffset;
                        double latitude = j * ringStep;
                        double nextLatitude = nextRing * ringStep;
                        // The first ring emits one triangle: the current longitude at latitude 0
                        // and both longitudes at the next latitude.
                        if (j == 0)
                        {
                            Vector33 first = MathUtil.pad(radius, longitude, latitude);
                            Vector33 second = MathUtil.pad(radius, longitude, nextLatitude);
                            Vector33 third = MathUtil.pad(radius, nextLongitude, nextLatitude);
                            TriangleCorners[index * 3] = first;
                            TriangleCorners[index * 3 + 1] = second;
                            TriangleCorners[index * 3 + 2] = third;
                            index++;
                        }
                        else if (j == ringCount - 1)
                        {
                            Vector33 first = MathUtil.pad(radius, longitude, latitude);
                            Vector33 second = MathUtil.pad(radius, nextLongitude, latitude);
                            Vector33 third = MathUtil.pad(radius, longitude, nextLatitude);
                            // Corners are stored as second, first, third, so the winding, and with
                            // it the sign of the normal computed below, is set by this order.
                            TriangleCorners[index * 3] = second;
                            TriangleCorners[index * 3 + 1] = first;
                            TriangleCorners[index * 3 + 2] = third;
                            index++;
                        }
                        else
                        {
                            Vector33 topLeft = MathUtil.pad(radius, longitude, latitude);
                            Vector33 topRight = MathUtil.pad(radius, nextLongitude, latitude);
                            Vector33 bottomLeft = MathUtil.pad(radius, longitude, nextLatitude);
                            Vector33 bottomRight = MathUtil.pad(radius, nextLongitude, nextLatitude);
                            // Each middle cell is split into two triangles that share the topRight
                            // to bottomLeft diagonal.
                            TriangleCorners[index * 3] = topLeft;
                            TriangleCorners[index * 3 + 1] = bottomLeft;
                            TriangleCorners[index * 3 + 2] = topRight;
                            index++;
                            TriangleCorners[index * 3] = topRight;
                            TriangleCorners[index * 3 + 1] = bottomLeft;
                            TriangleCorners[index * 3 + 2] = bottomRight;
                            index++;
                        }
                    }
                }
                // Each normal is cross(b - a, c - a), normalized and written to all three corners,
                // so its direction follows the corner order chosen above.
                for (int k = 0; k < TriangleCorners.Length / 3; k++)
                {
                    Vector33 edge1 = TriangleCorners[k * 3 + 1] - TriangleCorners[k * 3];
                    Vector33 edge2 = TriangleCorners[k * 3 + 2] - TriangleCorners[k * 3];
                    Vector33 normal = Vector33.Cross(edge1, edge2).Normalized();
                    CornerNormals[k * 3] = normal;
                    CornerNormals[k * 3 + 1] = normal;
                    CornerNormals[k * 3 + 2] = normal;
                }
            }

            public void DrawMesh(Vector33 position, float size, SKColor color)
            {
                // Begin runs first whenever PendingUpload is set, before any drawing state is applied.
                if (PendingUpload)
                {
                    Begin();
                }

                // The style from GetTools receives the position, size and normalized color before
                // the draw; this method always passes flags 0.
                GradientStyle style = ServiceRegistry.GetTools();
                style.ApplyGradient(position, size, DrawingHelpers.ToNormalizedRgba(color), 0u);
                AppStartup.GetThemeManager().BindVertexArrayObject(VertexArrayId);
                AppStartup.GetThemeManager().DrawPrimitives(DrawMode.Triangles, 0, CornerCount());
                // Repeated with 0 after drawing, so VertexArrayId is not left in place for later draws.
                AppStartup.GetThemeManager().BindVertexArrayObject(0);
                ServiceRegistry.GetMaterials().Refresh();
            }

            public void DrawMeshWithFlags(Vector33 position, float size, SKColor color, uint flags)
            {
                if (PendingUpload)
                {
                    Begin();
                }

                GradientStyle style = ServiceRegistry.GetTools();
                // This sequence matches DrawMesh except that the caller's flags are passed instead
                // of 0.
                style.ApplyGradient(position, size, DrawingHelpers.ToNormalizedRgba(color), flags);
                AppStartup.GetThemeManager().BindVertexArrayObject(VertexArrayId);
                AppStartup.GetThemeManager().DrawPrimitives(DrawMode.Triangles, 0, CornerCount());
                AppStartup.GetThemeManager().BindVertexArrayObject(0);
                ServiceRegistry.GetMaterials().Refresh();
            }

            /// <summary>
            /// Appends TemplateTriangles and TemplateVertices into shared arrays, which the caller must size. Triangle
            /// indices are shifted by vertexCount before the vertex loop raises it, so with 100
            /// vertices already present, index 3 becomes 103. The NeighborIds links shift by the triangle
            /// count at entry. Vertices are scaled and then offset, and offset is not changed.
            /// </summary>
            public void AppendGeometry(Triangle2[] triangles, Vector33[] vertices, ref int vertexCount, ref int triangleCount, ref Vector33 offset, float scale)
            {
                int triangleStart = triangleCount;
                // The caller's arrays need room for TemplateTriangles.Length more triangles and
                // TemplateVertices.Length more vertices, or the writes throw
                // IndexOutOfRangeException.
                for (int i = 0; i < TemplateTriangles.Length; i++)
                {
                    triangles[triangleCount].Vertices.I = TemplateTriangles[i].Vertices.I + vertexCount;
                    triangles[triangleCount].Vertices.J = TemplateTriangles[i].Vertices.J + vertexCount;
                    triangles[triangleCount].Vertices.K = TemplateTriangles[i].Vertices.K + vertexCount;
                    // For example, with 50 triangles present at entry, a template neighbor id of 2
                    // becomes 52.
                    triangles[triangleCount].NeighborIds.I = TemplateTriangles[i].NeighborIds.I + triangleStart;
                    triangles[triangleCount].NeighborIds.J = TemplateTriangles[i].NeighborIds.J + triangleStart;
                    triangles[triangleCount].NeighborIds.K = TemplateTriangles[i].NeighborIds.K + triangleStart;
                    // Face normals are copied as they are; the scale and offset applied to the
                    // vertices below are not applied to them.
                    triangles[triangleCount].FaceNormal.X = TemplateTriangles[i].FaceNormal.X;
                    triangles[triangleCount].FaceNormal.Y = TemplateTriangles[i].FaceNormal.Y;
                    triangles[triangleCount].FaceNormal.Z = TemplateTriangles[i].FaceNormal.Z;
                    triangleCount++;
                }

                for (int j = 0; j < TemplateVertices.Length; j++)
                {
                    // For example, a template X of 0.5 with scale 4 and offset.X 10 gives 0.5 * 4
                    // + 10 = 12.
                    vertices[vertexCount].X = TemplateVertices[j].X * scale + offset.X;
                    vertices[vertexCount].Y = TemplateVertices[j].Y * scale + offset.Y;
                    vertices[vertexCount].Z = TemplateVertices[j].Z * scale + offset.Z;
                    vertexCount++;
                }
            }

            public override void RenderWithTransform(Matrix42 transform, Vector4 color, uint flags)
            {
                SelectionStyle style = ServiceRegistry.GetUndoStack();
                // Drawing is handed to the style from GetUndoStack with the transform, color,
                // flags and corner count; no vertex array is bound here, unlike DrawMesh.
                style.ApplyStyle(transform, color, flags, CornerCount());
            }
        }
