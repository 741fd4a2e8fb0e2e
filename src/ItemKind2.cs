/// <summary>
/// None is 0, so default(ItemKind2) names no item kind.
/// </summary>
public enum ItemKind2
{
	None = 0,
	MachinePrintProfile = 1,
	PartList = 2,
	JobList = 3,
	SupportProfile = 4,
	Tool = 5,
	CustomControl = 6,
	Toolbelt = 7
}
