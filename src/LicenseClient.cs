/*
 * Manages a product licence: it checks a licence file kept under common application data and asks
 * a licence server to activate, renew or release a licence. Every server exchange goes through
 * SendRequest, which sends an encrypted binary payload of machine and customer details and decodes
 * the reply. The licence that is accepted is held in License, and status records the last outcome.
 * The reply timestamp is kept in expiryDate. A five-minute timer starts only after a licence is
 * accepted; it then renews floating leases or rechecks trials until it is stopped by a failure, a
 * release or ClearErrors.
 */
using System;
using System.IO;
using System.Net;
using System.Diagnostics;
using System.Timers;

sealed class LicenseClient : IValidator
{
    private string url;
    private string labelName;
    private string licenseDirectory;
    private string licenseFileName = "license.lcs";
    /// <summary>
    /// Computed once in the constructor and passed to every Validate call; SendRequest computes its
    /// own copy for the payload.
    /// </summary>
    private string machineKey = string.Empty;
    private int productId;
    private int globalCustomerId;
    private System.Timers.Timer renewalTimer;
    /// <summary>
    /// Holds the timestamp of the last server reply; it stays null until an exchange succeeds.
    /// </summary>
    private DateTime? expiryDate;
    public LicenseInfo License;
    /// <summary>
    /// Last outcome of loading, validating or renewing; GetName returns it as text.
    /// </summary>
    private LicenseStatus status;

    /// <summary>The set licence server address (RESINPREP_LICENSE_URL), or else the caller's built-in one.</summary>
    internal static string ServerAddress(string builtIn)
    {
        string server = Environment.GetEnvironmentVariable("RESINPREP_LICENSE_URL");
        return string.IsNullOrEmpty(server) ? builtIn : server;
    }

    public LicenseClient(int prodid, int globalid)
    {
        globalCustomerId = globalid;
        productId = prodid;
        machineKey = SystemInfo.ComputeMachineKey();

        // A set licence server address (RESINPREP_LICENSE_URL, e.g. the refusing stand-in of
        // stubs/LicenseServerStandIn.cs) takes the place of the built-in one.
        url = ServerAddress("http://licenses.vendor.example/JSONHandler.ashx") + "?globalcustomerid=" + globalid.ToString() + "&prodid=" + prodid.ToString();

        // The product id is also cast to the white-label enum, and it picks the label name that
        // every Validate call checks against.
        labelName = GetLabelName((FCore.WhiteLabel)prodid);

        // Ends with a separator, so the file name can be appended directly to build the full path.
        licenseDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + FileUtils.GetDirectorySeparator() + ThemeConfig.GetTitleLabel() + FileUtils.GetDirectorySeparator();
        FileUtils.EnsureDirectory(licenseDirectory);

        // 5*60*1000 is 300000 ms. Elapsed runs on a thread-pool thread and repeats until Stop is
        // called, so it touches License and status off the caller's thread.
        renewalTimer = new System.Timers.Timer(5*60*1000);//5 mins
        renewalTimer.Elapsed += delegate(object o, ElapsedEventArgs t)
            {
                DebugDrawing.LogDebugMessage("Tick for lease renewal@" + DateTime.UtcNow.ToLongTimeString());

                if (License == null)
                {
                    status = LicenseStatus.Unknown;
                    renewalTimer.Stop();
                    return;
                }

                if (License.LicenseType == LicenseMode.Floating)
                {
                    // A renewal that fails sets the application's licence expiry about 10 to 15
                    // seconds ahead and stops further ticks.
                    if (SendRequest(RequestType.FLoginLeaseRenewal, License.ToLicenseString(), LicenseLevel.Unknown).GetKind() != LicenseStatus.Success)
                    {
                        status = LicenseStatus.CouldNotRenewLease;
                        AppSettings.SetLicenseExpiry(DateTime.Now.AddMilliseconds(ArrayUtil2.RandomInt(10000, 15000)));
                        renewalTimer.Stop();
                    }
                }
                else if (License.LicenseType == LicenseMode.Trial)
                {
                    // Trials are checked against the last server timestamp; the result is only
                    // logged and leaves status unchanged.
                    LicenseStatus ds = License.Validate(labelName, expiryDate, true, globalCustomerId, productId, machineKey);
                    DebugDrawing.LogDebugMessage("Could not update floating license. Trial license now invalid: " + ds.ToString());
                }
            };
    }
    /// <summary>
    /// Returns true only when the stored file loads, passes validation at the current UTC time and
    /// is not a trial. A valid trial is still kept in License, but it returns false and the timer
    /// is not started.
    /// </summary>
    public bool IsClosed()
    {
        LicenseInfo _lkv = TryLoadLicense();
        if (_lkv == null)
        {
            status = LicenseStatus.LicenseCouldNotLoadLicFile;
            return false;
        }
        // status is set before the success check, so GetName reports why a file was rejected.
        status = _lkv.Validate(labelName, DateTime.UtcNow, true, globalCustomerId, productId, machineKey);
        if (status != LicenseStatus.Success)
            return false;

        License = _lkv;

        if (License.LicenseType == LicenseMode.Trial)
            return false;

        renewalTimer.Start();//renew floating license in 5 mins from now

        return true;
    }
    /// <summary>
    /// Sends no data at the industrial level. The reply is validated against the server's timestamp
    /// before anything is saved, so a rejected licence never reaches disk.
    /// </summary>
    public CachedDocument ActivateIndustrial()
    {
        CachedDocument _lso = SendRequest(RequestType.FLoginToIndustrial, null, LicenseLevel.Industrial);
        if (_lso.GetKind() == LicenseStatus.Success)
        {
            LicenseInfo _lkv = new LicenseInfo();
            _lkv.TryParse(_lso.GetLabel());
            LicenseStatus _sta = _lkv.Validate(labelName, _lso.GetTimestamp(), true, globalCustomerId, productId, machineKey);
            if (_sta != LicenseStatus.Success)
            {
                // On a validation failure, the reply's kind becomes the validation result and its
                // revision becomes a fixed code, and the same object is returned to the caller.
                _lso.SetKind(_sta);
                _lso.SetRevision(9090);
                return _lso;
            }
            _lkv.SaveToFile(licenseDirectory + licenseFileName);//default location for license.lcs
            License = _lkv;
            status = _sta;
            renewalTimer.Start();
        }

        return _lso;
    }

