/// <summary>
/// A licence held by the licence server: activation sends the key through LicenseClient, which
/// stores and validates what the server returns. Nothing is granted unless the client holds a
/// licence that passed its own validation.
/// </summary>
internal sealed class OnlineLicense : ApplicationLicense
{
    private readonly LicenseClient client;

    public OnlineLicense(LicenseClient client)
    {
        this.client = client;
    }

    public LicenseClient GetClient()
    {
        return client;
    }

    /// <summary>Sends the key to the licence server and reports its answer.</summary>
    public LicenseActivationResult Activate(string key)
    {
        CachedDocument answer = client.ActivateWithKey(key);
        return new LicenseActivationResult(answer.GetKind(), answer.GetKind() == LicenseStatus.Success ? string.Empty : client.GetErrorText() + answer.GetLabel());
    }

    public override bool IsValid()
    {
        return client.License != null && client.Validate(LicenseType.Default) && !client.HasErrors();
    }

    public override bool HasLicense(LicenseType type)
    {
        return IsValid() && client.Validate(type);
    }

    public override bool HasFullLicense()
    {
        return HasLicense(LicenseType.Commercial) || HasLicense(LicenseType.Industrial);
    }
}

/// <summary>Status and reason of one activation request.</summary>
internal sealed class LicenseActivationResult
{
    private readonly LicenseStatus status;
    private readonly string reason;

    public LicenseActivationResult(LicenseStatus status, string reason)
    {
        this.status = status;
        this.reason = reason ?? string.Empty;
    }

    public LicenseStatus GetStatus()
    {
        return status;
    }

    public string GetReason()
    {
        return reason;
    }
}
