/// <summary>
/// Unknown is 0, so default(ChangeKind) is Unknown.
/// </summary>
public enum ChangeKind
{
	Unknown = 0,
	BugFix = 1,
	FeatureAdded = 2,
	FeatureImproved = 3,
	DocumentationUpdated = 4,
	Other = 5
}
