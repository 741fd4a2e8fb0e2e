/// <summary>
/// Change categories. Unknown is the first member, so it is zero and is the value of an unset
/// ChangeKind.
/// </summary>
public enum ChangeKind
{
    Unknown,
    BugFix,
    FeatureAdded,
    FeatureImproved,
    DocumentationUpdated,
    Other
}
