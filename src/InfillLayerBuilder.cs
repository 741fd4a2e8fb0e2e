using FCore.objects;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Processes each selected model in turn. Stops early once StopRequested is set, and reports through Context
/// only at the end or when no hollow layer is found.
/// </summary>
internal sealed class InfillLayerBuilder : ContextBase, IProgressReporter, IDisposable
{
        private List<ObjectGroup> objects;

        private float layerDepth;

        private float voxelSize;

        private bool onlyBottom;

        private CompositeGroup result;

        /// <summary>
        /// Maps each triangle index of the first mesh to its layer; both ComputeWeight and
        /// DrawSegment index it by triangle.
        /// </summary>
        private int[] layerIndices;

        private int layerCount;

        private float[] layerVolumes;

        public InfillLayerBuilder(LogCallback starter, MessageCallback completed, List<ObjectGroup> stlList, float layerDepth, float voxelSize, bool onlybottom)
        : base(completed, starter)
    {
        this.objects = stlList;
        this.voxelSize = voxelSize;
        this.layerDepth = layerDepth;
        this.onlyBottom = onlybottom;
        this.result = new CompositeGroup();
    }

        private int[] GetLayerIndices()
    {
        return this.layerIndices;
    }

        private void SetLayerIndices(int[] value)
    {
        this.layerIndices = value;
    }

        private int GetLayerCount()
    {
        return this.layerCount;
    }

        private void SetLayerCount(int value)
    {
        this.layerCount = value;
    }

        private float[] GetLayerVolumes()
    {
        return this.layerVolumes;
    }

        private void SetLayerVolumes(float[] value)
    {
        this.layerVolumes = value;
    }

    protected override void Execute()
    {
        // Each object runs FindHoleIds again and replaces the layer arrays, so DrawSegment always reads
        // the current object's layers.
        foreach (ObjectGroup current in this.objects)
        {
            if (this.StopRequested)
            {
                break;
            }

            MeshModel mesh = current.GetAllMeshes().FirstOrDefault();
            if (mesh == null)
            {
                continue;
            }

            Vector33 size = current.GetPrimaryBounds().GetSize();
            Vector33 center = current.GetPrimaryBounds().GetCenter();

            SupportLattice lattice = new SupportLattice(current, new FAttachedObjectSettings(), EdgeLayer.Outer, LocalizedStrings.ResourceText168());

            // The tracker is added before any braces exist, so a stopped run can leave a tracker
            // with no batch after it.
            this.result.AddChild(new ObjectTracker(current, lattice));

            ExportBatch batch = new ExportBatch(lattice, null, null, null, false);

            // num is half of size.Length(), so the grid covers a cube of that edge around the bounds
            // center.
            float num = size.Length() / 2f;

            Vector33 offset = new Vector33(num);

            PointPairGrid grid = new PointPairGrid(center - offset, center + offset, this.layerDepth);

            // Turning 45° and then 35.264° (atan(1/√2)) tilts the grid about the center into the
            // isometric orientation. The order matters because rotations don't commute.
            grid.ApplyTransform(Matrix42.CreateRotation(45f, 0f, 0f, center));
            grid.ApplyTransform(Matrix42.CreateRotation(0f, 35.264f, 0f, center));
            ProgressReporter.Log(5, 100, LocalizedStrings.LocalizedText2032496387());
            Tuple<int[], int> layerData = current.GetAllMeshes().First().FindHoleIds(null);
            this.SetLayerIndices(layerData.Item1);
            this.SetLayerCount(layerData.Item2);
            this.SetLayerVolumes(new float[this.GetLayerCount()]);
            for (int i = 0; i < this.GetLayerCount(); i++)
            {
                this.GetLayerVolumes()[i] = ComputeWeight(mesh, i);
            }
            // A negative signed volume marks a hollow layer. If none exists, this stops the whole
            // run, including later objects, and returns without reaching the Invoke after the loop.
            if (Enumerable.Count(this.GetLayerVolumes(), (float a) => a < 0f) == 0)
            {
                this.StopRequested = true;
                this.isRunning = false;
                this.Context.Invoke(this.StopRequested, this.result, LocalizedStrings.LocalizedText219());
                return;
            }
            for (int k = 0; k < grid.StartPoints.Count; k++)
            {

                if (this.StopRequested)
                {
                    break;
                }
                this.DrawSegment(current, grid.StartPoints[k], grid.EndPoints[k], batch);
                // Segments fill 5 to 80 percent of the progress bar: k = 50 of 200 gives 18.
                ProgressReporter.Log(RandomUtils.Clamp((int)((float)k / (float)grid.StartPoints.Count * 75f), 100, 0), 100, LocalizedStrings.ResourceText055());
            }
            if (this.StopRequested)
            {
                break;
            }
            // The batch is added only when every segment finished without StopRequested being set.
            result.AddChild(batch);


            if (StopRequested) break;

        }
        // isRunning is cleared before the final Invoke.
        this.isRunning = false;
        Context.Invoke(StopRequested, result, null);
    }

