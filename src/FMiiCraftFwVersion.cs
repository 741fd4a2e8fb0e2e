/// <summary>
/// Firmware generation of a MiiCraft printer; the protocol differs from 5.6.0 t8 on.
/// </summary>
public enum FMiiCraftFwVersion
{
    fw560_t2_OrLower,
    fw560_t8_OrHigher
}
