/*
 * Carries one published build's metadata and turns it into a one-line label for display.
 */
using System;
using System.Collections.Generic;
namespace FCore.fcode.versioncheck;

[Serializable]
public sealed class PublishesDto
{
	public DateTime Inserted { get; set; }

	public int Version { get; set; }

	public bool Stable { get; set; }

	public string ReleaseNotes { get; set; }

	public string Platform { get; set; }

	public string InSoftwareDownloadUrl { get; set; }

	public List<PublishDetailDto> ReleaseNotesDetails { get; set; }

	public string BuildDisplayText()
	{
		int version = Version;
		// The label is the version number, then a looked-up string, then the date, then a further
		// looked-up string only when Stable is true.
		string text = version.ToString() + EncodedStringTable.LookupString(-2032500816);
		// Date drops the time of day, and ToShortDateString formats it in the current culture.
		DateTime date = Inserted.Date;
		string text2 = text + date.ToShortDateString();
		if (Stable)
		{
			text2 += EncodedStringTable.LookupString(-2032506539);
		}
		return text2;
	}
}