    /// <summary>
    /// The argument is sent as the request data. Here the file is written before validation, so it
    /// stays on disk even when validation then fails, and status is not updated on this path.
    /// </summary>
    public CachedDocument ActivateWithKey(string pNetCommaPortCommaMode)
    {
        CachedDocument _lso = SendRequest(RequestType.FLoginToServer, pNetCommaPortCommaMode, LicenseLevel.Unknown);
        if (_lso.GetKind() == LicenseStatus.Success)
        {
            LicenseInfo _lkv = new LicenseInfo();
            _lkv.TryParse(_lso.GetLabel());
            _lkv.SaveToFile(licenseDirectory + licenseFileName);//default location for license.lcs

            LicenseStatus _sta = _lkv.Validate(labelName, _lso.GetTimestamp(), true, globalCustomerId, productId, machineKey);
            if (_sta != LicenseStatus.Success)
            {
                _lso.SetKind(_sta);
                _lso.SetRevision(9191);
                return _lso;
            }

            License = _lkv;
            renewalTimer.Start();
        }

        return _lso;
    }

    /// <summary>
    /// When the last status is not Success, this does the same as a failed lease renewal and moves
    /// the application's licence expiry 10 to 15 seconds ahead.
    /// </summary>
    public void Repair()
    {
        if (status != LicenseStatus.Success)
            AppSettings.SetLicenseExpiry(DateTime.Now.AddMilliseconds(ArrayUtil2.RandomInt(10000, 15000)));
    }

    /// <summary>
    /// Despite its name, this releases the licence: it sends the current licence string with the
    /// logout command. On success it writes the reply to the licence file, deletes the file and
    /// stops the timer, then returns an empty string. It returns a localized message plus the path
    /// if deletion throws. When the server does not succeed, the text looks like
    /// "LicenseServerError: ConnectionError-9999" after a failed connection. License itself is not
    /// cleared.
    /// </summary>
    public string GetErrorText()
    {
        if (License == null)
            return ResourceStrings.GetString(1582416534);

        string _lic = License.ToLicenseString();

        CachedDocument _lso = SendRequest(RequestType.FLoginLogout, _lic, LicenseLevel.Unknown);
        if (_lso.GetKind() == LicenseStatus.Success)
        {
            LicenseInfo _lkv = new LicenseInfo();
            _lkv.TryParse(_lso.GetLabel());
            _lkv.SaveToFile(licenseDirectory + licenseFileName);//default location for license.lcs

            try
            {
                File.Delete(licenseDirectory + licenseFileName);
                // Runs only if the delete did not throw, so the timer keeps running when the file
                // cannot be removed.
                renewalTimer.Stop();
            }
            catch (Exception)
            { return ResourceStrings.GetString(1582416574) + licenseDirectory + licenseFileName; }
            return string.Empty;
        }
        else
        {
            return "LicenseServerError: " + _lso.GetKind().ToString() + "-" + _lso.GetRevision().ToString();
        }
    }

