/// <summary>
/// Writes the filtered render contexts' meshes as Wavefront OBJ text. DoWork creates the file and
/// passes the stream to WriteObject. WriteObject first totals items for progress, then writes each
/// mesh through WriteGroup with a running vertex offset, because OBJ face indices are 1-based and
/// count across the whole file. Vertices are written after the mesh transform and the machine
/// origin shift.
/// </summary>
[ImageAttribute(".obj", SettingsPage.Save, "\r\n    (Wavefront .obj file) Similar to .stl also .obj files can be exported. These are created with only triangles and no textures.\r\n    ", 0)]
internal sealed class ObjExporter : FileScanBase
{
	public ObjExporter(NotifyHandler notify, LogCallback log, string path, bool selectionOnly) : base(notify, log, path, selectionOnly)
	{
	}
	private System.Collections.Generic.List<Mesh> meshes;
	public System.Collections.Generic.List<Mesh> GetMeshes()
	{
		return this.meshes;
	}
	public void SetMeshes(System.Collections.Generic.List<Mesh> value)
	{
		this.meshes = value;
	}
	protected override void DoWork()
	{
		this.StartOperation();
		// The file is closed before StopOperation and CompletionCallback run. If writing throws, neither of them
		// is reached.
		using (System.IO.Stream stFile = System.IO.File.Create(this.GetSourcePath()))
		{
			this.WriteObject(stFile);
		}
		this.StopOperation();
		if (CompletionCallback != null)
		{
			CompletionCallback(false, null);
		}
	}
	public void WriteObject(System.IO.Stream stFile)
	{
		// Disposing the writer also closes the stream it wraps.
		using (System.IO.StreamWriter stwObj = new System.IO.StreamWriter(stFile, System.Text.Encoding.ASCII))
		{
			stwObj.WriteLine("mtllib logo.mtl");
			stwObj.WriteLine("");
			// The total is one per context plus, for each child, that child's own child count. A
			// context with two children holding 3 meshes each gives 1+3+3=7.
			int count = 0;
			foreach (RenderContext topo in FilterObjects(this.GetRecursive()))
			{
				count++;
				foreach (ChildItem child in topo.GetChildren())
				{
					count = count + child.GetChildren().Count;
				}
			}
			int currentCount = 0;
			// Counts the vertices already written. After a first mesh of 4 vertices, the next
			// mesh's vertex 0 is written as index 5.
			int numVerticesWritten = 0;
			foreach (RenderContext stl in FilterObjects(this.GetRecursive()))
			{
				foreach (Mesh mesh in stl.CopyChildren())
				{
					currentCount++;
					ProgressReporter.Log(currentCount, count, " " + ResourceStrings2.nka() + " " + stl.Name);
					this.WriteGroup(stwObj, mesh, "f" + currentCount.ToString(), numVerticesWritten);
					// Added only after the mesh is written, so its own faces use the offset from
					// before it.
					numVerticesWritten += mesh.GetVertices().Length;
				}
				foreach (ChildItem child in stl.GetChildren())
				{
					// The counter advances once for the child itself and then again for each of
					// its meshes.
					currentCount++;
					ProgressReporter.Log(currentCount, count, " " + ResourceStrings2.nka() + " " + child.Name);
					foreach (Mesh childMesh in child.CopyChildren())
					{
						currentCount++;
						// Progress for a child's meshes shows the context's name, not the child's.
						ProgressReporter.Log(currentCount, count, " " + ResourceStrings2.nka() + " " + stl.Name);
						this.WriteGroup(stwObj, childMesh, "f" + currentCount.ToString(), numVerticesWritten);
						numVerticesWritten += childMesh.GetVertices().Length;
					}
				}
			}
		}
	}
	public void WriteGroup(System.IO.StreamWriter stwObj, Mesh mesh, string description, int numVerticesAlreadyWritten)
	{
		stwObj.WriteLine(description);
		for (int i = 0; i < mesh.GetVertices().Length; i++)
		{
			// The mesh transform is applied first. The machine origin shift then applies to the
			// first two components only, and the third is written unchanged. InvariantCulture keeps
			// '.' as the decimal separator whatever the system locale.
			Vector3 vertex = mesh.TransformPoint(mesh.GetVertices()[i]);
			// GetSelectedMachine is called again for each coordinate of each vertex.
			vertex.X = vertex.X - AppSettings.GetSelectedMachine().OriginX;
			vertex.Y = vertex.Y - AppSettings.GetSelectedMachine().OriginY;
			stwObj.WriteLine("v " + vertex.X.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + vertex.Y.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + vertex.Z.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
		for (int i = 0; i < mesh.GetTriangles().Length; i++)
		{
			stwObj.Write("f");
			for (int j = 0; j < 3; j++)
			{
				// Adding the offset and 1 turns a 0-based corner index into a file-wide 1-based
				// OBJ index. For example, offset 4 and corner 2 give 7.
				stwObj.Write(" " + (mesh.GetTriangles()[i].CornerIndices[j] + numVerticesAlreadyWritten + 1).ToString());
			}
			stwObj.WriteLine();
		}
	}
}
