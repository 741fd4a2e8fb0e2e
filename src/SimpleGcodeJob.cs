/*
 * An export job that turns build layers into SizedCacheList slices and writes them to a single
 * file through SlcExportTask. The full constructor marks the job exported and records the layer
 * count, and the name-only constructor marks it unexported. BuildSegments must fill Slices first;
 * ExportJob then names the file from the first slice.
 */
using System;
using System.IO;
using System.Collections.Generic;
using SkiaSharp;
using FCore.pelleria;

internal sealed class SimpleGcodeJob : ExportTaskBase
	{
		public SimpleGcodeJob(string name, Machine machine, PrintProfile profile, SKBitmap thumbnail, int layerCount, float scale)
			: base(machine, name)
		{
			MarkExported(true);
			JobLayerCount = layerCount;
		}

		public SimpleGcodeJob(string name)
			: base(name)
		{
			MarkExported(false);
		}

		public override string GetBaseName()
		{
			return Path;
		}

		public override void BuildSegments(List<BuildLayer> layers)
		{
			foreach (BuildLayer layer in layers)
			{
				// Slices.Count before adding gives each segment its list position as index.
				SizedCacheList segment = new SizedCacheList(Slices.Count, layer.ZPositionMm, layer.ThicknessMm, null);
				segment.AssignItems(layer.GetItems());
				Slices.Add(segment);
			}
		}

		public override void ExportJob(Func<bool> cancel)
		{
			// With no slices, no directory is prepared and no file is written.
			if (Slices.Count == 0)
				return;
			PrepareDirectory();
			// The file sits in Path; its name is the slice file-name pattern expanded against the
			// first slice and this job, followed by a fixed suffix from the string table.
			string text = Path + FileSystemHelper.GetSeparator() + Slices[0].ExpandFilenamePattern(GetSliceFileName(), this) + EncodedStringTable.LookupString(-2032505003);
			new SlcExportTask((ExportContext2)null, (LogCallback)null, text, Slices).StartTimer(true);
			FinishExport();
		}

		protected override void SetProgress(int progress)
		{
		}

		public override bool TryLoad(Stream stream, string path)
		{
			return false;
		}

		public override void Generate(List<TimedOperation> operations, List<ReportCollector> reports, bool flag, Func<bool> cancel)
		{
		}
	}
