/*
 * Adds line segments between ray hits inside chosen mesh components. For each model's first mesh
 * it lays a grid of lines over the model's bounds, rotates it twice about the bounds' centre and
 * casts each line as a ray. The mesh is first split into connected components, and ComputeWeight
 * gives each one a signed volume. AddSupports then joins hit pairs that lie on one negative-volume
 * component and whose face normals point along and against the ray. DoWork fills the component
 * fields before either helper reads them. Results for all models collect in one SupportBatch sent
 * through ProgressNotifier; SupportCandidate only stores a size and a position.
 */
using FCore.objects;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;


internal sealed class SupportCandidate : IModelItem
{
    public Vector3 Position;
    public float Width;
    public float Length;
    public float Depth;
    /// <summary>
    /// Stores the arguments as given, with no checks.
    /// </summary>
    public SupportCandidate(float width, float length, float depth, Vector3 position)
    {
        Position = position;
        Width = width;
        Length = length;
        Depth = depth;
    }
}

internal sealed class InfillSupportGenerator : ComputeTask, IComputeJob, IDisposable
{
    private List<RenderContext> models;
    private float gridSpacing;
    private float nodeSize;
    private bool mergeLines;
    private SupportBatch batch;
    /// <summary>
    /// Holds a component label per triangle. AddSupports indexes it by TriangleIndex and
    /// ComputeWeight by its triangle loop index, so it must cover every triangle of the mesh being
    /// processed.
    /// </summary>
    private int[] componentIds;
    private int componentCount;
    /// <summary>
    /// One entry per component label, filled by ComputeWeight inside DoWork.
    /// </summary>
    private float[] componentVolumes;

    private int[] GetComponentIds() { return componentIds; }

    private void SetComponentIds(int[] ids) { componentIds = ids; }

    private int GetComponentCount() { return componentCount; }

    private void SetComponentCount(int count) { componentCount = count; }

    private float[] GetComponentVolumes() { return componentVolumes; }

    private void SetComponentVolumes(float[] volumes) { componentVolumes = volumes; }

    /// <summary>
    /// spacing goes to gridSpacing and size to nodeSize. One batch is created here and shared by
    /// every model the job handles.
    /// </summary>
    public InfillSupportGenerator(LogCallback log, CommandCallback callback, List<RenderContext> models, float spacing, float size, bool merge) : base(callback, log)
    {
        this.models = models;
        nodeSize = size;
        gridSpacing = spacing;
        mergeLines = merge;
        batch = new SupportBatch();
    }

    /// <summary>
    /// Handles one model at a time, in list order. Setting Failed stops the job; once it is set, any
    /// later model is skipped and the batch gathered so far is reported.
    /// </summary>
    protected override void DoWork()
    {
        foreach (RenderContext selectedObject in models)
        {
            if (Failed)
            {
                break;
            }
            // Only the first mesh of each model is used, and a model with no mesh is skipped
            // without failing the job.
            Mesh mesh = selectedObject.GetMeshList().FirstOrDefault();
            if (mesh != null)
            {
                Vector3 size = selectedObject.GetPrimaryBox().Size();
                Vector3 center = selectedObject.GetPrimaryBox().Center();
                PropertyBlock block = new PropertyBlock(selectedObject, new FAttachedObjectSettings());
                // The grid is a cube whose edge is the size vector's Length() value, centred on the
                // model's bounds, so the grid reaches across the model whichever way it is turned.
                float halfSize = size.Length() / 2f;
                Vector3 halfExtent = new Vector3(halfSize);
                LineGridBuilder grid = new LineGridBuilder(center - halfExtent, center + halfExtent, gridSpacing);
                // Both rotations turn the grid about the same centre in this order. Rotations do
                // not commute, so swapping these two lines gives a different grid.
                grid.TransformPoints(MatrixFactory.RotateAroundAxis(45f, 0f, 0f, center));
                grid.TransformPoints(MatrixFactory.RotateAroundAxis(0f, 35.264f, 0f, center));
                ProgressReporter.Log(5, 100, ResourceStrings2.kzm());
                Tuple<int[], int> components = ((FaceMesh)selectedObject.GetMeshList().First()).LabelComponents(null);
                SetComponentIds(components.Item1);
                SetComponentCount(components.Item2);
                // The volumes array is sized from the component count. Each ComputeWeight call
                // reads componentIds, so SetComponentIds must run before this loop.
                SetComponentVolumes(new float[GetComponentCount()]);
                for (int i = 0; i < GetComponentCount(); i++)
                {
                    GetComponentVolumes()[i] = ComputeWeight(mesh, i);
                }

                // If no component has a negative volume (for example volumes {12.5, 3.0}), the job
                // fails here. It reports the mcc() message with the batch gathered from earlier
                // models and returns without handling later models.
                if (GetComponentVolumes().Count(v => v < 0f) == 0)
                {
                    Failed = true;
                    IsJobRunning = false;
                    ProgressNotifier.Invoke(Failed, batch, ResourceStrings2.mcc());
                    return;
                }

                for (int i = 0; i < grid.StartPoints.Count; i++)
                {
                    if (Failed)
                    {
                        break;
                    }

                    AddSupports(selectedObject, grid.StartPoints[i], grid.EndPoints[i], block);
                    // Progress spans 0 to 75 across the grid lines. With 200 lines, i = 50 gives
                    // 50 / 200 * 75 = 18.75, which is cast to 18.
                    ProgressReporter.Log(ArrayUtil2.ClampInt((int)((float)i / (float)grid.StartPoints.Count * 75f), 100, 0), 100, ResourceStrings2.lkb());
                }

                // If no grid line of this model produced a segment, the job fails and returns in
                // the same way.
                if (block.GetChildren().Count == 0)
                {
                    Failed = true;
                    IsJobRunning = false;
                    ProgressNotifier.Invoke(Failed, batch, ResourceStrings2.mcc());
                    return;
                }

                if (Failed)
                {
                    break;
                }

                // With merging on, all segments of this model become one FaceMesh in NodeLineColor
                // inside a new EmptyPropertyList. Otherwise the block and its separate segments
                // are added as they are.
                if (mergeLines)
                {
                    ProgressReporter.Log(95, 100, ResourceStrings2.lrm());
                    FaceMesh merged = FaceMesh.MergeMeshes(block.GetChildren(), new SKColor?(AppSettings.GetAppSettings().NodeLineColor));
                    EmptyPropertyList mergedList = new EmptyPropertyList(selectedObject, new FAttachedObjectSettings());
                    mergedList.GetChildren().Add(merged);
                    batch.Add(new ModelCommand(selectedObject, mergedList));
                }
                else
                {
                    batch.Add(new ModelCommand(selectedObject, block));
                }

                if (Failed)
                {
                    break;
                }
            }
        }

        IsJobRunning = false;
        ProgressNotifier.Invoke(Failed, batch, null);
    }

