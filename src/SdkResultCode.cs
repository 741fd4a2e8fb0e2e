/// <summary>
/// Result codes of the printer SDK calls. 0 is success; a code the enum does not define is
/// reported as UnknownError.
/// </summary>
public enum SdkResultCode
{
    Success = 0,
    UnknownError = -1,
}
