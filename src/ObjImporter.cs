/// <summary>
/// Imports a text mesh file into a single FaceMesh. Execute opens the file and hands an ASCII
/// reader to ParseObj. ParseObj first counts the lines for progress reporting, then rereads the
/// file. On that second pass it collects coordinate records and fan-triangulates face records into
/// flat triangle vertices, each triangle with one computed normal. The vertices are appended to
/// meshTriangles, and the mesh is wrapped in a RenderContext added to importedObjects.
/// StandardFrameSet draws a fixed diagram on a canvas.
/// </summary>
[ImageAttribute(".obj", SettingsPage.Open, "\r\n    (Wavefront .obj file) Used in the animation industry. When importing them the program only reads the triangles. Other polygons are converted back to 1 or multiple triangles. Textures are ignored.\r\n    ", 0)]
internal sealed class ObjImporter : ModelImporter
{
    private static char[] separators = new char[] { ' ' };

    public ObjImporter(CommandCallback primaryRenderWindow, LogCallback renderWindow, string fileName)
		: base(primaryRenderWindow, renderWindow, fileName)
	{
		this.useImportedMeshes = true;
	}

	protected override void Execute()
	{
		if (string.IsNullOrEmpty(this.GetFilePath()))
		{
			throw new System.ArgumentNullException(ResourceStrings.GetString(1582406624));
		}
		using (System.IO.Stream objstr = System.IO.File.OpenRead(this.GetFilePath()))
		{
			// Reads as ASCII but honours a byte-order mark if present; 2048 is the reader's buffer
			// size.
			System.IO.StreamReader sr = new System.IO.StreamReader(objstr, System.Text.Encoding.ASCII, true, 2048);
			try
			{
				this.ParseObj(sr);
			}
			finally
			{
				// The reader is disposed even when parsing throws, which also closes the
				// underlying stream.
				sr.Dispose();
			}
		}
	}

