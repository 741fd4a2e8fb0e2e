/*
 * Connects the application to the profile SDK and supplies a few helpers around it. InitializeSdk
 * initializes the SDK and then loads machine profiles. Each machine, material and support profile
 * is copied by the SDK into a memory stream, rewound, and XML-deserialized. A machine reaches
 * AppSettings.Machines2 only when it has at least one print profile and one support profile, and
 * every per-item failure is gathered into a single error message. ShutdownSdk writes the profiles
 * back before terminating, RunBuild blocks while a build job runs, and the rest of the file covers
 * a "/Date(ms)" JSON converter, a license gate that caches successful checks for ten minutes, a
 * document command and a layer-based job export.
 */
using Axtra3D.Bridge.SDK;
using Axtra3D.Bridge.SDK.GUI.Avalonia;
using Axtra3D.Bridge.SDK.Profile;
using FCore.pelleria;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Serialization;

/// <summary>
/// Axtra SDK helper class.
/// </summary>
internal sealed class SdkHost
{
    #region -  methods  -

    /// <param name="value">SDK license secret.</param>
    public static void InitializeSdk(string value)
    {
        try
        {
            // The SDK key comes from the resource table as a SecureString; if value does not parse
            // as a long, long.Parse throws, Initialize is skipped and the exception goes to the UI
            // manager's handler when one exists.
            var sdkSecret = SecureStringExtensions.ToSecureString(ResourceStrings.GetString(1582525711));
            long secret = long.Parse(value);
            Axtra3D.Bridge.SDK.System.Initialize(sdkSecret, secret);
        }
        catch (Exception ex)
        {
            if (AppHost.GetUiManager() != null)
            {
                AppHost.GetUiManager().HandleException(ex, "Initialize SDK", string.Empty);
            }
        }

        // Profile loading runs even when initialization failed, and it reports its own failure
        // through the handler.
        LoadMachineProfiles();
    }

    /// <summary>
    /// Returns false whenever the SDK query throws, after passing the exception to the UI manager
    /// if there is one.
    /// </summary>
    public static bool CheckDevelopmentPlatform()
    {
        bool isDevelopment = false;
        try
        {
            isDevelopment = Axtra3D.Bridge.SDK.System.IsDevelopmentPlatform();
        }
        catch (Exception ex)
        {
            if (AppHost.GetUiManager() != null)
            {
                AppHost.GetUiManager().HandleException(ex, "IsDevelopmentPlatform", string.Empty);
            }

            isDevelopment = false;
        }

        return isDevelopment;
    }

    /// <summary>
    /// Wraps the scene node in a DataBoundControl with AxtraControl as its control type; returns
    /// null when construction throws, so callers must check the result.
    /// </summary>
    public static DataBoundControl CreateControl(ISceneNode node)
    {
        DataBoundControl result = null;
        try
        {
            result = new DataBoundControl(node, typeof(AxtraControl));
        }
        catch (Exception ex)
        {
            if (AppHost.GetUiManager() != null)
            {
                AppHost.GetUiManager().HandleException(ex, "CreateAxtraUiHost", string.Empty);
            }

            result = null;
        }

        return result;
    }

