/*
 * Writes the exported objects' triangle meshes to an ASCII Wavefront OBJ file, with one named
 * group per mesh. ExportFile wraps WriteObjContent with the protocol start and end and then
 * reports completion. WriteObjContent walks each object's own models and then each child's models,
 * and passes WriteMeshGroup a running vertex offset, because OBJ face indices count every vertex
 * written earlier in the file.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using FCore.objects;

[ToolbarHint(".obj", CommandCategory.Save,
     "\r\n    (Wavefront .obj file) Similar to .stl also .obj files can be exported. These are created with only triangles and no textures.\r\n    ", 0)]
sealed class ObjExporter : ExportTask
{
    private List<MeshModel> meshes;

    public List<MeshModel> GetMeshes()
    {
        return meshes;
    }

    public void SetMeshes(List<MeshModel> dd)
    {
        meshes = dd;
    }

    protected override void ExportFile()
    {
        PrepareProtocol();

        using (Stream sf = File.Create(GetFilePath()))
        {
            WriteObjContent(sf);
        }

        WriteProtocolEnd();
        completionCallback?.Invoke(false, null);
    }

    public void WriteObjContent(Stream sf)
    {
        // Disposing the writer in finally flushes it and closes sf too, so the stream cannot be
        // written to after this method returns.
        var streamWriter = new StreamWriter(sf, Encoding.ASCII);
        try
        {
            streamWriter.WriteLine("# Obj File");
            streamWriter.WriteLine("");

            var totalTriangleMeshes = 0;
            // This first pass only sizes the progress report: it counts one per object plus each
            // child's model count.
            foreach (var fStlObject in GetObjects(GetSelectedOnly()))
            {
                totalTriangleMeshes++;
                foreach (var subMesh in fStlObject.GetChildren())
                {
                    totalTriangleMeshes += subMesh.GetModels().Count;
                }
            }

            var counter = 0;
            // Sum of the vertices written so far; after a 4-vertex mesh, the next mesh's vertex 0
            // is written as face index 5.
            var vertexOffset = 0;

            foreach (var currentMesh in GetObjects(GetSelectedOnly()))
            {
                foreach (var trinagleMesh in currentMesh.EnumerateModels())
                {
                    counter++;

                    ProgressReporter.PrintProtocolProgressAndShutDownIfRequested(counter, totalTriangleMeshes, " " + LocalizedStrings.ResourceText1562() + " " + currentMesh.Name);

                    WriteMeshGroup(streamWriter, trinagleMesh, EncodedStringTable.LookupString(-2032618029) + counter.ToString(), vertexOffset);
                    vertexOffset += trinagleMesh.GetVertices().Length;
                }

                foreach (var reliefObject in currentMesh.GetChildren())
                {
                    // The counter also advances once for each child before its models, so group
                    // numbers skip one value at every child.
                    counter++;

                    ProgressReporter.PrintProtocolProgressAndShutDownIfRequested(counter, totalTriangleMeshes, " " + LocalizedStrings.ResourceText1562() + " " + reliefObject.Name);

                    foreach (var trinagleMesh in reliefObject.EnumerateModels())
                    {
                        counter++;
                        ProgressReporter.PrintProtocolProgressAndShutDownIfRequested(counter, totalTriangleMeshes, " " + LocalizedStrings.ResourceText1562() + " " + currentMesh.Name);

                        WriteMeshGroup(streamWriter, trinagleMesh, EncodedStringTable.LookupString(-2032618029) + counter.ToString(), vertexOffset);
                        vertexOffset += trinagleMesh.GetVertices().Length;
                    }
                }
            }
        }
        finally
        {
            streamWriter.Dispose();
        }
    }

    public void WriteMeshGroup(StreamWriter sw, MeshModel currentMesh, string objectName, int t)
    {
        sw.WriteLine(objectName);

        //write vertices
        for (int i = 0; i < currentMesh.GetVertices().Length; i++)
        {
            // Points go through the mesh's own transform and are then shifted so the machine
            // origin becomes X=0, Y=0; Z is written unshifted.
            var v = currentMesh.TransformPoint(currentMesh.GetVertices()[i]);
            v.X -= SceneState.GetMachine().OriginX;
            v.Y -= SceneState.GetMachine().OriginY;

            // Invariant culture keeps '.' as the decimal separator whatever the system locale is.
            sw.WriteLine("v " + v.X.ToString(CultureInfo.InvariantCulture) + " " + v.Y.ToString(CultureInfo.InvariantCulture) + " " + v.Z.ToString(CultureInfo.InvariantCulture));
        }

        //write triangles
        for (int i = 0; i < currentMesh.GetTriangles().Length; i++)
        {
            sw.Write("f ");
            for (int j = 0; j < 3; j++)
            {
                // OBJ indices are 1-based and global: local index 2 in a mesh that follows 4
                // earlier vertices becomes 2+4+1=7. The "f " prefix plus a leading space before
                // each index puts two spaces after f.
                sw.Write(" " + (currentMesh.GetTriangles()[i].VertexIndices[j] + t + 1).ToString());
            }
            sw.WriteLine();
        }
    }
}
