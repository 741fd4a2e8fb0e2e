/*
 * Exports sliced layers to the SLC format. When no layers were supplied, Execute slices the parts
 * and linked copies itself, with optional XY compensation and intersection removal. It then writes
 * either one file or a directory holding a file per part or linked copy, optionally split by the
 * support flag filters. WriteSlcStream writes the header text, reserved block and one-entry
 * sampling table. For each layer it then writes Z, the contour count and each contour closed as
 * float XY pairs relative to the machine origin, and finishes with the top Z and a terminator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.fobject;
using FCore.pelleria;
using FCore.objects;

[ToolbarHint(".slc",
	CommandCategory.Save,
	"\r\n      (Slice file). The program can export your job to a slice file when you give in a layer thickness. \r\nThere are several export options that can be used when using 'file -> save as slc'. For example: you could seperate supports and parts or define a manual layer thickness.\r\nUsing the SLC export format in the slice command will generate 1 file with all curves into your slice output folder/file.\r\n    ",
	0
	)]
internal sealed class SlcExportTask : ExportTask
{
	/// <summary>
	/// Null when the second constructor is used; Execute then fills it by slicing.
	/// </summary>
	private List<BuildLayer> layers;
	private FExportSlcSettings settings;

	public SlcExportTask(ExportContext2 p, LogCallback t, string l, List<BuildLayer> cl) : base(p, t, l, false)
	{
		layers = cl;
		settings = SceneState.GetSettings().ExportSlcSettings;
		Parts = SceneState.GetSliceableParts(false);
		LinkedCopies = SceneState.GetSliceableLinkedCopies();
	}

	/// <summary>
	/// Supplies no layers, so Execute slices; r selects which parts and linked copies are gathered.
	/// </summary>
	public SlcExportTask(ExportContext2 p, LogCallback t, string l, FExportSlcSettings s, bool r) : base(p, t, l, r)
	{
		settings = s;
		Parts = ExportTask.GetParts(r);
		LinkedCopies = ExportTask.GetLinkedCopies(r);
	}

	protected override void Execute()
	{
		// A missing output path throws before any slicing or file work.
		if (string.IsNullOrEmpty(GetOutputPath()))
		{
			throw new ArgumentNullException(EncodedStringTable.LookupString(-2032615471));
		}

		BeginExport();

		if (layers == null)
		{
			// The layer list comes from the tallest part's height and the configured layer
			// thickness.
			ModelSerializerHelper c = new ModelSerializerHelper(ModelMath.CreateLayers(ModelMath.GetMaxHeight(Parts), settings.LayerThickness), true);

			// Compensation is added only when it is non-zero.
			if (settings.HorizontalSizeCompensation != 0)
			{
				c.AddCorrection(new XYCompensationTool((double)settings.HorizontalSizeCompensation));
			}

			if (settings.RemoveIntersections)
			{
				c.AddCorrection(new SupportCurveOperationCommand(settings.SeperateSupportFiles ? FUnionSupportCurveOperation.SeparateSupports : FUnionSupportCurveOperation.UnionAll));
			}

			// When curve reduction is off, an allowed error of 0 is passed to Slice.
			float reduceError = settings.ReduceCurves ? settings.ReduceCurvesAllowedError : 0;
			c.ExportMode = true;

			foreach (ObjectGroup fs in Parts)
			{
				c.AddPart(fs);
			}

			foreach (FLinkedCopy s1 in LinkedCopies)
			{
				c.AddLinkedCopy(s1);
			}

			c.Slice(reduceError);

			// Stored so that both write paths below, including WriteSeparateFiles, use the same
			// sliced layers.
			layers = c.Layers;
		}

		if (settings.SeperateFiles)
		{
			// In this mode the output path becomes a directory, so a file with that name is
			// deleted first to allow the directory to be created.
			if (System.IO.File.Exists(GetOutputPath()))
			{
				System.IO.File.Delete(GetOutputPath());
			}

			if (!System.IO.Directory.Exists(GetOutputPath()))
			{
				System.IO.Directory.CreateDirectory(GetOutputPath());
			}

			foreach (ObjectGroup fs1 in Parts)
			{
				WriteSeparateFiles(fs1.Id, fs1.FileName);
			}

			foreach (FLinkedCopy fs1 in LinkedCopies)
			{
				WriteSeparateFiles(fs1.Id, fs1.Name);
			}
		}
		else
		{
			using (var stream = System.IO.File.Create(GetOutputPath()))
			{
				WriteSlcStream(stream, layers, true, false);
			}
		}

		EndExport();

		completionCallback?.Invoke(false, null);
	}

	private void WriteSeparateFiles(Guid o8, string o9)
	{
		// Every occurrence of the extension string is removed from the safe name before it is
		// appended once, so a name already ending in it is not doubled.
		string o10 = FileSystemHelper.ToSafeFileName(o9).Replace(EncodedStringTable.LookupString(-2032505003), string.Empty) + EncodedStringTable.LookupString(-2032505003);

		if (settings.SeperateSupportFiles)
		{
			// An empty suffix is replaced by a default and written back to the settings object, so
			// later calls reuse it.
			if (string.IsNullOrEmpty(settings.SeperateSupportFilesSuffix))
			{
				settings.SeperateSupportFilesSuffix = EncodedStringTable.LookupString(-2032641109);
			}
		}

		// The suffixed name inserts the suffix just before the extension.
		string o11 = o10.Replace(EncodedStringTable.LookupString(-2032505003), settings.SeperateSupportFilesSuffix + EncodedStringTable.LookupString(-2032505003));
		if (settings.SeperateSupportFiles)
		{
			using (var stream = System.IO.File.Create(GetOutputPath() + FileSystemHelper.GetSeparator() + o10))
			{
				// The two files get this id's layers filtered with the two boolean flags swapped;
				// the suffixed file takes the (true, false) filter.
				WriteSlcStream(stream, ModelSerializerHelper.FilterLayers(o8, false, true, layers), true, false);
			}

			using (var stream1 = System.IO.File.Create(GetOutputPath() + FileSystemHelper.GetSeparator() + FileSystemHelper.ToSafeFileName(o11)))
			{
				WriteSlcStream(stream1, ModelSerializerHelper.FilterLayers(o8, true, false, layers), true, false);
			}

			return;
		}

		// Without support separation, each id gets one file filtered with both flags false.
		using (var o12 = System.IO.File.Create(GetOutputPath() + FileSystemHelper.GetSeparator() + o10))
		{
			WriteSlcStream(o12, ModelSerializerHelper.FilterLayers(o8, false, false, layers), true, false);
		}
	}

	public void WriteSlcStream(System.IO.Stream stream, List<BuildLayer> slices, bool o, bool l)
	{
		var sw = new System.Diagnostics.Stopwatch();
		sw.Start();
		var bounds = new BoundingBox2(slices);
		var m_comment = new List<string>();
		m_comment.Add(EncodedStringTable.LookupString(-2032618955));
		m_comment.Add(EncodedStringTable.LookupString(-2032619001));
		if (l)
		{
			m_comment.Add(EncodedStringTable.LookupString(-2032618986));
		}
		else
		{
			m_comment.Add(EncodedStringTable.LookupString(-2032618910));
		}

		m_comment.Add(EncodedStringTable.LookupString(-2032618893) + ColorPalette.GetTimestamp());
		m_comment.Add(EncodedStringTable.LookupString(-2032618941));
		m_comment.Add(EncodedStringTable.LookupString(-2032618925));
		m_comment.Add(string.Format(EncodedStringTable.LookupString(-2032618867),
			bounds.GetMin().X, bounds.GetMax().X,
			bounds.GetMin().Y, bounds.GetMax().Y,
			bounds.GetMin().Z, bounds.GetMax().Z));

		var writer = new System.IO.BinaryWriter(stream, System.Text.Encoding.ASCII);

		foreach (string val in m_comment)
		{
			writer.Write(System.Text.Encoding.ASCII.GetBytes(val));
			// Each header line ends with the configured line ending.
			FileSystemHelper.WriteLineEnding(writer, settings.EndOfLineChar);
		}

		// When the configured line ending is not CRLF, an extra CR LF follows, so the header text
		// always ends with CR LF.
		if (settings.EndOfLineChar != FEndOfLineChar.CRLF)
		{
			writer.Write((byte)13);
			writer.Write((byte)10);
		}

		// 0x1A ends the header text; 256 zero bytes follow as the reserved block.
		writer.Write((byte)0x1A);
		byte[] reserved = new byte[256];
		writer.Write(reserved);
		// Finds the first layer with items; for example, if layers 0 and 1 are empty and layer 2
		// has curves, the result is 2. If no layer has items, it stays at the last index.
		int firstSliceWithCurves = 0;
		for (int i = 0; i < slices.Count; i++)
		{
			firstSliceWithCurves = i;
			if (slices[i].GetItems() != null && slices[i].GetItems().Count > 0)
			{
				break;
			}
		}

		// Sampling table with one entry: the first curve layer's bottom Z, its thickness, a line
		// width of 0.004 and a reserved 0.
		writer.Write((byte)1);
		writer.Write(slices[firstSliceWithCurves].ZBottom);
		writer.Write(slices[firstSliceWithCurves].ThicknessMm);
		writer.Write(0.004f);
		writer.Write(0f);

		int slN = 0;

		for (int i = firstSliceWithCurves; i < slices.Count; i++)
		{
			var sl = slices[i];

			// FirstLayerAtZ0 selects ZBottom over ZPositionMm as the Z written for each layer.
			if (settings.FirstLayerAtZ0)
			{
				writer.Write(sl.ZBottom);
			}
			else
			{
				writer.Write(sl.ZPositionMm);
			}

			// Counts only chains with non-null, non-empty points, the same ones written below, so
			// the count matches the data that follows.
			writer.Write((uint)sl.GetItems().Count(ch => ch.Points != null && ch.Points.Count > 0));
			foreach (Chunk chain in sl.GetItems())
			{
				if (chain.Points != null)
				{
					var curve = chain.Points;
					if (curve.Count == 0)
					{
						continue;
					}

					// One more than the stored points because the first point is repeated to close
					// the contour; for example, 4 points are written as 5.
					var pointCount = (uint)curve.Count + 1;
					writer.Write(pointCount);
					// Zero gaps are written for each contour.
					writer.Write((uint)0);
					foreach (var vertex in curve)
					{
						writer.Write((float)vertex.X - SceneState.GetMachine().OriginX);
						writer.Write((float)vertex.Y - SceneState.GetMachine().OriginY);
					}

					writer.Write((float)curve.First().X - SceneState.GetMachine().OriginX);
					writer.Write((float)curve.First().Y - SceneState.GetMachine().OriginY);
				}
			}

			// Progress is reported against the full layer count even though the loop starts at the
			// first layer with curves.
			ProgressReporter.ReportProgress(slN, slices.Count, LocalizedStrings.ResourceText1562());
			slN++;
		}

		// The top Z of the last layer followed by uint.MaxValue ends the layer data.
		writer.Write(slices.Last().ZTop);
		writer.Write(uint.MaxValue);
		// The writer is disposed only when o is true.
		if (o)
		{
			writer.Dispose();
		}

		sw.Stop();
		OnFinishedInMs(sw.ElapsedMilliseconds);
	}
}
