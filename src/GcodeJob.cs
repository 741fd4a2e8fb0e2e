/*
 * An export job that turns build layers into slices and writes them through SlaGCodeExporter to
 * the machine's G-code filename inside the job directory. The full constructor marks the job
 * exported, records the layer count and takes the G-code path from the machine. The name-only
 * constructor marks it unexported and leaves the path unset. BuildSegments must fill Slices before
 * ExportJob, which does nothing when there are none.
 */
using System;
using System.IO;
using System.Collections.Generic;
using SkiaSharp;
using FCore.pelleria;

internal sealed class GcodeJob : ExportTaskBase
	{
		private string gcodePath;

		public GcodeJob(string name, Machine machine, PrintProfile profile, SKBitmap thumbnail, int layerCount, float scale)
			: base(machine, name)
		{
			MarkExported(true);
			JobLayerCount = layerCount;
			SetGcodePath(machine.GcodeFilename);
		}

		public GcodeJob(string name)
			: base(name)
		{
			MarkExported(false);
		}

		public string GetGcodePath()
		{
			return gcodePath;
		}

		public void SetGcodePath(string path)
		{
			gcodePath = path;
		}

		public override string GetBaseName()
		{
			return Path;
		}

		public override void BuildSegments(List<BuildLayer> layers)
		{
			foreach (BuildLayer layer in layers)
			{
				// Passing Slices.Count before adding gives each segment its list position as
				// index: 0, 1, 2 and so on.
				CacheSizeCalculator segment = new CacheSizeCalculator(Slices.Count, layer.ZPositionMm, layer.ThicknessMm, null);
				segment.AssignItems(layer.GetItems());
				Slices.Add(segment);
			}
		}

		public override void ExportJob(Func<bool> cancel)
		{
			if (Slices.Count == 0)
				return;
			PrepareDirectory();
			string text = Path + FileSystemHelper.GetSeparator() + GetGcodePath();
			new SlaGCodeExporter(null, null, text, Slices).StartTimer(true);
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
