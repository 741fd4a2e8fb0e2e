/// <summary>
/// Converts between the window system's key codes and the program's FKey values (KeyConverter is
/// the one the start chain makes).
/// </summary>
public interface Navigator
{
    FCore.fservices.KeyService.FKey ToFKey(int keyCode, bool withControl, bool withAlt, bool withShift, bool withMeta);

    object ToKeys(FCore.fservices.KeyService.FKey key);
}

/// <summary>The names the window and the text boxes call the conversions by.</summary>
public static class NavigatorCalls
{
    public static FCore.fservices.KeyService.FKey ConvertToFKey(this Navigator keys, int keyCode, bool withControl, bool withAlt, bool withShift, bool withMeta) =>
        keys.ToFKey(keyCode, withControl, withAlt, withShift, withMeta);

    public static object ConvertToKeys(this Navigator keys, FCore.fservices.KeyService.FKey key) => keys.ToKeys(key);
}