    private static void LoadMachineProfiles()
    {
        List<FCore.pelleria.Machine> mm = new List<FCore.pelleria.Machine>();

        List<MachineProfileInfo> machineProfiles;

        try
        {
            machineProfiles = Axtra3D.Bridge.SDK.System.Profiles.GetMachineProfiles().ToList();
        }
        catch (Exception exc11)
        {
            if (AppHost.GetUiManager() != null)
            {
                AppHost.GetUiManager().HandleException(exc11, "Unable to get machine profiles", string.Empty);
            }

            // A failed listing returns before Machines2 is assigned, so the previously stored
            // machine list stays in place.
            return;
        }

        // An empty or null listing also leaves Machines2 unchanged.
        if (machineProfiles == null || machineProfiles.Count == 0) return;

        List<string> errorList = new List<string>();

        foreach (var mp in machineProfiles)
        {
            bool result = false;
            Machine m = null;
            // Each profile gets its own stream, disposed at the end of the iteration even when an
            // error path hits continue.
            using (MemoryStream memstr = new MemoryStream())
            {
                try
                {
                    result = Axtra3D.Bridge.SDK.System.Profiles.GetMachineProfile(mp, memstr);
                }
                catch (Exception exc)
                {
                    errorList.Add("Error retrieving Machine Profile [" + mp.Name + "] ID:" + mp.ID + "...skipping.  Details: " + exc.Message);
                    continue;
                }

                if (result)
                {
                    try
                    {
                        // Writing leaves the stream positioned after the data, so it is reset to
                        // zero before the serializer reads from the start.
                        memstr.Position = 0;
                        XmlSerializer ser = new XmlSerializer(typeof(Machine));

                        m = (Machine)ser.Deserialize(memstr);
                    }
                    catch (Exception exc)
                    {
                        errorList.Add("Error deserializing Machine Profile [" + mp.Name + "] ID:" + mp.ID + "...skipping.  Details: " + exc.Message);
                        continue;
                    }
                }
                else
                {
                    errorList.Add("Failed getting Machine Profile [" + mp.ID + "] ID:" + mp.Name);
                    continue;
                }

                // The && chain loads support profiles only after print loading returns true. For
                // example, with three materials where one fails to deserialize, two print profiles
                // load and the machine is kept only if at least one support profile also loads.
                if (m != null && LoadPrintProfiles(mp, errorList, m) && LoadSupportProfiles(mp, errorList, m))
                {
                    mm.Add(m);
                }
            }
        }

        if (errorList.Count > 0)
        {
            // All collected messages are shown together in one error dialog, one per line.
            string msg = StringUtils.JoinLines(errorList, "\n");
            AppHost.GetUiManager().ShowError(msg);
        }

        // Replaces the stored list outright, with an empty list when every machine was skipped.
        AppSettings.GetSettings().Machines2 = mm;
    }

    /// <summary>
    /// Refills m.printprofiles from the material profiles linked to mp, skipping and logging items
    /// that fail to fetch or deserialize. Returns true only when at least one profile loaded. If
    /// the listing itself fails, it returns false with the list already cleared.
    /// </summary>
    public static bool LoadPrintProfiles(MachineProfileInfo mp, List<string> errorList, Machine m)
    {
        m.printprofiles.Clear();

        List<MaterialProfileInfo> materialProfiles;

        try
        {
            materialProfiles = Axtra3D.Bridge.SDK.System.Profiles.GetMaterialProfiles(mp).ToList();
        }
        catch (Exception exc11)
        {
            errorList.Add("Error retrieving associated list of Material Profiles from Machine Profile [" + mp.Name + "] ID:" + mp.ID + ".  Details: " + exc11.Message);
            return false;
        }

        foreach (var x in materialProfiles)
        {
            bool result = false;
            using (MemoryStream memstr = new MemoryStream())
            {
                try
                {
                    result = Axtra3D.Bridge.SDK.System.Profiles.GetMaterialProfile(x, memstr);
                }
                catch (Exception exc)
                {
                    errorList.Add("Error retrieving Material Profile [" + x.Name + "] ID:" + x.ID + "...skipping.  Details: " + exc.Message);
                    continue;
                }

                if (result)
                {
                    try
                    {
                        memstr.Position = 0;
                        XmlSerializer ser = new XmlSerializer(typeof(PrintProfile));

                        PrintProfile pp = (PrintProfile)ser.Deserialize(memstr);

                        m.printprofiles.Add(pp);
                    }
                    catch (Exception exc)
                    {
                        errorList.Add("Error deserializing Material Profile [" + x.Name + "] ID:" + x.ID + "...skipping.  Details: " + exc.Message);
                        continue;
                    }
                }
                else
                {
                    errorList.Add("Failed getting Material Profile [" + x.ID + "] ID:" + x.Name);
                    continue;
                }
            }
        }

        return m.printprofiles.Count > 0;
    }

