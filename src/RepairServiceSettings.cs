using System;

/// <summary>
/// Where the online mesh repair service is. The address can be set with the environment variable
/// RESINPREP_REPAIR_SERVICE; it defaults to the loopback stand-in (stubs/MeshRepairServiceStandIn),
/// which is started on first use when the address is a localhost one.
/// </summary>
public static class RepairServiceSettings
{
    public const string DefaultAddress = "http://localhost:5391/";

    private static string address;

    public static string Address
    {
        get
        {
            if (string.IsNullOrEmpty(address))
            {
                string fromEnvironment = Environment.GetEnvironmentVariable("RESINPREP_REPAIR_SERVICE");
                address = string.IsNullOrEmpty(fromEnvironment) ? DefaultAddress : fromEnvironment;
            }
            return address;
        }
        set => address = value;
    }
}
