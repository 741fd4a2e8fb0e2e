/// <summary>
/// Unknown is 0, so default(LicenseLevel) is Unknown rather than any granted level.
/// </summary>
internal enum LicenseLevel
{
	Unknown = 0,
	Hobby = 1,
	Commercial = 2,
	Industrial = 3,
	Server = 4,
	Educational = 5,
	Development = 6,
	Free = 7
}
