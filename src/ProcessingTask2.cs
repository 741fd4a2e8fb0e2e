/*
 * Runs in the background over the given object groups and processes the first mesh of each. It
 * finishes the mesh build, then checks edges, faces and intersections, and then searches for
 * holes. Each step sends progress out of 100 to the status callback, tagged with the group's
 * label. Groups with no mesh are skipped. After the loop it reports 100, clears isRunning and
 * passes StopRequested to the completion callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

internal sealed class ProcessingTask2 : BackgroundJob, IProgressReporter, IDisposable
{
    #region - Fields -
    /// <summary>
    /// Holds a reference to the caller's list, so later changes to that list show up here.
    /// </summary>
    private List<ObjectGroup> objectGroups;
    #endregion

    #region - Constructor -
    public ProcessingTask2(LogCallback logCallback, ExportContext2 context, List<ObjectGroup> objectGroups) : base(context, logCallback)
    {
        this.objectGroups = objectGroups;
    }
    #endregion

    #region - Methods -
    #region Protected Methods
    protected override void Execute()
    {
        foreach (ObjectGroup group in objectGroups)
        {
            MeshModel model = group.GetAllMeshes().FirstOrDefault();
            if (model == null)
                continue;

            if (model is MeshModel mesh)
            {
                GetStatusCallback().Invoke(EncodedStringTable.LookupString(-2032476565), 0, 100, group.Label);
                GetStatusCallback().Invoke(EncodedStringTable.LookupString(-2032476559), 10, 100, group.Label);
                // The steps run in a fixed order: build, edges, faces, intersections, then holes.
                // Progress jumps from 40 to 80 across the intersection check.
                mesh.FinishBuild(0, 0, false);
                GetStatusCallback().Invoke(EncodedStringTable.LookupString(-2032476577), 20, 100, group.Label);
                mesh.CheckEdges();
                GetStatusCallback().Invoke(EncodedStringTable.LookupString(-2032476507), 30, 100, group.Label);
                mesh.CheckFaces();
                GetStatusCallback().Invoke(EncodedStringTable.LookupString(-2032476532), 40, 100, group.Label);
                mesh.CheckIntersections();
                GetStatusCallback().Invoke(EncodedStringTable.LookupString(-2032476559), 80, 100, group.Label);
                // Only the int part of the result is kept, as the mesh's ActiveIndex. The id array
                // is dropped.
                Tuple<int[], int> result = mesh.FindHoleIds(null);
                mesh.ActiveIndex = result.Item2;
            }
        }

        GetStatusCallback().Invoke(EncodedStringTable.LookupString(-2032476523), 100, 100, string.Empty);
        // isRunning is cleared before the completion callback runs, so the callback sees the task
        // as stopped.
        isRunning = false;
        completionCallback.Invoke(StopRequested, null);
    }
    #endregion
    #endregion
}
