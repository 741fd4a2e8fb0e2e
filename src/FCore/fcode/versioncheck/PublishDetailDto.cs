/*
 * Describes one release-note entry and parses its Text into a ChangeKind.
 */
using System;
namespace FCore.fcode.versioncheck;

[Serializable]
public sealed class PublishDetailDto
{
	public string Type { get; set; }

	public string Text { get; set; }

	public int AddedInBuildVersion { get; set; }

	public ChangeKind GetPublishStatus()
	{
		ChangeKind result = ChangeKind.Unknown;
		// Matching is case-sensitive, and numeric text also parses.
		Enum.TryParse<ChangeKind>(Text, out result);
		return result;
	}
}
