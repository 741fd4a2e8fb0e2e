/*
 * Plain holder for a print profile's id, name and extra description.
 */
namespace FCore.fprinterconnect;

internal class FDevicePrintProfile {
    public string Id { get; set; }
    public string Name { get; set; }
    public string ExtraDesc { get; set; }
}
