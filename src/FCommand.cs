/*
 * Holds two separate helpers. ShapeSamplePage paints a rounded rectangle with a triangle inside
 * it. TimingLog records named lap times and logs them with their total.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using SkiaSharp;

internal sealed class ShapeSamplePage : IconDrawer
{
	protected override void OnPaintContent()
	{
		DrawRoundedRectangle(0.1f, 0.2f, 0.8f, 0.6f, 0.1f, SKColors.Red);
		DrawPolygon(new SKPoint[3]
		{
			new SKPoint(0.4f, 0.3f),
			new SKPoint(0.6f, 0.5f),
			new SKPoint(0.4f, 0.7f)
		}, GetInverseContrastColor(), false, "Translate", 1f);
	}
}

internal sealed class TimingLog
{
	public string Name;

	/// <summary>
	/// Lap watch used by BeginLap and EndLap. It stays null until Reset or SetLapWatch is called,
	/// so BeginLap needs one of them to run first.
	/// </summary>
	private Stopwatch sw;

	private string msg;

	public List<TimingEntry> Entries = new List<TimingEntry>();

	public Stopwatch Timer = new Stopwatch();

	public TimingLog(string FuncName)
	{
		Name = FuncName;
	}

	/// <summary>
	/// Static, so one lock is shared by every TimingLog instance. Only Record takes it.
	/// </summary>
	private static readonly object _lockObject = new object();

	public Stopwatch GetLapWatch()
	{
		return sw;
	}

	public void SetLapWatch(Stopwatch sw)
	{
		this.sw = sw;
	}

	public string GetCurrentLabel()
	{
		return msg;
	}

	public void SetCurrentLabel(string value)
	{
		msg = value;
	}

	public void Reset()
	{
		// Timer measures the whole run from Reset to Stop2, including any time between laps.
		Timer.Restart();
		Entries.Clear();
		SetLapWatch(new Stopwatch());
	}

	public void Stop2()
	{
		Timer.Stop();
	}

	public void BeginLap(string msg)
	{
		SetCurrentLabel(msg);
		GetLapWatch().Restart();
	}

	public void EndLap()
	{
		GetLapWatch().Stop();
		Record(GetLapWatch().ElapsedMilliseconds, GetCurrentLabel(), false);
		SetCurrentLabel(string.Empty);
	}

	public void Record(long value, string msg, bool Iserror)
	{
		lock (_lockObject)
		{
			Entries.Add(new TimingEntry
			{
				Msg = msg,
				Time = value,
				FuncWarning = Iserror
			});
		}
	}

	public void Report()
	{
		DebugDraw.LogMessage("\n" + Name + " Function Loggin List Start..");
		foreach (TimingEntry listLogging in Entries)
		{
			DebugDraw.LogMessage(listLogging.Msg + "  : " + listLogging.Time + " ms");
		}
		// Entries flagged as errors are left out of the sum. For example, laps of 10 and 20 ms
		// plus an error entry of 5 ms give 30 ms.
		long value = Entries.Where((TimingEntry a) => !a.FuncWarning).Sum((TimingEntry a) => a.Time);
		DebugDraw.LogMessage("Realy TotalTime  : " + Timer.ElapsedMilliseconds + " ms");
		DebugDraw.LogMessage("TotalTime  : " + value + " ms");
		DebugDraw.LogMessage("\n" + Name + " Function Loggin List Start..");
	}
}
