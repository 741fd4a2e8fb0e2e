/*
 * Splits G-code text into pieces and rejoins them into logical lines. The text is split by the
 * line pattern, then each piece by the token, prefix and suffix patterns in turn, and empty pieces
 * are dropped. A ForEach pass then uses pendingMarker and previousLine as running state to decide,
 * for each fragment, whether it starts a new line, is appended to the last one, or is held to be
 * prepended to the next.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

internal sealed class GcodeLineParser : LineParserBase
	{
		private static string tokenSplitPattern = EncodedStringTable.LookupString(-2032505638);

		private static string lineSplitPattern = EncodedStringTable.LookupString(-2032506311);

		private static string continuationPattern = EncodedStringTable.LookupString(-2032506138);

		private static string prefixPattern = EncodedStringTable.LookupString(-2032506151);

		private static string suffixPattern = EncodedStringTable.LookupString(-2032506598);

		public override List<string> SplitLines(string text)
		{
			List<string> list = Enumerable.ToList<string>(Regex.Split(text, lineSplitPattern));
			List<string> obj = Enumerable.ToList<string>(Enumerable.SelectMany<string, string>(list, (string part, int index) => Regex.Split(part, tokenSplitPattern)));
			List<string> prefixSplit = Enumerable.ToList<string>(Enumerable.SelectMany<string, string>(obj, (string part, int index) => Regex.Split(part, prefixPattern)));
			List<string> suffixSplit = Enumerable.ToList<string>(Enumerable.SelectMany<string, string>(prefixSplit, (string part, int index) => Regex.Split(part, suffixPattern)));
			List<string> lines = Enumerable.ToList<string>(Enumerable.Where<string>(suffixSplit, (string line) => !string.IsNullOrEmpty(line)));
			// These locals are captured by the lambda, so their values carry from one fragment to
			// the next.
			string pendingMarker = string.Empty;
			string previousLine = string.Empty;
			List<string> joinedLines = new List<string>();
			lines.ForEach(delegate(string line)
			{
				// flag marks a fragment matching the continuation or token pattern; such fragments
				// may be appended to the previous line instead of starting one.
				bool flag = Regex.IsMatch(line, continuationPattern) || Regex.IsMatch(line, tokenSplitPattern);
				// A prefix fragment is not emitted itself; it is held in previousLine and
				// prepended to the next ordinary fragment.
				if (Regex.IsMatch(line, prefixPattern))
				{
					pendingMarker = EncodedStringTable.LookupString(-2032505699);
					previousLine = line;
				}
				else if (Regex.IsMatch(line, suffixPattern))
				{
					joinedLines[joinedLines.Count - 1] += line;
					pendingMarker = EncodedStringTable.LookupString(-2032505617);
					previousLine = line;
				}
				else
				{
					if (pendingMarker == EncodedStringTable.LookupString(-2032505699))
					{
						line = previousLine + line;
						previousLine = string.Empty;
						pendingMarker = string.Empty;
					}
					// & binds tighter than ||, so below the first operand is (Count > 1 & flag),
					// or'd with the marker-and-pattern test.
					if (joinedLines.Count > 0 & flag && pendingMarker == string.Empty)
					{
						joinedLines[joinedLines.Count - 1] += line;
						pendingMarker = EncodedStringTable.LookupString(-2032505601);
						previousLine = line;
					}
					else if (joinedLines.Count > 1 & flag || (pendingMarker == EncodedStringTable.LookupString(-2032505601) && Regex.IsMatch(line, EncodedStringTable.LookupString(-2032505651))))
					{
						joinedLines[joinedLines.Count - 1] += line;
						pendingMarker = string.Empty;
						previousLine = line;
					}
					else
					{
						// No joining rule matched, so the fragment starts a new line and sets the
						// marker that allows a following match to join it.
						joinedLines.Add(line);
						pendingMarker = EncodedStringTable.LookupString(-2032505601);
						previousLine = line;
					}
				}
			});
			return joinedLines;
		}
	}
