/*
 * Splits text into statements with five regex patterns loaded from resource strings, then merges
 * the pieces back into lines. SplitStatements splits by the line-break pattern, then splits each
 * piece by the separator, header and footer patterns in that order and drops empty pieces. Each
 * remaining piece goes, in order, to a fresh LineAccumulator, whose pendingState and previousLine
 * decide whether the piece starts a new line, joins the last one or waits for the next piece.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

internal sealed class JapaneseFontResolver : FontResolver
{
	private static string separatorPattern;

	private static string lineBreakPattern;

	private static string continuationPattern;

	private static string headerPattern;

	private static string footerPattern;

	static JapaneseFontResolver()
	{
		separatorPattern = ResourceStrings.GetString(1582511218);
		lineBreakPattern = ResourceStrings.GetString(1582511379);
		continuationPattern = ResourceStrings.GetString(1582511710);
		headerPattern = ResourceStrings.GetString(1582511731);
		footerPattern = ResourceStrings.GetString(1582511666);
	}

	public override List<string> SplitStatements(string text)
	{
		LineAccumulator accumulator = new LineAccumulator();
		List<string> collection1 = Regex.Split(text, lineBreakPattern).ToList();
		Func<string, int, IEnumerable<string>> firstSplitter = SplitFunctions.FirstSplitter;
		// The first call stores the delegate in the static field and later calls reuse it; the int
		// index that SelectMany passes is ignored.
		if (firstSplitter == null)
		{
			firstSplitter = SplitFunctions.Instance.SplitOnSeparator;
			SplitFunctions.FirstSplitter = firstSplitter;
		}
		List<string> collection = collection1.SelectMany(firstSplitter).ToList();
		Func<string, int, IEnumerable<string>> secondSplitter = SplitFunctions.SecondSplitter;
		if (secondSplitter == null)
		{
			secondSplitter = SplitFunctions.Instance.SplitOnHeader;
			SplitFunctions.SecondSplitter = secondSplitter;
		}
		// Empty pieces, such as those Regex.Split yields between adjacent matches or at the ends
		// of the text, are removed before accumulation.
		List<string> list = (from part in collection.SelectMany(secondSplitter).ToList().SelectMany(SplitFunctions.ThirdSplitter ?? (SplitFunctions.ThirdSplitter = SplitFunctions.Instance.SplitOnFooter)).ToList()
			where !string.IsNullOrEmpty(part)
			select part).ToList();
		// Accumulate compares pendingState with string.Empty and appends to lines, so all three
		// fields must be set before the first piece.
		accumulator.pendingState = string.Empty;
		accumulator.previousLine = string.Empty;
		accumulator.lines = new List<string>();
		list.ForEach(accumulator.Accumulate);
		return accumulator.lines;
	}

	[Serializable]
	private sealed class SplitFunctions
	{
		public static Func<string, int, IEnumerable<string>> FirstSplitter;

		public static Func<string, int, IEnumerable<string>> SecondSplitter;

		public static Func<string, int, IEnumerable<string>> ThirdSplitter;

		public static Func<string, bool> NonEmptyFilter;

		public static readonly SplitFunctions Instance = new SplitFunctions();

		internal IEnumerable<string> SplitOnSeparator(string text, int index)
		{
			return Regex.Split(text, separatorPattern);
		}

		internal IEnumerable<string> SplitOnHeader(string text, int index)
		{
			return Regex.Split(text, headerPattern);
		}

		internal IEnumerable<string> SplitOnFooter(string text, int index)
		{
			return Regex.Split(text, footerPattern);
		}
	}

	private sealed class LineAccumulator
	{
		public string pendingState;

		public string previousLine;

		public List<string> lines;

		internal void Accumulate(string line)
		{
			// isContinuation is taken from the piece before any header text is prefixed to it
			// below.
			bool isContinuation = Regex.IsMatch(line, continuationPattern) || Regex.IsMatch(line, separatorPattern);
			// A header piece is held in previousLine and prefixed to the next ordinary piece; a
			// header that is the last piece never reaches the result.
			if (Regex.IsMatch(line, headerPattern))
			{
				pendingState = ResourceStrings.GetString(1582508983);
				previousLine = line;
				return;
			}
			if (Regex.IsMatch(line, footerPattern))
			{
				// A footer joins the last gathered line, or becomes the first line when none
				// exists yet.
				if (lines.Count > 0)
				{
					lines[lines.Count - 1] += line;
				}
				else
				{
					lines.Add(line);
				}
				pendingState = ResourceStrings.GetString(1582508961);
				previousLine = line;
				return;
			}
			if (pendingState == ResourceStrings.GetString(1582508983))
			{
				line = previousLine + line;
				previousLine = string.Empty;
				pendingState = string.Empty;
			}
			// Right after a header merge pendingState is empty, so a continuation piece carrying
			// that header is appended to the last line.
			if (lines.Count > 0 & isContinuation && pendingState == string.Empty)
			{
				lines[lines.Count - 1] += line;
				pendingState = ResourceStrings.GetString(1582511185);
				previousLine = line;
				return;
			}
			// Example: once two lines are gathered, a continuation piece is appended even while
			// pendingState is set; otherwise a piece appends only if the last piece set the
			// new-line state and it matches the extra pattern.
			if (lines.Count > 1 & isContinuation || pendingState == ResourceStrings.GetString(1582511185) && Regex.IsMatch(line, ResourceStrings.GetString(1582511175)))
			{
				lines[lines.Count - 1] += line;
				pendingState = string.Empty;
				previousLine = line;
				return;
			}
			lines.Add(line);
			pendingState = ResourceStrings.GetString(1582511185);
			previousLine = line;
		}
	}
}
