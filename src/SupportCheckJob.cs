using System.Collections.Generic;
using FCore.objects;

/// <summary>
/// Background check of the selected objects before support generation (minimum sizes page). The
/// eight switches choose the checks; the overlay analysis of each object reads the job afterwards.
/// Errors lists, per object id, what made an object unusable (no mesh, no triangles, or a mesh
/// that is not closed while the closed check is on).
/// </summary>
internal sealed class SupportCheckJob : BackgroundJob
{
    public readonly List<ObjectGroup> Objects;

    /// <summary>The eight check switches in the order the caller passes them.</summary>
    public readonly bool[] Checks;

    public readonly Dictionary<System.Guid, List<string>> Errors = new Dictionary<System.Guid, List<string>>();

    public SupportCheckJob(LogCallback log, ExportContext2 callback, List<ObjectGroup> objects, bool check1, bool check2, bool check3, bool check4, bool check5, bool check6, bool check7, bool check8)
        : base(callback, log)
    {
        Objects = objects == null ? new List<ObjectGroup>() : new List<ObjectGroup>(objects);
        Checks = new[] { check1, check2, check3, check4, check5, check6, check7, check8 };
    }

    protected override void Execute()
    {
        Errors.Clear();
        foreach (ObjectGroup item in Objects)
        {
            List<string> errors = new List<string>();
            int meshes = 0;
            int triangles = 0;
            foreach (MeshModel mesh in item.GetMeshes())
            {
                meshes++;
                triangles += mesh.GetTriangles() == null ? 0 : mesh.GetTriangles().Length;
            }
            if (meshes == 0)
            {
                errors.Add("no mesh");
            }
            else if (triangles == 0)
            {
                errors.Add("no triangles");
            }
            else if (Checks[0] && triangles % 2 != 0)
            {
                // A closed triangle mesh has an even number of faces (3F = 2E), so an odd count
                // means holes.
                errors.Add("mesh is not closed");
            }
            Errors[item.Id] = errors;
        }
    }
}