    /// <summary>
    /// Drops the licence, so Validate and HasErrors return false afterwards; status is kept, so
    /// GetName still shows the last outcome.
    /// </summary>
    public void ClearErrors()
    {
        renewalTimer.Stop();
        License = null;
    }

    public string GetName()
    {
        return status.ToString();
    }

    #region private helper methods

    /// <summary>
    /// Any exception while reading becomes null, and IsClosed reports that as
    /// LicenseCouldNotLoadLicFile.
    /// </summary>
    private LicenseInfo TryLoadLicense()
    {
        try
        {
            LicenseInfo _lkv = new LicenseInfo();
            _lkv.TryLoadFromFile(licenseDirectory + licenseFileName);//default location for license.lcs
            return _lkv;
        }
        catch (System.Exception)
        { }
        return null;
    }

    /// <summary>
    /// Turns the product's white-label value into the label text that licences are validated
    /// against. The text does not always match the enum member's name, so ToString cannot replace
    /// this chain. The default value has its own label, and any value not listed gives an empty
    /// string.
    /// </summary>
    private string GetLabelName(FCore.WhiteLabel pWL)
    {
        if (pWL == default(FCore.WhiteLabel))
            return "Main";
        else if (pWL == FCore.WhiteLabel.BribeTo)
            return "BribeTo";
        else if (pWL == FCore.WhiteLabel.Bratelor)
            return "BratelorCam";
        else if (pWL == FCore.WhiteLabel.TalnoNex)
            return "TalnoNex";
        else if (pWL == FCore.WhiteLabel.Rensalix)
            return "Rensalix";
        else if (pWL == FCore.WhiteLabel.MivimexDental)
            return "MivimexDental";
        else if (pWL == FCore.WhiteLabel.FENVATO)
            return "FENVATO";
        else if (pWL == FCore.WhiteLabel.CalveDor)
            return "CalveDor";
        else if (pWL == FCore.WhiteLabel.Telvetix)
            return ResourceStrings.GetString(1582423869);
        else if (pWL == FCore.WhiteLabel.Ixvetix)
            return "Ixvetix";
        else if (pWL == FCore.WhiteLabel.Brinolia)
            return "BrinoliaX";
        else if (pWL == FCore.WhiteLabel.Qualavik3D)
            return "Qualavik3D";
        else if (pWL == FCore.WhiteLabel.DordaNor)
            return "DordaNor";
        else if (pWL == FCore.WhiteLabel.CytaRel)
            return "CytaRel";
        else if (pWL == FCore.WhiteLabel.Intrepid)
            return "SynoBex";
        else if (pWL == FCore.WhiteLabel.Eldera)
            return "Eldera";
        else if (pWL == FCore.WhiteLabel.Sybelix)
            return "Sybelix";
        else if (pWL == FCore.WhiteLabel.AlbeRio)
            return "AlbeRio";
        else if (pWL == FCore.WhiteLabel.CylaTec)
            return "CylaTec";
        else if (pWL == FCore.WhiteLabel.Cyronor3D)
            return "Cyronor3D";
        else if (pWL == FCore.WhiteLabel.TalroLia)
            return "TalroLia";
        else if (pWL == FCore.WhiteLabel.ElderaLTE)
            return "ElderaLTE";
        else if (pWL == FCore.WhiteLabel.Demo)
            return "DemoSpeed";
        else if (pWL == FCore.WhiteLabel.Axtra3d)
            return "Axtra3d";
        else if (pWL == FCore.WhiteLabel.Jaltarix)
            return "Jaltarix";
        else if (pWL == FCore.WhiteLabel.Lorviro)
            return "Lorviro";
        else if (pWL == FCore.WhiteLabel.Garneria3D)
            return "Garneria3D";
        else if (pWL == FCore.WhiteLabel.PelvaVio)
            return "PelvaVio";
        else if (pWL == FCore.WhiteLabel.ValbeNoCamMC)
            return "ValbeNoCam";
        else if (pWL == FCore.WhiteLabel.PRIVEVIK)
            return "PRIVEVIK";
        else if (pWL == FCore.WhiteLabel.ObleTo)
            return "ObleTo";
        else if (pWL == FCore.WhiteLabel.Melvivio)
            return "Melvivio";
        else if (pWL == FCore.WhiteLabel.MiraTix)
            return "MiraTix";
        else if (pWL == FCore.WhiteLabel.BrileLor3D)
            return "BrileLor3D";
        else if (pWL == FCore.WhiteLabel.MicroForm)
            return "RalleNo";
        else if (pWL == FCore.WhiteLabel.CyriBex)
            return "CyriBex";
        else if (pWL == FCore.WhiteLabel.TorreTro)
            return "TorreTro";
        else if (pWL == FCore.WhiteLabel.VelvivikCam)
            return "VelvivikCam";

        return string.Empty;
    }
    #endregion