    /// <summary>
    /// Same pattern as LoadPrintProfiles, applied to m.supportprofiles and the support profiles
    /// linked to mp; returns true only if at least one loaded.
    /// </summary>
    public static bool LoadSupportProfiles(MachineProfileInfo mp, List<string> errorList, Machine m)
    {
        m.supportprofiles.Clear();

        List<SupportProfileInfo> supportProfiles;

        try
        {
            supportProfiles = Axtra3D.Bridge.SDK.System.Profiles.GetSupportProfiles(mp).ToList();
        }
        catch (Exception exc11)
        {
            errorList.Add("Error retrieving associated list of Support Profiles from Machine Profile.  Details: " + exc11.Message);
            return false;
        }

        foreach (var sp in supportProfiles)
        {
            bool result = false;
            using (MemoryStream memstr = new MemoryStream())
            {
                try
                {
                    result = Axtra3D.Bridge.SDK.System.Profiles.GetSupportProfile(sp, memstr);
                }
                catch (Exception exc)
                {
                    errorList.Add("Error retrieving Support Profile [" + sp.Name + "] ID:" + sp.ID + "...skipping.  Details: " + exc.Message);
                    continue;
                }

                if (result)
                {
                    try
                    {
                        memstr.Position = 0;
                        XmlSerializer ser = new XmlSerializer(typeof(SupportProfile));

                        SupportProfile sup = (SupportProfile)ser.Deserialize(memstr);

                        m.supportprofiles.Add(sup);
                    }
                    catch (Exception exc)
                    {
                        errorList.Add("Error deserializing Support Profile [" + sp.Name + "] ID:" + sp.ID + "...skipping.  Details: " + exc.Message);
                        continue;
                    }
                }
                else
                {
                    errorList.Add("Failed getting Support Profile [" + sp.Name + "] ID:" + sp.ID + "...skipping..." + sp.ID + "..." + sp.Name);
                    continue;
                }
            }
        }

        return m.supportprofiles.Count > 0;
    }

    public static void ShutdownSdk(string value)
    {
        try
        {
            // Profiles are stored before Terminate. If storing throws, or value does not parse,
            // Terminate is skipped and the exception goes to the handler.
            StoreProfiles();

            long secret = long.Parse(value);
            Axtra3D.Bridge.SDK.System.Terminate();
        }
        catch (Exception ex)
        {
            if (AppHost.GetUiManager() != null)
            {
                AppHost.GetUiManager().HandleException(ex, "Terminate SDK", string.Empty);
            }
        }
    }

    /// <summary>
    /// Serializes each print and support profile of every machine in Machines2 to XML in its own
    /// stream, rewinds it, and hands it to the SDK. There is no exception handling here, so the
    /// first failure ends the loop and propagates to the caller.
    /// </summary>
    public static void StoreProfiles()
    {
        foreach (Machine m in AppSettings.GetSettings().Machines2)
        {
            foreach (PrintProfile pp in m.printprofiles)
            {
                using (MemoryStream memstr = new MemoryStream())
                {
                    pp.WriteXml(memstr);
                    memstr.Position = 0;
                    Axtra3D.Bridge.SDK.System.Profiles.StoreMaterialProfile(memstr);
                }
            }

            foreach (var x in m.supportprofiles)
            {
                using (MemoryStream memstr = new MemoryStream())
                {
                    x.WriteXml(memstr);

                    memstr.Position = 0;
                    Axtra3D.Bridge.SDK.System.Profiles.StoreSupportProfile(memstr);
                }
            }
        }
    }

    public static void RunBuild(string aifile, string modelPath)
    {
        try
        {
            string bcmmodel = modelPath;
            // A non-empty platform name takes the place of modelPath as the model argument to the
            // job file.
            if (!String.IsNullOrEmpty(AxtraErpLauncher.PlatformName))
            {
                string MyDocs = AxtraErpLauncher.PlatformName;
                bcmmodel = MyDocs;
            }

            Ax3DJobFile b3df = new Ax3DJobFile(aifile, bcmmodel);

            bool isBuilding = true;

            BuildFileProgressReporter progressReporter = new BuildFileProgressReporter();
            // Progress is forwarded as pc out of 100, labelled with the reporter's current action
            // or "Reading" when that is empty.
            progressReporter.ProgressChanged += (s, pc) =>
            {
                var message = "Reading";
                if (!String.IsNullOrEmpty(progressReporter.CurrentAction))
                {
                    message = progressReporter.CurrentAction;
                }

                ProgressReporter.Log((int)pc, 100, message);
            };

            progressReporter.BuildEnd += (s, be) =>
            {
                // A build that ends without completing is published to the active view as a
                // cancelled operation.
                if (!be.Completed)
                {
                    AppSettings.GetActiveView()?.PublishCommands("FAILED: Building File Operation was cancelled");
                }

                // Clearing this flag is what releases the polling loop below.
                isBuilding = false;
            };

            b3df.Build(progressReporter, default);
            // The calling thread polls every 50 ms and returns only after BuildEnd fires; an
            // exception from Build skips the loop and is published by the catch.
            while (isBuilding)
            {
                Thread.Sleep(50);
            }
        }
        catch (Exception exc)
        {
            AppSettings.GetActiveView()?.PublishCommands("Axtra Unit/Job Test Failed: " + exc.Message);
        }
    }

