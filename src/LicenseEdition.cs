/// <summary>
/// License editions. Unknown is zero and is the value of an unset field.
/// </summary>
internal enum LicenseEdition
{
    Unknown,
    Hobby,
    Commercial,
    Industrial,
    Server,
    Educational,
    Development,
    Free
}
