/// <summary>
/// License modes. Unknown is zero and is the value of an unset field.
/// </summary>
internal enum LicenseMode
{
    Unknown,
    Trial,
    MachineLocked,
    Floating,
    Subscription
}
