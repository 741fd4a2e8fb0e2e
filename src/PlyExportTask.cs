/*
 * Writes the scene's mesh groups to a PLY file, either as ASCII text or as binary, depending on
 * the settings passed in. Export first counts vertices and triangles over the models from
 * GetModels, so the header can declare them, then picks one writer. Each writer emits the header,
 * then the vertices of every included mesh, then the faces of every mesh. The vertex pass fills
 * the shared vertexOffsets list with a running total per mesh. The face pass reads it back in the
 * same traversal order to turn each mesh's local indices into file-wide indices.
 */
using FCore.objects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

[ToolbarHintAttribute(".ply", CommandCategory.Save, "\n     (Polygon file format) Used in some 3d scanners & dental industry\n    ", 0)]
internal sealed class PlyExportTask : ExportTask
{
	/// <summary>
	/// Running vertex totals: the list starts with 0 and gains one entry per mesh written, so entry
	/// k is the first file index of mesh k.
	/// </summary>
	List<int> vertexOffsets;

	FCore.pelleria.FExportPlySettings plySettings;

	public PlyExportTask(ExportContext2 a, LogCallback d, string o, FCore.pelleria.FExportPlySettings
		t, bool @as) : base(a, d, o, @as)
	{
		plySettings = t;

		SetVertexOffsets(new List<int>());
	}

	List<int> GetVertexOffsets()
	{
		return vertexOffsets;
	}

	void SetVertexOffsets(List<int> fs)
	{
		vertexOffsets = fs;
	}
	protected override void Export()
	{
		if (string.IsNullOrEmpty(GetSourcePath()))
		{
			// This check runs before anything is counted or any file is created.
			throw new ArgumentNullException(EncodedStringTable.LookupString(-2032615471));
		}

        BeginExport();

		GetContext()?.Invoke(LocalizedStrings.ResourceText1562(), 1, 100, string.Empty);

        int vc = 0, fid = 0;

		// The header counts come from these models plus their attached child groups, while the
		// writers below walk SceneState.stlObjects with their own filters.
		foreach (ObjectGroup ki in ExportTask.GetModels(GetRecursive()))
		{
			vc += ki.GetTotalVertexCount();
			fid += ki.GetTriangleCount();

			foreach (AttachedObjectGroup pg in ki.GetChildren())
			{
				vc += pg.GetTotalVertexCount();
				fid += pg.GetTriangleCount();
			}
		}

		if (plySettings.Binary)
		{
            // File.Create truncates any existing file at this path, and the using declaration
            // closes the stream at the end of this block, before EndExport runs.
            using var mk = File.Create(GetSourcePath());
			WriteBinary(mk, vc, fid);
        }
		else
		{
            using var msg = File.Create(GetSourcePath());
			WriteAscii(msg, vc, fid);
        }

		EndExport();

		callback(false, null);
    }

    void WriteAscii(Stream a, int d, int o)
	{
        using StreamWriter sw = new(a, Encoding.ASCII);

		sw.WriteLine(EncodedStringTable.LookupString(-2032512142));
		sw.WriteLine(EncodedStringTable.LookupString(-2032618430));
		sw.WriteLine(EncodedStringTable.LookupString(-2032618327));
		sw.WriteLine(EncodedStringTable.LookupString(-2032618339) + d.ToString());
		sw.WriteLine(EncodedStringTable.LookupString(-2032618261));
		sw.WriteLine(EncodedStringTable.LookupString(-2032618254));
		sw.WriteLine(EncodedStringTable.LookupString(-2032618279));
		sw.WriteLine(EncodedStringTable.LookupString(-2032618720) + o.ToString());
		sw.WriteLine(EncodedStringTable.LookupString(-2032618740));
		sw.WriteLine(EncodedStringTable.LookupString(-2032618656));
		
		// This seed entry makes the first mesh's faces use offset 0.
		GetVertexOffsets().Add(0);

		foreach (ObjectGroup hdl in SceneState.stlObjects.Where(IncludeInAsciiVertices))
		{
			foreach (MeshModel fio in hdl.GetAllMeshes())
			{
				WriteVertices(sw, fio);
			}

			foreach (AttachedObjectGroup gap in hdl.GetChildren())
			{
				foreach (MeshModel @is in gap.GetMeshModelList())
				{
					WriteVertices(sw, @is);
                }
            }
		}

		// Index into vertexOffsets that advances once per mesh, in the same group and child order
		// as the vertex loop, so the two loops must stay in step.
		int @where = 0;
		
		foreach (ObjectGroup hdl in SceneState.stlObjects.Where(IncludeInAsciiFaces))
		{
			foreach (MeshModel @add in hdl.GetAllMeshes())
			{
				WriteFaces(sw, @add, GetVertexOffsets()[@where]);
				@where++;
			}

			foreach (AttachedObjectGroup pg in hdl.GetChildren())
			{
				foreach (MeshModel @at in pg.GetMeshModelList())
				{
					WriteFaces(sw, @at, GetVertexOffsets()[@where]);
					@where++;
				}
			}
		}
    }

	void WriteVertices(StreamWriter a, MeshModel d)
	{
		for (int o = 0; o < d.GetVertices().Length; o++)
		{
			Vector33 t = d.TransformPoint(d.GetVertices()[o]);

			// Only X and Y are shifted by the machine origin, and Z is kept as transformed.
			t.X -= SceneState.GetMachine().OriginX;
			t.Y -= SceneState.GetMachine().OriginY;

			a.WriteLine(t.X.ToString() + EncodedStringTable.LookupString(-2032513257) + t.Y.ToString() + EncodedStringTable.LookupString(-2032513257) + t.Z.ToString());
		}

		// Example: after meshes with 4 and 6 vertices the list is [0, 4, 10], so the second mesh's
		// faces add 4 to their indices.
		GetVertexOffsets().Add(GetVertexOffsets().Last() + d.GetVertices().Length);
    }

