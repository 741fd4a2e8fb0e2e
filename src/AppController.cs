/// <summary>
/// The licence controller of the AppStartup layer (AppStartup.GetAppController). LicenseManager
/// (lease-based, online) and LicenseManager2 (licence file) derive from it; each answer comes from
/// the subclass's own check, so nothing here grants a feature by itself. A controller of another
/// kind grants nothing.
/// </summary>
internal abstract class AppController
{
    /// <summary>Whether the licence grants the feature (or licence type).</summary>
    public virtual bool HasLicense(LicenseType type)
    {
        if (this is LicenseManager manager)
            return manager.HasFeature(type);
        if (this is LicenseManager2 manager2)
            return manager2.HasLicense() && manager2.ValidateRequest(type);
        return false;
    }

    public bool IsLicensed(LicenseType type) => HasLicense(type);

    public bool __n1b4f0f0f452360c6f44e822a(LicenseType type) => HasLicense(type);

    /// <summary>Whether any valid licence is held.</summary>
    public virtual bool HasLicense()
    {
        if (this is LicenseManager2 manager2)
            return manager2.HasLicense();
        return HasLicense(LicenseType.Default);
    }

    public bool __ncc35f2d8f49e839c14539f80() => HasLicense();

    /// <summary>The same licence check under the name CommandBase's header texts use (AppHost.GetConfig).</summary>
    public bool ShowProductName() => HasLicense();

    public bool HasFullAccess() => HasLicense(LicenseType.Commercial) || HasLicense(LicenseType.Industrial);

    /// <summary>A valid licence of the limited (trial) kind; no licence is not one.</summary>
    public virtual bool IsLimitedLicense()
    {
        if (this is LicenseManager manager)
            return manager.IsTrial() && HasLicense();
        return false;
    }

    public virtual string GetInfoText()
    {
        if (this is LicenseManager manager)
            return manager.GetDiagnostics();
        if (this is LicenseManager2 manager2)
            return manager2.BuildLicenseText(false);
        return string.Empty;
    }

    /// <summary>The info text under the name the diagnostics command reads it by (AppHost.GetDiagnostics).</summary>
    public string BuildReport() => GetInfoText();

    /// <summary>Name of the licence (shown when it has expired).</summary>
    public virtual string __ned9bb3f84ea1a35f21de24cf()
    {
        if (this is LicenseManager manager)
            return manager.GetStatusName();
        if (this is LicenseManager2 manager2)
            return manager2.GetName();
        return string.Empty;
    }

    /// <summary>
    /// Removes the licence from this computer (returns it to the server and deletes the file).
    /// Returns an empty string on success, else the reason it failed.
    /// </summary>
    public virtual string RemoveLicense()
    {
        if (this is LicenseManager manager)
            return manager.ReturnLicense();
        if (this is LicenseManager2 manager2)
        {
            manager2.RevokeLicense();
            return string.Empty;
        }
        return "No licence is managed by this program.";
    }

    /// <summary>At program end: gives a floating lease back to the server.</summary>
    public virtual void __n828f58ff958df383c8459761()
    {
        if (this is LicenseManager manager)
            manager.ReturnLicense();
    }

    /// <summary>
    /// The licence serial handed to the start and end callbacks of the colour palette (the Axtra
    /// SDK's start and stop take it as a number). The licence checks of this build hold none.
    /// </summary>
    public string __nd841bfa17c221ee00323afb9() => null;
}