        public void DrawSegment(ObjectGroup stl, Vector33 layerStart, Vector33 layerEnd, ExportBatch batch)
        {
            Vector33 vector = (layerEnd - layerStart).Normalized();

            InverseRay ray = new InverseRay(layerStart, vector);

            List<MeshTriangle> list = stl.GetTriangulation().CastRay(ray, stl.GetAllMeshes().First<MeshModel>());


            // Hits are sorted along the ray by GetTolerance. Any hit within 0.0001 of one already
            // kept is dropped, so grazed shared edges count once and the earlier-sorted hit wins.
            List<MeshTriangle> list2 = System.Linq.Enumerable.ToList<MeshTriangle>(System.Linq.Enumerable.OrderBy<MeshTriangle, float>(list, (MeshTriangle a) => a.GetTolerance()));
            List<MeshTriangle> list3 = new List<MeshTriangle>();
            foreach (MeshTriangle item in list2)
            {
                bool inside = false;
                foreach (var item2 in list3)
                {
                    if (Math.Abs(item2.GetTolerance() - item.GetTolerance()) < 0.0001)
                    {
                        inside = true;
                    }
                }
                if (!inside)
                {
                    list3.Add(item);
                }
            }
            list2 = list3;
            // Hit 0 and the last hit are taken as the outer skin; interior hits pair as (1,2),
            // (3,4) and so on. With an odd count after dedupe, the ray adds nothing: 6 hits give
            // pairs (1,2) and (3,4).
            if (list2.Count >= 4 && list2.Count % 2 == 0)
            {
                for (int i = 1; i < list2.Count - 2; i += 2)
                {
                    int num = i + 1;
                    // HitTriangleIndex indexes layerIndices, which was built for the first mesh, so all hits
                    // are read as belonging to that mesh, including their normals taken from
                    // list2[0].Mesh.
                    int value = this.GetLayerIndices()[list2[i].HitTriangleIndex];
                    int value2 = this.GetLayerIndices()[list2[num].HitTriangleIndex];
                    if (value == value2 && this.GetLayerVolumes()[value] < 0f)
                    {
                        float dot = Vector33.Dot(list2[0].Mesh.GetFaceNormal(list2[i].HitTriangleIndex), vector);
                        float dot2 = Vector33.Dot(list2[0].Mesh.GetFaceNormal(list2[num].HitTriangleIndex), vector);

                        // A brace is added only when the pair's two faces point in opposite
                        // directions relative to the ray: the first along it, the second against
                        // it.
                        if (dot > 0f && dot2 < 0f)
                        {
                            Vector33 point = list2[i].GetCornerC();
                            Vector33 point2 = list2[num].GetCornerC();

                            StructuralMember member = new StructuralMember(AxisMode.Fixed, ref point, this.voxelSize);
                            StructuralMember member2 = new StructuralMember(AxisMode.Fixed, ref point2, this.voxelSize);
                            NodeLine line = new NodeLine(BeamKind.Brace, member, member2, null, null);

                            batch.Parts.Add(member);
                            batch.Parts.Add(member2);
                            batch.Supports.Add(line);
                        }
                    }
                }
            }
        }

        public float ComputeWeight(MeshModel mesh, int layer)
    {
        float num = 0f;
        float num2 = 0f;
        float num3 = 0f;
        for (int i = 0; i < mesh.GetTriangles().Length; i++)
        {
            if (this.GetLayerIndices()[i] == layer)
            {
                Vector33 vertex = mesh.TransformPoint(mesh.GetTriangleVertex(i, 0));
                Vector33 vertex2 = mesh.TransformPoint(mesh.GetTriangleVertex(i, 1));
                Vector33 vertex3 = mesh.TransformPoint(mesh.GetTriangleVertex(i, 2));
                Vector33 normal = mesh.GetFaceNormal(i);
                // num2 is the dot product of the normal with the first vertex. Summing area-like
                // term × (n·v) / 3 over a closed layer gives its signed volume, which is negative
                // for inward-facing shells.
                num2 = normal.X * vertex.X + normal.Y * vertex.Y + normal.Z * vertex.Z;
                num3 = RandomUtils.TetrahedronVolume(vertex, vertex2, vertex3, normal);
                // Degenerate triangles that yield NaN are skipped rather than poisoning the sum.
                if (!float.IsNaN(num3) && !float.IsNaN(num2))
                {
                    num += num3 * num2 / 3f;
                }
            }
        }
        return num;
    }
}