	void WriteFaces(StreamWriter a, MeshModel d, int o)
	{
		for (int t = 0; t < d.GetTriangles().Length; t++)
		{
			a.Write(EncodedStringTable.LookupString(-2032469300));

			for (int @at = 0; @at < 3; @at++)
			{
				// Each face line is the leading token followed by three separator-joined indices,
				// each shifted by the mesh's offset, so local index 2 in the second mesh above
				// becomes 6.
				a.Write(EncodedStringTable.LookupString(-2032513257) + (d.GetTriangles()[t].Vertices[@at] + o));
            }

			a.WriteLine();
		}
    }

	void WriteBinary(Stream a, int d, int o)
	{
		using BinaryWriter bw = new(a, Encoding.ASCII);

		bw.Write(Encoding.ASCII.GetBytes(EncodedStringTable.LookupString(-2032512142)));
		// Every header line ends with byte 10, '\n'.
		bw.Write((byte)10);
		bw.Write(Encoding.ASCII.GetBytes(EncodedStringTable.LookupString(-2032618639)));
		bw.Write((byte)10);
		bw.Write(Encoding.ASCII.GetBytes(EncodedStringTable.LookupString(-2032618327)));
		bw.Write((byte)10);
		bw.Write(Encoding.ASCII.GetBytes(EncodedStringTable.LookupString(-2032618339) + d.ToString()));
		bw.Write((byte)10);
		bw.Write(Encoding.ASCII.GetBytes(EncodedStringTable.LookupString(-2032618261)));
		bw.Write((byte)10);
		bw.Write(Encoding.ASCII.GetBytes(EncodedStringTable.LookupString(-2032618254)));
		bw.Write((byte)10);
		bw.Write(Encoding.ASCII.GetBytes(EncodedStringTable.LookupString(-2032618279)));
		bw.Write((byte)10);
		bw.Write(Encoding.ASCII.GetBytes(EncodedStringTable.LookupString(-2032618720) + o.ToString()));
		bw.Write((byte)10);
		bw.Write(Encoding.ASCII.GetBytes(EncodedStringTable.LookupString(-2032618740)));
		bw.Write((byte)10);
		bw.Write(Encoding.ASCII.GetBytes(EncodedStringTable.LookupString(-2032618656)));
		bw.Write((byte)10);

		GetVertexOffsets().Add(0);

		foreach (ObjectGroup hdl in SceneState.stlObjects.Where(IncludeInBinaryVertices))
		{
			foreach (MeshModel fio in hdl.GetAllMeshes())
			{
				WriteVertices(bw, fio);
			}

			foreach (AttachedObjectGroup gap in hdl.GetChildren())
			{
				foreach (MeshModel @is in gap.GetMeshModelList())
				{
					WriteVertices(bw, @is);
				}
			}
		}

		int @where = 0;

		foreach (ObjectGroup hdl in SceneState.stlObjects.Where(IncludeInBinaryFaces))
		{
			foreach (MeshModel @add in hdl.GetAllMeshes())
			{
				WriteFaces(bw, @add, GetVertexOffsets()[@where]);
				@where++;
			}

			foreach (AttachedObjectGroup pg in hdl.GetChildren())
			{
				foreach (MeshModel @at in pg.GetMeshModelList())
				{
					WriteFaces(bw, @at, GetVertexOffsets()[@where]);
					@where++;
				}
			}
		}
	}

	void WriteVertices(BinaryWriter a, MeshModel d)
	{
		for (int o = 0; o < d.GetVertices().Length; o++)
		{
			Vector33 t = d.TransformPoint(d.GetVertices()[o]);

			t.X -= SceneState.GetMachine().OriginX;
			t.Y -= SceneState.GetMachine().OriginY;
			
			// The coordinates are written in BinaryWriter's little-endian binary form, with no
			// separators between them.
			a.Write(t.X);
			a.Write(t.Y);
			a.Write(t.Z);
		}

        GetVertexOffsets().Add(GetVertexOffsets().Last() + d.GetVertices().Length);
    }

	void WriteFaces(BinaryWriter a, MeshModel d, int o)
	{
		for (int t = 0; t < d.GetTriangles().Length; t++)
		{
			// Because the BinaryWriter uses ASCII encoding, this char is written as the single
			// byte 3, the per-face vertex count that comes before the three indices.
			a.Write('\u0003');

			for (int @at = 0; @at < 3; @at++)
			{
				// Each index has the mesh's offset added and is written little-endian by
				// BinaryWriter.
				a.Write(d.GetTriangles()[t].Vertices[@at] + o);
            }
		}
    }

	/// <summary>
	/// A group passes when xhf() is true, or when both xhf() and GetRecursive() are false.
	/// </summary>
	bool IncludeInAsciiVertices(ObjectGroup a)
	{
		if (a.GetSelected())
			return true;

		return a.GetSelected() == GetRecursive();
	}
	
	/// <summary>
	/// This uses the same test as IncludeInAsciiVertices, and keeping all four filters identical
	/// keeps each face pass reading the offsets its vertex pass produced.
	/// </summary>
	bool IncludeInAsciiFaces(ObjectGroup a)
	{
        if (a.GetSelected())
            return true;

        return a.GetSelected() == GetRecursive();
    }
	
	bool IncludeInBinaryVertices(ObjectGroup a)
	{
        if (a.GetSelected())
            return true;

        return a.GetSelected() == GetRecursive();
    }
	
	bool IncludeInBinaryFaces(ObjectGroup a)
	{
        if (a.GetSelected())
            return true;

        return a.GetSelected() == GetRecursive();
    }
}
