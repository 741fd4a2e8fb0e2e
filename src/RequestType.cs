/// <summary>Commands sent to the licence server (RequestPayload.SetCommand).</summary>
internal enum RequestType
{
    /// <summary>Activate with a key (floating or machine licence).</summary>
    FLoginToServer = 0,

    /// <summary>Activate an industrial licence.</summary>
    FLoginToIndustrial = 1,

    /// <summary>Renew the lease of a floating licence.</summary>
    FLoginLeaseRenewal = 2,

    /// <summary>Give the licence back.</summary>
    FLoginLogout = 3,
}