    public void AddSupports(RenderContext model, Vector3 start, Vector3 end, Bendable target)
    {
        Vector3 dir = (end - start).Normalized();
        Ray ray = new Ray(start, dir);
        List<Entity> hits = model.GetTracer().CastRayInto(ray, model.GetMeshList().First());

        // Hits are sorted by GetDistance() so that pairs (1,2), (3,4), and so on are the exit/entry pairs
        // along the ray.
        hits = hits.OrderBy(b => b.GetDistance()).ToList();

        // Drops any hit whose distance is within 0.0001 of a hit already kept, keeping the first
        // in sorted order. Distances 2.0, 2.00005 and 5.0 leave 2.0 and 5.0.
        List<Entity> newRs = new List<Entity>();
        foreach (var left in hits)
        {
            bool skip = false;
            foreach (var right in newRs)
            {
                if (Math.Abs(right.GetDistance() - left.GetDistance()) < 0.0001)
                {
                    skip = true;
                }
            }

            if (!skip)
            {
                newRs.Add(left);
            }
        }

        hits = newRs;

        // A ray with an odd number of hits, or fewer than four, adds no segments.
        if (hits.Count >= 4 && hits.Count % 2 == 0)
        {
            // With six hits, i takes the values 1 and 3, pairing hits (1,2) and (3,4); hits 0 and
            // 5 are never paired.
            for (int i = 1; i < hits.Count - 2; i += 2)
            {
                int l = i + 1;
                int fl = GetComponentIds()[hits[i].TriangleIndex];
                int fr = GetComponentIds()[hits[l].TriangleIndex];
                if (fl == fr)
                {
                    if (GetComponentVolumes()[fl] < 0f)
                    {
                        // Both normals are read from hits[0].HitMesh. A segment is added only when
                        // the first end's face points along the ray and the second end's face
                        // points against it.
                        float dirResultL = Vector3.Dot(hits[0].HitMesh.GetWorldFaceNormal(hits[i].TriangleIndex), dir);
                        float dirResultR = Vector3.Dot(hits[0].HitMesh.GetWorldFaceNormal(hits[l].TriangleIndex), dir);
                        if (dirResultL > 0f && dirResultR < 0f)
                        {
                            Vector3 left = hits[i].GetCenter();
                            Vector3 right = hits[l].GetCenter();
                            // Each end becomes a BeamNode of size nodeSize at the hit centre, and
                            // the Connection between the two nodes is appended to target.
                            BeamNode leftPoint = new BeamNode(model, SegmentKind.Line, left, nodeSize, 0f, AnchorKind.None, 1f);
                            BeamNode rightPoint = new BeamNode(model, SegmentKind.Line, right, nodeSize, 0f, AnchorKind.None, 1f);
                            Connection line = new Connection(LinkKind.Line, leftPoint, rightPoint, -1f, LinkMode.Default);
                            target.AppendSegment(line);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sums area * height / 3 over the triangles labelled with the given component. Here height is
    /// the dot product of the world face normal with the first corner, and triangles that give NaN
    /// are skipped. For example, area 6 and height -2 add -4, so the total's sign follows the
    /// normals and positions.
    /// </summary>
    public float ComputeWeight(Mesh mesh, int component)
    {
        float total = 0f, area = 0f, height = 0f;
        for (int i = 0; i < mesh.GetTriangles().Length; i++)
        {
            if (GetComponentIds()[i] == component)
            {
                Vector3 v0 = mesh.ToWorldPoint(mesh.GetCornerPosition(i, 0));
                Vector3 v1 = mesh.ToWorldPoint(mesh.GetCornerPosition(i, 1));
                Vector3 v2 = mesh.ToWorldPoint(mesh.GetCornerPosition(i, 2));
                Vector3 faceNormal = mesh.GetWorldFaceNormal(i);
                height = faceNormal.X * v0.X + faceNormal.Y * v0.Y + faceNormal.Z * v0.Z;
                area = ArrayUtil2.TetrahedronVolume(v0, v1, v2, faceNormal);
                if (!float.IsNaN(area) && !float.IsNaN(height))
                {
                    total += area * height / 3f;
                }
            }
        }
        return total;
    }
}
