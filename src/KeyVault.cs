using System.Security;

/// <summary>
/// Turns a stored key into the SecureString the Axtra3D Bridge SDK is initialised with. Stored
/// keys are hidden strings; they are not decoded in this build, so the key goes into the
/// SecureString as stored (the SDK stand-in does not read it).
/// </summary>
internal static class KeyVault
{
    public static SecureString aigx(string storedKey) => SecureStringExtensions.ToSecureString(storedKey ?? string.Empty);
}
