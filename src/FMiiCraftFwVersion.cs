/// <summary>
/// Firmware generation of a MiiCraft printer; the protocol differs from 5.6.0 t8 on. The newer one is the default (0):
/// MiiCraftPrinter sets the older one only when a status read reports 5.6.0.2 or lower.
/// </summary>
public enum FMiiCraftFwVersion
{
    fw560_t8_OrHigher,
    fw560_t2_OrLower
}
