using System;

/// <summary>
/// Where the online mesh repair service is, when it is set: by the environment variable
/// RESINPREP_REPAIR_SERVICE (for example the loopback stand-in of stubs/MeshRepairServiceStandIn.cs),
/// or by code. Null when nothing is set; the built-in address is used then.
/// </summary>
public static class RepairServiceSettings
{
    private static string address;

    public static string Address
    {
        get
        {
            if (string.IsNullOrEmpty(address))
            {
                string fromEnvironment = Environment.GetEnvironmentVariable("RESINPREP_REPAIR_SERVICE");
                address = string.IsNullOrEmpty(fromEnvironment) ? null : fromEnvironment;
            }
            return address;
        }
        set => address = value;
    }
}
