/*
 * Holds a license object plus customer and branding details for the application, and hands its
 * license operations to a shared script host. The address, company, website, seats, build, owner,
 * color, active, name and email fields are plain get/set state. Every other instance method packs
 * `this` and its arguments into an object array and passes that, with a newly opened embedded
 * stream and a fixed key string, to the shared ScriptHost: through arwa, whose result is cast to
 * the declared return type, or through arrw, whose result is ignored. The constructor fills name,
 * email and forceOnline through LoadDefaults before Initialize runs.
 */
using FCore;
using FCore.objects;
using System;
using System.IO;
using LogicNP.CryptoLicensing;
using SkiaSharp;

internal sealed class LicenseManager2 : AppController
{
    private CryptoLicense license;
    private string name;
    private string email;
    private bool forceOnline;
    private string address;
    private string company;
    private string website;
    private int seats;
    private int build;
    private string owner;
    private SKColor color;
    private bool active;

    public LicenseManager2(WhiteLabel whiteLabel,
                                bool online)
    {
        // LoadDefaults runs first, so name, email and forceOnline are already set when Initialize
        // hands `this` to the host.
        LoadDefaults(ref name, ref email, ref forceOnline);
        Initialize(online, whiteLabel);
    }
    public string GetName()
    {
        return name;
    }
    public void SetName(string value)
    {
        name = value;
    }
    public string GetEmail()
    {
        return email; 
    }
    public void SetEmail(string value)
    {
        email = value; 
    }
    public bool ValidateRequest(LicenseType licenseType)
    {
        // Same shape as the other forwarding methods: the host gets the whole instance as the
        // first array element, then the arguments. A null result makes this unboxing cast throw
        // NullReferenceException, and a result of another type throws InvalidCastException.
        return (bool)ResourceLoader.GetSharedInstance().arwa(ResourceLoader.OpenEmbeddedStream(), "PZV-n?!L_r", new object[] { this, licenseType });
    }
    public string ComputeSignature()
    {
        return (string)ResourceLoader.GetSharedInstance().arwa(ResourceLoader.OpenEmbeddedStream(), "G?A'Q?!L_A", new object[] { this });
    }
    public string BuildLicenseText(bool value)
    {
        return (string)ResourceLoader.GetSharedInstance().arwa(ResourceLoader.OpenEmbeddedStream(), "-<OJU?!L_s", new object[] { this, value });
    }
    public string BuildChecksum(bool value)
    {
        return (string)ResourceLoader.GetSharedInstance().arwa(ResourceLoader.OpenEmbeddedStream(), "j&fMh?!L_q", new object[] { this, value });
    }
    public CryptoLicense LoadLicense(bool value)
    {
        return (CryptoLicense)ResourceLoader.GetSharedInstance().arwa(ResourceLoader.OpenEmbeddedStream(), "WE<A.?!L_n", new object[] { this, value });
    }
    private bool CheckLicense(CryptoLicense license)
    {
        return (bool)ResourceLoader.GetSharedInstance().arwa(ResourceLoader.OpenEmbeddedStream(), "ZrgO9?!L`?", new object[] { this, license });
    }
    public bool HasLicense()
    {
        return (bool)ResourceLoader.GetSharedInstance().arwa(ResourceLoader.OpenEmbeddedStream(), "TNGE%?!L`Y", new object[] { this });
    }
    public CallDispatcher FindProduct(string product)
    {
        return (CallDispatcher)ResourceLoader.GetSharedInstance().arwa(ResourceLoader.OpenEmbeddedStream(), "$s6_;?!L`G", new object[] { this, product });
    }
    public string GetAddress()
    {
        return address;
    }
    public void SetAddress(string value)
    {
        address = value;
    }
    public string GetCompany()
    {
        return company;
    }
    public void SetCompany(string value)
    {
        company = value;
    }
    public string GetWebsite()
    {
        return website;
    }
    public void SetWebsite(string value)
    {
        website = value;
    }
    public int GetSeats()
    {
        return seats;
    }
    public void SetSeats(int value)
    {
        seats = value;
    }
    public int GetBuild()
    {
        return build;
    }
    public void SetBuild(int value)
    {
        build = value;
    }
    public string GetOwner()
    {
        return owner;
    }
    public void SetOwner(string value)
    {
        owner = value;
    }
    public SKColor GetColor()
    {
        return color;
    }
    public void SetColor(SKColor value)
    {
        color = value;
    }
    public bool IsActive()
    {
        return active;
    }
    public void SetActive(bool value)
    {
        active = value;
    }
    private void ApplyLicense(CryptoLicense license)
    {
        // Void forwarding call: only the host's side effects matter here, because nothing is read
        // back from the call.
        ResourceLoader.GetSharedInstance().arrw(ResourceLoader.OpenEmbeddedStream(), ".p-\"Z?!L_R", new object[] { this, license });
    }
    public void SaveSettings()
    {
        ResourceLoader.GetSharedInstance().arrw(ResourceLoader.OpenEmbeddedStream(), "Jll5\\?!L`0", new object[] { this });
    }
    public void SaveHistory()
    {
        ResourceLoader.GetSharedInstance().arrw(ResourceLoader.OpenEmbeddedStream(), "$<UM9?!L`,", new object[] { this });
    }
    public CryptoLicense ReadLicense()
    {
        return (CryptoLicense)ResourceLoader.GetSharedInstance().arwa(ResourceLoader.OpenEmbeddedStream(), "bZJ(Q?!L`U", new object[] { this });
    }
    public string ReadProductCode()
    {
        return (string)ResourceLoader.GetSharedInstance().arwa(ResourceLoader.OpenEmbeddedStream(), "=BJd2?!L_>", new object[] { this });
    }
    public bool IsRegistered()
    {
        return (bool)ResourceLoader.GetSharedInstance().arwa(ResourceLoader.OpenEmbeddedStream(), "!*EH/?!L`O", new object[] { this });
    }
    public bool CanActivate(CryptoLicense license)
    {
        return (bool)ResourceLoader.GetSharedInstance().arwa(ResourceLoader.OpenEmbeddedStream(), "<`iR0?!L`/", new object[] { this, license });
    }
    public bool CanDeactivate(CryptoLicense license)
    {
        return (bool)ResourceLoader.GetSharedInstance().arwa(ResourceLoader.OpenEmbeddedStream(), "a&lPL?!L`+", new object[] { this, license }); 
    }
    private bool VerifyLicense(CryptoLicense license)
    {
        return (bool)ResourceLoader.GetSharedInstance().arwa(ResourceLoader.OpenEmbeddedStream(), "BNSJB?!L`(", new object[] { this, license });
    }
    public bool IsValid(CryptoLicense license)
    {
        return (bool)ResourceLoader.GetSharedInstance().arwa(ResourceLoader.OpenEmbeddedStream(), "-!4AT?!L`b", new object[] { this, license });
    }
    private void StoreLicense(CryptoLicense license)
    {
        ResourceLoader.GetSharedInstance().arrw(ResourceLoader.OpenEmbeddedStream(), "I99]W?!L`;", new object[] { this, license }); 
    }
    /// <summary>
    /// The array comes straight from the host. Nothing here checks its length or whether it is
    /// null.
    /// </summary>
    private byte[] GetKeyBytes()
    {
        return (byte[])ResourceLoader.GetSharedInstance().arwa(ResourceLoader.OpenEmbeddedStream(), "!a&Z1?!L`P", new object[] { this });
    }
    private string TransformValue(string value)
    {
        return (string)ResourceLoader.GetSharedInstance().arwa(ResourceLoader.OpenEmbeddedStream(), "jB,Vi?!L_X", new object[] { this, value }); 
    }
    public string GetRegistrationKey()
    {
        return (string)ResourceLoader.GetSharedInstance().arwa(ResourceLoader.OpenEmbeddedStream(), "i`KDg?!L_>", new object[] { this });  
    }
    public string GetMachineKey()
    {
        return (string)ResourceLoader.GetSharedInstance().arwa(ResourceLoader.OpenEmbeddedStream(), "3ETKh?!L`#", new object[] { this });  
    }
    public Tuple<string, string> SplitBranding(WhiteLabel whiteLabel)
    {
        return (Tuple<string, string>)ResourceLoader.GetSharedInstance().arwa(ResourceLoader.OpenEmbeddedStream(), "%9Qh<?!L_M", new object[] { this, whiteLabel });
    }
    private void ApplyBranding(WhiteLabel whiteLabel)
    {
        ResourceLoader.GetSharedInstance().arrw(ResourceLoader.OpenEmbeddedStream(), "RTNct?!LaX", new object[] { this, whiteLabel });
    }
    public void ResetLicense()
    {
        ResourceLoader.GetSharedInstance().arrw(ResourceLoader.OpenEmbeddedStream(), ">?G*5?!L`%", new object[] { this });
    }
    public void RevokeLicense()
    {
        ResourceLoader.GetSharedInstance().arrw(ResourceLoader.OpenEmbeddedStream(), "`)p5I?!L`]", new object[] { this });
    }
    private static void LoadDefaults(ref string name,
                                     ref string email,
                                     ref bool forceOnline)
    {
        // A static method has no `this` to pass, so the three values travel in the array, and the
        // host can only hand results back through slots 0 to 2.
        object[] args = new object[] { name, email, forceOnline };
        ScriptHost host = ResourceLoader.GetSharedInstance();
        Stream stream = ResourceLoader.OpenEmbeddedStream();
        try
        {
            host.arrw(stream, "4'5]j?!L_@", args);
        }
        finally
        {
            // The values are copied back in finally, so the ref parameters get whatever is in the
            // slots even when the host call throws; that exception still propagates afterwards. A
            // null in slot 2 makes the bool unboxing throw here, and that exception replaces any
            // earlier one.
            name = (string)args[0];
            email = (string)args[1];
            forceOnline = (bool)args[2];
        }
    }
    private void Initialize(bool online, WhiteLabel whiteLabel)
    {
        // The online flag is boxed into the array beside the instance and the white label.
        ResourceLoader.GetSharedInstance().arrw(ResourceLoader.OpenEmbeddedStream(), "\\QE'>?!L_@", new object[] { this, online, whiteLabel });
    }
}