    #region Interface

    /// <summary>
    /// Industrial requires the Industrial edition, and ServerLicense requires the Server edition on
    /// a floating licence. Any other feature passes only if its integer value appears in the
    /// licence's feature flags; null or empty flags fail.
    /// </summary>
    public bool Validate(LicenseType pFeature)
    {
        if (License == null)
            return false;

        if (pFeature == LicenseType.Industrial)
            return License.Edition == LicenseLevel.Industrial;
        else if (pFeature == LicenseType.ServerLicense)
            return License.Edition == LicenseLevel.Server && License.LicenseType == LicenseMode.Floating;
        else
        {
            if (License.GetFeatureFlags() == null || License.GetFeatureFlags().Count==0)
                return false;

            foreach (int i in License.GetFeatureFlags())
                if (i == (int)pFeature)
                    return true;
            return false;
        }
    }

    /// <summary>
    /// True only for a loaded trial licence.
    /// </summary>
    public bool HasErrors()
    {
        if (License == null)
            return false;

        return License.LicenseType == LicenseMode.Trial;
    }

    public string GetSummary()
    {
        if (License == null)
            return ResourceStrings.GetString(1582430613);

        string _s = License.ToString();
        // The full file path is shown only in developer mode or while a debugger is attached.
        if (AppHost.IsDeveloperMode || Debugger.IsAttached)
            _s = _s + Environment.NewLine + "Full license path :" + licenseDirectory + licenseFileName + Environment.NewLine;

        return _s;
    }
    public string GetReport()
    {
        if (License == null)
            return ResourceStrings.GetString(1582430613);

        return License.LicenseId.ToString();
    }
    /// <summary>
    /// Builds the payload, serializes it with a BinaryWriter and encrypts it with the current white
    /// label. WebClient.UploadData posts it to url, and the reply is decrypted the same way and
    /// read into a CachedDocument. Any exception turns the result into ConnectionError with
    /// revision 9999. Otherwise the kind stays whatever the reply held, starting from Unknown.
    /// </summary>
    CachedDocument SendRequest(RequestType pCommand, string pData, LicenseLevel pKind)
    {
        CachedDocument _lso = new CachedDocument();
        _lso.SetKind(LicenseStatus.Unknown);
        try
        {
            RequestPayload _htm = new RequestPayload();
            _htm.SetMachineKey(SystemInfo.ComputeMachineKey());
            // The payload carries both an MD5 hash of the host name and the plain host name.
            _htm.SetHostHash(SystemInfo.HashMd5(SystemInfo.GetHostName()));
            _htm.SetHostName(SystemInfo.GetHostName());
            _htm.SetDiskSerial(SystemInfo.GetDiskSerial());
            _htm.SetSystemUuid(SystemInfo.GetSystemUuid());
            _htm.SetOsVersion(SystemInfo.GetOsVersion());
            _htm.SetProcessorIds(SystemInfo.GetProcessorIds());
            _htm.SetGlobalCustomerId(globalCustomerId);
            _htm.SetProductId(productId);
            _htm.SetPlatformUuid(SystemInfo.GetPlatformUuid());
            _htm.SetDeveloperMode(AppHost.IsDeveloperMode);
            _htm.SetRunMode((int)AppHost.RunMode);
            _htm.SetCommand(pCommand);
            _htm.SetData(GeometryExtensions.ToStringOrEmpty(pData));
            _htm.SetLevel(pKind);

            byte[] _bbs = null;

            using (MemoryStream _ms = new MemoryStream())
            using (BinaryWriter _bw = new BinaryWriter(_ms))
            {
                _htm.WriteTo(_bw);
                _bbs = _ms.ToArray();
            }

            _bbs = Crypto.EncryptBytes(_bbs, ThemeConfig.GetWhiteLabel());

            using (WebClient _req = new WebClient())
            {
                using (MemoryStream _ms2 = new MemoryStream(Crypto.DecryptBytes(_req.UploadData(url, _bbs), ThemeConfig.GetWhiteLabel())))
                using (BinaryReader _br = new BinaryReader(_ms2))
                    _lso.ReadFromStream(_br);

                // Replaced on every successful exchange, renewals included, so the timer's trial
                // check always uses the newest server time.
                expiryDate = _lso.GetTimestamp();
            }
        }
        catch (System.Exception)
        {
            _lso.SetKind(LicenseStatus.ConnectionError);
            _lso.SetRevision(9999);
        }
        return _lso;
    }
    #endregion

}
