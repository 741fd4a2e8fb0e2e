/// <summary>
/// Default is 0, so an unset or default(LicenseType) field reads as Default. LicenseType and
/// LicenseLevel agree by number only for 0 to 4. From 5 on they differ (5 is Sprues here and
/// Educational there), so a numeric cast between them changes meaning.
/// </summary>
internal enum LicenseType
{
	Default = 0,
	Hobby = 1,
	Commercial = 2,
	Industrial = 3,
	ServerLicense = 4,
	Sprues = 5,
	DrabeTec = 6
}
