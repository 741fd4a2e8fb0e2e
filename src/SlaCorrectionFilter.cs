/*
 * Shifts every contour point of a layer by offsets read from two correction tables, one keyed by X
 * and one by Y. This happens only when the machine is an SLA type with both correction switches
 * on. The constructor decides once whether the filter is active and parses both tables from the
 * machine's text. HandleAction then changes each point in place and times the pass with the base
 * class's timer.
 */
using Axtra3D.Bridge.SDK;
using FCore.fpgl;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

internal sealed class SlaCorrectionFilter : ActionHandlerBase
{
	private bool enabled = false;
	private List<Point2D> correctionX;
	private List<Point2D> correctionY;
	public SlaCorrectionFilter(FCore.pelleria.Machine a)
		: base(ResourceStrings2.lvk())
	{
		// All three conditions must hold. Otherwise enabled stays false, both tables stay null and
		// HandleAction returns before reading them.
		if (a.SlaCoordinateCorrection && a.SectionSlaCoordinateCorrection && a.Type == FCore.pelleria.MachineType.SLA)
		{
			enabled = true;
			correctionX = ParseCorrectionTable(a.SlaCoordinateCorrectionX);
			correctionY = ParseCorrectionTable(a.SlaCoordinateCorrectionY);
		}
	}

	public override void HandleAction(Layer layer)
	{
		List<Contour> list = layer.GetContourList();
		if (!enabled)
		{
			return;
		}
		Stopwatch stopwatch = StartTimer();
		foreach (Contour item in list)
		{
			for (int i = 0; i < item.PointList.Count; i++)
			{
				// The X offset is looked up by the point's X and the Y offset by its Y, so each
				// axis is corrected independently.
				double dx = GeometryUtil.Interpolate(correctionX, item.PointList[i].X);
				double num = GeometryUtil.Interpolate(correctionY, item.PointList[i].Y);
				item.PointList[i] += new Point2D(dx, num);
			}
		}
		StopTimer(stopwatch);
	}

	public static List<Point2D> ParseCorrectionTable(string a)
	{
		List<Point2D> list = new List<Point2D>();
		if (string.IsNullOrEmpty(a))
		{
			return list;
		}
		using (StringReader stringReader = new StringReader(a))
		{
			string input;
			while ((input = stringReader.ReadLine()) != null)
			{
				// Text from a semicolon onward is dropped, then the rest is split on single
				// spaces. For example, "10 0.2 ; edge" yields "10", "0.2" and an empty field,
				// giving the point (10, 0.2). Lines with fewer than two fields, or whose first two
				// fields fail to parse in the current culture, are skipped.
				string[] array = Regex.Replace(input, ";.*", string.Empty).Split(' ');
				if (array.Length <= 1)
				{
					continue;
				}
				double result = 0.0;
				double result2 = 0.0;
				if (double.TryParse(array[0], out result) && double.TryParse(array[1], out result2))
				{
					list.Add(new Point2D(result, result2));
				}
			}
		}
		// Entries are sorted by X ascending; null or empty input gives an empty list.
		return list.OrderBy((Point2D point) => point.X).ToList();
	}
}
