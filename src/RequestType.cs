/// <summary>
/// Login request kinds.
/// </summary>
public enum RequestType
{
    FLoginToServer,
    FLoginToIndustrial,
    FLoginLogout,
    FLoginLeaseRenewal,
}
