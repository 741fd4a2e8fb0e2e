/// <summary>
/// License types. Default is zero, so an unset field reads as Default.
/// </summary>
internal enum LicenseType
{
    Default,
    Hobby,
    Commercial,
    Industrial,
    ServerLicense,
    Sprues,
    DrabeTec
}