	public void ParseObj(System.IO.StreamReader sr)
	{
		string line;
		string[] parts;
		System.Collections.Generic.List<Vector3> vertices = new System.Collections.Generic.List<Vector3>();
		FaceMesh stlFileContents;
		System.Collections.Generic.List<Vector3> normals = new System.Collections.Generic.List<Vector3>();
		int i, fi, objFileStartPos, ti, q;
		System.Collections.Generic.List<Vector3> tmpList = new System.Collections.Generic.List<Vector3>();
		int lp;
		string vId;
		Vector3 v;
		int i1, i2;
		Vector3 minBoundary = new Vector3(float.MaxValue);
		Vector3 maxBoundary = new Vector3(float.MinValue);
		// This first pass only counts lines, so that progress can be scaled to the file length.
		for (objFileStartPos = 0; null != sr.ReadLine(); ++objFileStartPos)
		{
		}
		// Rewinds the underlying stream for the second, parsing pass.
		sr.BaseStream.Position = 0;
		// Reserves one id for the mesh itself; the triangle ids are reserved later, once the
		// triangle count is known.
		stlFileContents = new FaceMesh(AppSettings.ReserveNextId(1), AppSettings.NextModelColor());
		// fi is the number of lines between progress reports, giving about 30 reports. For
		// example, 3000 lines gives fi = 100, so reports fire at ti = 1, 101, 201 and so on. With
		// fewer than 30 lines fi is 0, and every counted line reports.
		fi = objFileStartPos / 30;
		int progresscounter = 0;
		ti = 0;
		while ((line = sr.ReadLine()) != null)
		{
			++ti;
			// Blank lines and lines starting with the ignored prefix are skipped, with no parsing
			// and no progress check.
			if (!(line.Trim() == string.Empty) && !line.StartsWith(ResourceStrings.GetString(1582508800)))
			{
				// Any exception while parsing a line is swallowed and the rest of that line is
				// dropped; this includes a bad number or an index beyond the vertices read so far.
				// Triangles already added from that line stay.
				try
				{
					line = line.Trim(separators);
					// Applies fixed substring replacements before splitting on single spaces, so
					// parts[0] is the record tag.
					line = line.Replace(ResourceStrings.GetString(1582508705), string.Empty).Replace(ResourceStrings.GetString(1582411197), ResourceStrings.GetString(1582503020)).Trim();
					parts = line.Split(separators);
					vId = parts[0];
					// Three coordinates are parsed, the running min/max bounds are widened, and
					// the point is stored in file order so face indices can refer to it.
					if (vId == ResourceStrings.GetString(1582411188))
					{
						// OBJ numbers use '.' whatever the system locale (as the writer puts them).
						float vpx = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
						float vpy = float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture);
						float vpz = float.Parse(parts[3], System.Globalization.CultureInfo.InvariantCulture);
						v = new Vector3(vpx, vpy, vpz);
						maxBoundary = Vector3.Max(v, maxBoundary);
						minBoundary = Vector3.Min(v, minBoundary);
						vertices.Add(v);
					}
					else if (vId == ResourceStrings.GetString(1582411141))
					{
						// Fewer than three parts throws, and the catch below skips the line. With
						// exactly three parts lp is 0, so no triangle is made.
						if (parts.Length < 3)
						{
							throw new System.FormatException(string.Format(ResourceStrings.GetString(1582411175), 0));
						}
						// Face indices are 1-based, and only the part before the first '/' is
						// used.
						i1 = int.Parse(parts[1].Split('/')[0]) - 1;
						// Fan triangulation around the first vertex. For example, "f 1 2 3 4" has
						// 5 parts, so lp = 2, giving the zero-based triangles (0,1,2) and (0,2,3).
						for (lp = parts.Length - 3, i = 0; i < lp; ++i)
						{
							i2 = int.Parse(parts[1 + i + 1].Split('/')[0]) - 1;
							q = int.Parse(parts[1 + i + 2].Split('/')[0]) - 1;
							// The normal is the normalised cross product of the two edges from the
							// first vertex, so the winding order sets its direction.
							Vector3 normal = Vector3.Cross(vertices[i2] - vertices[i1], vertices[q] - vertices[i1]).Normalized();
							tmpList.Add(vertices[i1]);
							tmpList.Add(vertices[i2]);
							tmpList.Add(vertices[q]);
							normals.Add(normal);
						}
					}
				}
				catch (System.Exception)
				{
				}
				if (progresscounter * fi < ti)
				{
					progresscounter++;
					ProgressReporter.Log(ti, objFileStartPos, ResourceStrings2.ImportingText());
				}
			}
		}
		// One Triangle2 is made per computed normal, and only its Normal is set here. The vertices
		// go to meshTriangles as a flat array, three per triangle, in the same order.
		stlFileContents.SetTriangles(new Triangle2[normals.Count]);
		for (i = 0; i < stlFileContents.GetTriangles().Length; ++i)
		{
			stlFileContents.GetTriangles()[i].Normal = normals[i];
		}
		this.meshTriangles.Add(tmpList.ToArray());
		// Reserves ids for the triangle count and passes the result as the mesh's base index.
		stlFileContents.AssignBaseIndex(AppSettings.ReserveNextId(stlFileContents.GetTriangles().Length));
		RenderContext stlObject = new RenderContext(this.GetFileName(), stlFileContents);
		this.importedObjects.Add(stlObject);
	}
}

/// <summary>
/// Draws a fixed figure in unit coordinates. Three border-coloured lines meet at (0.5, 0.4): one
/// reaches y 0.2 and two reach y 0.8. Accent rectangles span the bands 0 to 0.2 and 0.7 to 1.0.
/// </summary>
internal sealed class StandardFrameSet : CanvasBase
{
    protected override void OnDraw()
	{
		base.DrawLine(0.5f, 0.2f, 0.5f, 0.4f, ThemeConfig.GetBorderFillColor(), 2f);
		base.DrawLine(0.25f, 0.8f, 0.5f, 0.4f, ThemeConfig.GetBorderFillColor(), 2f);
		base.DrawLine(0.75f, 0.8f, 0.5f, 0.4f, ThemeConfig.GetBorderFillColor(), 2f);
		base.DrawRectangle(0f, 0f, 1f, 0.2f, ThemeConfig.GetAccentFillColor(), false, 1f);
		base.DrawRectangle(0f, 0.7f, 1f, 0.3f, ThemeConfig.GetAccentFillColor(), false, 1f);
	}
}
