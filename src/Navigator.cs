/// <summary>
/// Converts between the window system's key codes and the program's FKey values (KeyConverter is
/// the one the start chain makes).
/// </summary>
public interface Navigator
{
    FCore.fservices.KeyService.FKey ToFKey(int keyCode, bool withControl, bool withAlt, bool withShift, bool withMeta);

    object ToKeys(FCore.fservices.KeyService.FKey key);
}
