/// <summary>
/// The licence the AppHost layer asks for features. This base is the state before any licence
/// is loaded: it grants nothing. A licence that was really loaded and checked (OnlineLicense, whose
/// checks run in LicenseClient) answers from its validator.
/// </summary>
internal class ApplicationLicense
{
    public virtual string GetProductName()
    {
        return ResourceStrings2.GetProductName();
    }

    public virtual bool IsValid()
    {
        return false;
    }

    public virtual bool HasLicense(LicenseType type)
    {
        return false;
    }

    public virtual bool HasFeature(LicenseType type)
    {
        return HasLicense(type);
    }

    public virtual bool HasFullLicense()
    {
        return false;
    }

    public virtual bool IsDeveloperLicense()
    {
        return false;
    }
}