    #endregion
}

internal sealed class UnixMillisDateConverter : JsonConverter<DateTime>
{
    private static readonly DateTime DateTimeOrigin = new DateTime(1970, 1, 1, 0, 0, 0);
    /// <summary>
    /// The pattern is unanchored and captures only the optionally negative digit run after
    /// "/Date(", so any offset suffix such as "+0100" is ignored.
    /// </summary>
    private static readonly Regex DateTimeRegex = new Regex("\\/Date\\((-?\\d+)", RegexOptions.CultureInvariant);

    #region   - overrides  -

    public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // A JSON null yields a null string, which makes Regex.Match throw ArgumentNullException
        // rather than reach the fallback.
        var value = reader.GetString();
        var match = DateTimeRegex.Match(value);
        if (!match.Success || !long.TryParse(match.Groups[1].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var ticks))
        {
            // Strings that are not "/Date(...)" fall back to DateTime.TryParse with the current
            // culture; only when that also fails is a JsonException thrown.
            var date = DateTime.Now;
            if (DateTime.TryParse(value, out date))
            {
                return date;
            }

            throw new JsonException();
        }

        // Milliseconds are added to the 1970 origin, whose Kind is Unspecified; for example
        // "/Date(1500)/" becomes 00:00:01.5 on the origin day.
        return DateTimeOrigin.AddMilliseconds(ticks);
    }

    public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
    {
        // Subtraction ignores the Kind of value, and Convert.ToInt64 rounds TotalMilliseconds to
        // the nearest whole millisecond, with halves going to even.
        var ts = value - DateTimeOrigin;
        long ms = System.Convert.ToInt64(ts.TotalMilliseconds);
        // The text has a backslash before each slash, and the writer escapes those backslashes
        // again in the JSON. Read still matches it because its pattern is unanchored and finds
        // "/Date(" after the backslash.
        var s = FormattableString.Invariant($"\\/Date({ms})\\/");
        writer.WriteStringValue(s);
    }

    #endregion
}

/// <summary>
/// Axtra SDK job export handler.
/// </summary>
internal sealed class TitledItem : ListItemBase
{
    #region - data members  -

    private string label;

    #endregion

    #region - constructors -

    public TitledItem(string path, string filepath, SettingOwner jobVersion, SettingSection p, string projectfolder = "") : base(path, filepath, jobVersion, p)
    {
        // The optional projectfolder argument becomes Label; all other arguments go to
        // ListItemBase.
        Label = projectfolder;
    }

    #endregion

    #region - properties  -

    public string Label
    { get { return label; } set { label = value; } }

    #endregion
}

/// <summary>
/// Axtra License related authentication routines.
/// </summary>
internal static class LicenseGate
{
    /// <summary>
    /// Starting far in the past makes the first IsLicenseValid call perform a full check.
    /// </summary>
    private static DateTime lastCheck = new DateTime(1900, 1, 1);

    /// <summary>
    /// The same ten-minute window applies to both the global check and each per-product session
    /// check.
    /// </summary>
    private static double checkIntervalMinutes = 10;

    /// <summary>
    /// Maps a product ID to the time of its last successful session check; failed checks are not
    /// recorded.
    /// </summary>
    private static Dictionary<Guid, DateTime> sessionChecks = new Dictionary<Guid, DateTime>();

    public static string FetchLicenseToken()
    {
        // The token is whatever label the text box holds after Refresh, built from a configuration
        // value and two resource texts.
        var product = new LabelledTextBox(AppHost.Configuration.ReadValue(ResourceStrings.GetString(1582511775), true), ResourceStrings2.VolumeSerialText(), ResourceStrings2.AuthenticateText());
        product.Refresh();
        return product.GetLabel();
    }

    public static bool IsLicenseValid()
    {
        // With the header flag off, no check is made and the license counts as valid.
        if (!ThemeConfig.GetShowHeader()) return true;

        // A success 4 minutes ago returns true without fetching; after 11 minutes the token is
        // fetched and compared again.
        if ((DateTime.Now - lastCheck).TotalMinutes < checkIntervalMinutes) return true;

        string serial = FetchLicenseToken();
        // An empty token fails silently, with no error dialog and no update to lastCheck.
        if (String.IsNullOrEmpty(serial)) return false;

        // The comparison is ordinal and case-sensitive. A mismatch leaves lastCheck unchanged, so
        // the next call checks again.
        if (!serial.Equals(ThemeConfig.GetLastPath()))
        {
            AppHost.GetUiManager().ShowError(ResourceStrings2.LicenseInvalidText());
            return false;
        }

        lastCheck = DateTime.Now;
        return true;
    }

    /// <summary>
    /// cs must equal, ordinally and so case-sensitively, the hex string that Crypto.ComputeMd5Hex
    /// returns for the fetched token. Each productID keeps its own ten-minute cache.
    /// </summary>
    public static bool IsSessionValid(string cs, Guid productID)
    {
        if (sessionChecks.ContainsKey(productID))
        {
            if ((DateTime.Now - sessionChecks[productID]).TotalMinutes < checkIntervalMinutes) return true;
        }

        string serial = FetchLicenseToken();
        if (String.IsNullOrEmpty(serial)) return false;

        if (Crypto.ComputeMd5Hex(serial).Equals(cs) == false)
        {
            AppHost.GetUiManager().ShowError(ResourceStrings2.LicenseInvalidText());
            return false;
        }

        // Records or refreshes this product's success time so that the next check within the
        // window returns early.
        if (sessionChecks.ContainsKey(productID) == false)
        {
            sessionChecks.Add(productID, DateTime.Now);
        }
        else
        {
            sessionChecks[productID] = DateTime.Now;
        }

        return true;
    }
}

internal sealed class DocumentCommand : CommandBase
{
    /// <summary>
    /// Passes an empty name to the base and leaves the command unlocked.
    /// </summary>
    public DocumentCommand() : base("")
    {
        IsLocked(false);
    }

    #region -  properties  -

    /// <summary>
    /// Code and Description both return the same resource text.
    /// </summary>
    public override string Code()
    { return ResourceStrings2.DocumentCommandText(); }

    public override string Description()
    { return ResourceStrings2.DocumentCommandText(); }

    #endregion

    #region -  methods  -

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);

        // After base handling, a hidden object-selection task becomes the current tool, and the
        // registry is then switched to show all profiles.
        ObjectSelectionTask sld = new ObjectSelectionTask(ResourceStrings2.DocumentTaskTitle(), null, true);
        sld.SetVisible(false);
        AppSettings.SetTool(sld, false);

        CommandRegistry.Current.SetShowAllProfiles(true);
    }

    #endregion
}


internal sealed class ExportJob : ExportBase
{
    public ExportJob(string path, Machine m, PrintProfile pp, SkiaSharp.SKBitmap sb, int orgQuantity, float orgPlateSpacing) : base(m, path)
    {
        // Enables stamping and keeps orgQuantity as DesignQuantity; only m and path go to the
        // base.
        SetStampEnabled(true);

        DesignQuantity = orgQuantity;
    }

    public ExportJob(string path) : base(path)
    {
        // The path-only form turns stamping off.
        SetStampEnabled(false);
    }

    #region  - properties -

    public override string GetOutputPath()
    {
        return OutputFolder;
    }
    #endregion

    protected override void OnProgress(int n)
    {
    }

    public override void ImportLayers(System.Collections.Generic.List<Layer> tq)
    {
        foreach (var x in tq)
        {
            // Each new stream's index is the layer count at the time it is added. For example,
            // with two layers already present, the next one gets index 2 and the one after gets 3.
            EstimatedStream t = new EstimatedStream(Layers.Count, x.PositionZMm, x.ThicknessMm, null);
            t.AssignItems(x.GetItems());
            Layers.Add(t);
        }
    }

    public override void Execute(Func<bool> cancel)
    {
        // With no layers, nothing is prepared or written and the last save time is not updated.
        if (Layers.Count == 0) return;

        PrepareExport();

        // The file name comes from the first layer's placeholder replacement of the base name,
        // with "_progress_inspection.xml" appended inside OutputFolder.
        string filepath = OutputFolder + FileUtils.GetDirectorySeparator() + Layers[0].ReplacePlaceholders(GetBaseName(), this) + "_progress_inspection.xml";

        SlcExporter exporter = new SlcExporter(null, null, filepath, Layers);
        exporter.Run(true);

        // The save time is updated only after the exporter's Run call returns.
        UpdateLastSaveTime();
    }

    public override bool TryImport(Stream memoryStream, string serialNumber)
    {
        // Import is not supported by this export and reports false for any stream.
        return false;
    }

    public override void ExportSlices(List<HandlerBase> handlers, List<LayerSetting> settings, bool flag, Func<bool> cancel)
    {
    }
}
