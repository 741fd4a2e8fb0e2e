/*
 * Loads, saves, imports and backs up the application's settings object, and fetches machine,
 * material and entry lists from a remote service. LoadSettings and SaveSettings are mirror images:
 * when ThemeConfig.GetShowFooter() is true, the serialized XML is passed through
 * GCodeText.TransformBytes and Crypto on save, and the same steps run in reverse on load;
 * otherwise plain XML is used. TryLoadSettings, ReloadSettings and ImportSettings build on that
 * pair and publish the result through AppSettings.SetSettings. The instance download methods share
 * one busy flag and one pair of callbacks, so each instance runs one download at a time and
 * reports every outcome through the stored completion callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using FCore;
using FCore.code;
using System.Xml;
using System.Net;
using System.Text.Json;
using FCore.pelleria;

internal sealed class ProjectActions
{
    /// <summary>
    /// Completion callback of the download in progress; every call passes true plus a message on
    /// failure, or false plus the parsed payload on success. Each download method replaces it, and
    /// the completion handlers read it.
    /// </summary>
    CommandCallback? _onCompleted;

    /// <summary>
    /// Progress callback of the download in progress, replaced by each download method and read by
    /// DOWNLOADSETTING_ProgressChanged.
    /// </summary>
    LogCallback? _onDownloadProgress;

    /// <summary>
    /// Busy flag: set when a download starts and cleared when it completes or fails to start. While
    /// it is set, further download calls on this instance return at once without invoking any
    /// callback.
    /// </summary>
    private bool _loadingSettings;

    /// <summary>
    /// Message set when TryLoadSettings has to replace a broken settings file; it holds the error
    /// text and the path of the saved copy.
    /// </summary>
    public static string? LastErrorMessage = string.Empty;

    private static string LocalSettingFile()
    {
        return AppHost.GetSettingsFolder() + ResourceStrings.GetString(1582505820);
    }

    /// <summary>
    /// Resolves the backup folder: the stored SettingsBackFolder if it is set, otherwise a default
    /// subfolder of the settings folder. The folder is created if it is missing, and the resolved
    /// path is written back into the settings so it is kept on the next save.
    /// </summary>
    private static string SettingsBackFolder(PelleRia s)
    {
        string folder = AppHost.GetSettingsFolder() + ResourceStrings.GetString(1582505801) + FileUtils.GetDirectorySeparator();
        if (!string.IsNullOrEmpty(s.SettingsBackFolder))
            folder = s.SettingsBackFolder;

        if (!Directory.Exists(folder))
            Directory.CreateDirectory(folder);

        s.SettingsBackFolder = folder;

        return folder;
    }

    /// <summary>
    /// Reads a settings file and returns a fully prepared settings object. The caller must handle
    /// exceptions, because any read, decrypt or XML error propagates.
    /// </summary>
    public static PelleRia LoadSettings(string strFileName)
    {
        string _sOriginSetting = "";
        PelleRia _settings;
        // In the protected mode a file can still be plain text: if it contains either of two
        // marker strings it is used as is, and any other file is treated as encrypted.
        if (ThemeConfig.GetShowFooter())
        {
            var sOriginSetting = System.IO.File.ReadAllText(strFileName);
            if (sOriginSetting.Contains(ResourceStrings.GetString(1582505846)) || sOriginSetting.Contains(ResourceStrings.GetString(1582505759)))
            {
                _sOriginSetting = sOriginSetting;
            }
            else
            {
                // Reverses SaveSettings: Crypto.DecryptBytes first, then GCodeText.TransformBytes,
                // then UTF-8 decoding. This is the opposite order of the save path.
                byte[] plainBytes = Crypto.DecryptBytes(System.IO.File.ReadAllBytes(strFileName), ThemeConfig.GetWhiteLabel());
                plainBytes = GCodeText.TransformBytes(plainBytes);
                _sOriginSetting = System.Text.Encoding.UTF8.GetString(plainBytes);
            }
        }
        else
        {
            _sOriginSetting = System.IO.File.ReadAllText(strFileName);
        }

        // Two textual substitutions are applied to the raw XML before deserialization, so older or
        // differently written content still maps onto the current type.
        _sOriginSetting = _sOriginSetting.Replace(ResourceStrings.GetString(1582505743), ResourceStrings.GetString(1582505783));
        _sOriginSetting = _sOriginSetting.Replace(ResourceStrings.GetString(1582505766), ResourceStrings.GetString(1582505928));
        
        // The nested types of PelleRia are passed as extra known types so the serializer can
        // handle members declared with those types.
        XmlSerializer mySerializer = new XmlSerializer(typeof(PelleRia), typeof(PelleRia).GetNestedTypes());
        using (TextReader myTextReader = new StringReader(_sOriginSetting))
        {
            _settings = (PelleRia)mySerializer.Deserialize(myTextReader);
        }

        // Each machine's multi-line text fields store line breaks as a placeholder string, and the
        // placeholder is turned back into Environment.NewLine here. Only the last three fields go
        // through ToStringOrEmpty, so they can be absent in the file.
        foreach (var machine in _settings.Machines2)
        {
            machine.GCodeStart = machine.GCodeStart.Replace(ResourceStrings.GetString(1582505973), Environment.NewLine);
            machine.GCodeLayer = machine.GCodeLayer.Replace(ResourceStrings.GetString(1582505973), Environment.NewLine);
            machine.GCodeEnd = machine.GCodeEnd.Replace(ResourceStrings.GetString(1582505973), Environment.NewLine);
            machine.SlaCoordinateCorrectionX = machine.SlaCoordinateCorrectionX.Replace(ResourceStrings.GetString(1582505973), Environment.NewLine);
            machine.SlaCoordinateCorrectionY = machine.SlaCoordinateCorrectionY.Replace(ResourceStrings.GetString(1582505973), Environment.NewLine);
            machine.IntegrationGuide = GeometryExtensions.ToStringOrEmpty(machine.IntegrationGuide).Replace(ResourceStrings.GetString(1582505973), Environment.NewLine);
            machine.UserRemarks = GeometryExtensions.ToStringOrEmpty(machine.UserRemarks).Replace(ResourceStrings.GetString(1582505973), Environment.NewLine);
            machine.VersionHistory = GeometryExtensions.ToStringOrEmpty(machine.VersionHistory).Replace(ResourceStrings.GetString(1582505973), Environment.NewLine);
            // Profiles are normalized before ApplyPrintProfiles runs for the machine.
            // LayerThicknessData is converted only when it has content.
            foreach (var profile in machine.printprofiles)
            {
                profile.NormalizeSettings();
                if (!string.IsNullOrEmpty(profile.LayerThicknessData))
                {
                    profile.LayerThicknessData = profile.LayerThicknessData.Replace(ResourceStrings.GetString(1582505973), Environment.NewLine);
                }
            }
            foreach (var exportfile in machine.exportfiles)
            {
                exportfile.NormalizeNewLines();
            }

            MachineImporter.ApplyPrintProfiles(machine);
        }
        // SaveSettings stores colors as integers before serializing, so they must be rebuilt as
        // colors after every load.
        _settings.LoadColorsFromInts();
        // For these three white-label values, four SVG export options are forced off on every
        // load, whatever the file contains.
        if (ThemeConfig.GetWhiteLabel() == WhiteLabel.CalveDor || ThemeConfig.GetWhiteLabel() == WhiteLabel.AlbeRio || ThemeConfig.GetWhiteLabel() == WhiteLabel.CylaTec)
        {
            _settings.ExportSvgSettings.JoinAllSVGLayersInOneFile = false;
            _settings.ExportSvgSettings.LayerAsSvgPolygons = false;
            _settings.ExportSvgSettings.SizeInMm = false;
            _settings.ExportSvgSettings.ZipSliceExport = false;
        }
        return _settings;
    }

    public static PelleRia ImportSettings(byte[] bytes)
    {
        //加载本地Tools配置
        var file = LocalSettingFile();
        // The imported bytes are parsed from a separate file first, and the local settings file is
        // replaced only after loading succeeds.
        var importFile = file + ".import";
        // The temporary file sits next to the settings file and gets a fixed suffix, so an earlier
        // import is overwritten.
        File.WriteAllBytes(importFile, bytes);

        PelleRia pelleRia;
        try
        {
            pelleRia = LoadSettings(importFile);
        }
        catch (Exception)
        {
            // The temporary file is removed and the original exception is rethrown, which leaves
            // the existing settings file untouched.
            File.Delete(importFile);
            throw;
        }
        // Replaces the local settings file, overwriting it, only after the import parsed
        // successfully.
        File.Move(importFile, file, true);
        if (pelleRia.ToolBars == null || pelleRia.ToolBars.Count == 0)
        {
            CommandRegistry.EnsureToolbars(pelleRia);
        }
        // The folder paths and the recent-file list are cleared only on the returned object. The
        // file on disk keeps the imported values until the caller saves.
        pelleRia.SettingsBackFolder = string.Empty;
        pelleRia.DefaultSliceFolder = string.Empty;
        pelleRia.RecentFiles = new List<string>();

        return pelleRia;
    }

    /// <summary>
    /// Throws the settings file away, rebuilds it and loads it as the active settings. When
    /// isInjectMachine is true, the machines of the previous settings are appended and saved.
    /// </summary>
    public static void ReloadSettings(bool isInjectMachine)
    {
        List<FCore.pelleria.Machine> inject_Machines = new List<FCore.pelleria.Machine>();
        if (AppSettings.GetSettings() != null)
        {
            if (AppSettings.GetSettings().Machines2 != null)
            {
                // Keeps a reference to the current machine list before the settings are replaced.
                // The old settings object is not modified afterwards, so the list stays intact.
                inject_Machines = AppSettings.GetSettings().Machines2;
            }
        }

        if (File.Exists(LocalSettingFile()))
        {
            File.Delete(LocalSettingFile());
        }

        // Refreshes the language selection page against a named application folder. The existence
        // check that follows allows for the settings file having been recreated by that step.
        new LanguageSelectionPage(AppHost.Folders.GetFolder(ResourceStrings.GetString(1582501562), true)).Refresh();

        if (!File.Exists(LocalSettingFile()))
        {
            PelleRia settings = new PelleRia();
            settings.ApplyWhiteLabelDefaults();
            SaveSettings(settings, string.Empty);
        }

        AppSettings.SetSettings(LoadSettings(LocalSettingFile()));

        //注入特殊打印机
        if (isInjectMachine)
        {
            // The captured machines are appended without any duplicate check, so a machine that
            // also exists in the new file appears twice.
            foreach (var machine in inject_Machines)
            {
                AppSettings.GetSettings().Machines2.Add(machine);
            }
            SaveSettings(AppSettings.GetSettings(), string.Empty);
        }
    }

    /// <summary>
    /// Loads the local settings at startup. It returns true on success. On failure it installs
    /// fresh defaults, sets LastErrorMessage and returns false.
    /// </summary>
    public static bool TryLoadSettings()
    {
        if (!File.Exists(LocalSettingFile()))
        {
            PelleRia _pelleRia_new = new PelleRia();
            _pelleRia_new.ApplyWhiteLabelDefaults();
            SaveSettings(_pelleRia_new, string.Empty);
        }

        try
        {
            var _pelleRia = LoadSettings(LocalSettingFile());

            // A backup failure is swallowed so it can never block startup with otherwise valid
            // settings.
            if (_pelleRia.SettingsFileBackups)
            {
                try
                {
                    if (_pelleRia.SettingsFileBackups)
                        RotateSettingsBackups(_pelleRia);
                }
                catch (Exception ) { }

            }
            AppSettings.SetSettings(_pelleRia);
        }
        catch (Exception ex)
        {
            // Before defaults are written, a copy of the unreadable file is kept under a
            // timestamped name in the settings folder so the user can recover it.
            var backfile = AppHost.GetSettingsFolder() + ResourceStrings.GetString(1582505965) + DateTime.Now.ToString(ResourceStrings.GetString(1582505873)) + ResourceStrings.GetString(1582505912);
            var settingfile = LocalSettingFile();
            try
            {
                // Errors while copying or deleting are ignored; SaveSettings below then overwrites
                // the file anyway.
                File.Copy(settingfile, backfile, true);
                File.Delete(settingfile);
            }
            catch (Exception)
            {

            }

            PelleRia _pelleRia_new = new PelleRia();
            _pelleRia_new.ApplyWhiteLabelDefaults();
            SaveSettings(_pelleRia_new, string.Empty);
            AppSettings.SetSettings(_pelleRia_new);
            LastErrorMessage = ResourceStrings2.SettingsFileError() + Environment.NewLine+ Environment.NewLine + ex.Message + Environment.NewLine + Environment.NewLine + backfile;
            return false;
        }
        return true;
    }
    /// <summary>
    /// Copies the local settings file into the backup folder at most once per configured period,
    /// then deletes the oldest backups beyond SettingsBackupMaxFilesToKeep.
    /// </summary>
    public static void RotateSettingsBackups(PelleRia settings)
    {
        if (!settings.SettingsFileBackups)
        {
            return;
        }
        var file = LocalSettingFile();
        var folderback = SettingsBackFolder(settings);
        var folderbakfile = SettingsBackFolder(settings);
        var dateSettingBack = ResourceStrings.GetString(1582505901);
        DateTime date = DateTime.Now;
        // The backup name is prefix + current time in a fixed format + extension. The loop below
        // reverses this by stripping the prefix and extension and parsing the remainder with the
        // same format.
        var filename = folderbakfile + dateSettingBack + date.ToString(ResourceStrings.GetString(1582504029)) + ResourceStrings.GetString(1582505912);

        var bakfiles = Directory.GetFiles(folderback);
        var isExisted = false;
        foreach (var bakfile in bakfiles)
        {
            var bakfileDate = Path.GetFileName(bakfile).Replace(ResourceStrings.GetString(1582505912), string.Empty).Replace(dateSettingBack, string.Empty);
            DateTime dateOld = DateTime.UnixEpoch;
            // Files whose names do not parse with that format, such as unrelated files in the
            // folder, are skipped and never block a new backup.
            if (DateTime.TryParseExact(bakfileDate, ResourceStrings.GetString(1582504029), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dateOld))
            {
                // Daily matches the same calendar date. Weekly matches the same calendar year and
                // ISO week number. Monthly matches the same year and month. Any match means a
                // backup for the current period already exists.
                if (settings.SettingsBackupPeriod == FCore.pelleria.FPeriod.Daily)
                {
                    date = dateOld.Date;
                    if (date.Equals(DateTime.Now.Date))
                    {
                        isExisted = true;
                    }
                }
                else if (settings.SettingsBackupPeriod == FCore.pelleria.FPeriod.Weekly)
                {
                    if (dateOld.Year == DateTime.Now.Year && System.Globalization.ISOWeek.GetWeekOfYear(dateOld) == System.Globalization.ISOWeek.GetWeekOfYear(DateTime.Now))
                    {
                        isExisted = true;
                    }
                }
                else if (settings.SettingsBackupPeriod == FCore.pelleria.FPeriod.Monthly)
                {
                    if (dateOld.Year == DateTime.Now.Year && dateOld.Month == DateTime.Now.Month)
                    {
                        isExisted = true;
                    }
                }
            }
        }
        // A copy is made only if no backup covers the current period and the exact target name is
        // free, so two calls in the same period create one file.
        if (!isExisted && !File.Exists(filename))
        {
            File.Copy(file, filename);
        }

        DirectoryInfo dir = new DirectoryInfo(folderback);
        // Pruning counts only settings backup files in the folder. It removes the oldest by
        // creation time until the count equals the maximum.
        // Example: 12 backups with a maximum of 10 deletes the 2 oldest.
        FileInfo[] files = dir.GetFiles(dateSettingBack + "*" + ResourceStrings.GetString(1582505912)).OrderBy(f => f.CreationTime).ToArray();
        if (files.Length > settings.SettingsBackupMaxFilesToKeep)
        {
            var moreCount = files.Length - settings.SettingsBackupMaxFilesToKeep;
            for (int i = 0; i < moreCount; i++)
            {
                File.Delete(files[i].FullName);
            }
        }
    }
    /// <summary>
    /// Serializes the settings to the given path, or to the local settings file when the path is
    /// empty, and returns the path it actually wrote.
    /// </summary>
    public static string SaveSettings(PelleRia settings, string file)
    {
        // Colors are stored as integers and the version is stamped before serializing, so
        // LoadColorsFromInts can rebuild them and the file records the writing version.
        settings.SaveColorsAsInts();
        settings.Version = AppSettings.currentVersion;
        if (file == string.Empty)
        {
            file = LocalSettingFile();
        }
        XmlSerializer mySerializer = new XmlSerializer(typeof(PelleRia), typeof(PelleRia).GetNestedTypes());
        // In the protected mode the XML is built in memory, passed through TransformBytes and then
        // encrypted. LoadSettings must undo these steps in the opposite order.
        if (ThemeConfig.GetShowFooter())
        {
            using (var encryptedFile = new MemoryStream())
            {
                mySerializer.Serialize(encryptedFile, settings);
                byte[] encryptedBytes = Crypto.EncryptBytes(GCodeText.TransformBytes(encryptedFile.ToArray()), ThemeConfig.GetWhiteLabel());
                File.WriteAllBytes(file, encryptedBytes);
            }
        }
        else
        {
            var settings1 = GCodeText.CreateXmlWriterSettings();
            // NewLineHandling.None writes line breaks inside values unchanged instead of
            // normalizing or escaping them.
            settings1.NewLineHandling = System.Xml.NewLineHandling.None;
            using (XmlWriter xwr = XmlWriter.Create(file, settings1))
            {
                mySerializer.Serialize(xwr, settings);
            }
        }
        return file;
    }

    /// <summary>
    /// Starts an asynchronous download of the machine list. The query contains comefromIsv as
    /// "True" or "False", and skipNum goes to BuildVersionQuery. The result arrives in
    /// GetMachineListOnLineCompleted.
    /// </summary>
    public void BeginDownloadText(int skipNum, LogCallback onDownloadProgress, CommandCallback onLoadList, bool comefromIsv)
    {
        if (this._loadingSettings)
        {
            return;
        }
        this._loadingSettings = true;
        _onCompleted = onLoadList;
        _onDownloadProgress = onDownloadProgress;
        using (WebClient web = new WebClient())
        {
            web.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(this.DOWNLOADSETTING_ProgressChanged);
            web.DownloadStringCompleted += GetMachineListOnLineCompleted;
            web.Encoding = Encoding.UTF8;
            try
            {
                // Only exceptions thrown while building the URI or starting the request land in
                // the catch. Network errors arrive later through e.Error in the completion
                // handler.
                var path = AppSettings.BuildVersionQuery(ResourceStrings.GetString(1582504012) + comefromIsv.ToString(), skipNum);
                web.DownloadStringAsync(new Uri(path));
            }
            catch (Exception ex)
            {
                _loadingSettings = false;
                _onCompleted?.Invoke(true, null, ResourceStrings2.SettingsNotSavedAddOns() + ResourceStrings.GetString(1582503551) + Environment.NewLine + ex.Message);
            }
        }
    }
    /// <summary>
    /// Turns byte counts into a 0–100 percentage for the progress callback. Example: 512 of 2048
    /// bytes gives (512 / 2048) * 100 = 25. Clamp keeps results outside that range, such as a
    /// negative value, within 0–100.
    /// </summary>
    private void DOWNLOADSETTING_ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
        double receive = double.Parse(e.BytesReceived.ToString());
        double total = double.Parse(e.TotalBytesToReceive.ToString());
        int newValue = MathUtil.Clamp((int)((receive / total) * 100), 0, 100);
        string messag = ResourceStrings2.DownloadProgress() + ResourceStrings.GetString(1582503739) + e.BytesReceived + ResourceStrings.GetString(1582503838) + e.TotalBytesToReceive;
        _onDownloadProgress?.Invoke(messag, newValue, 100, string.Empty);
    }
    /// <summary>
    /// The busy flag is cleared before any callback runs, so the callback can start the next
    /// download on this instance.
    /// </summary>
    private void GetMachineListOnLineCompleted(object sender, DownloadStringCompletedEventArgs e)
    {
        this._loadingSettings = false;
        if (e.Error != null)
        {
            _onCompleted?.Invoke(true, null, ResourceStrings2.SettingsNotSavedAddOns() + Environment.NewLine + e.Error.Message);
        }
        else
        {
            try
            {
                // The machine list arrives as plain JSON, unlike the material and entry downloads,
                // which are decrypted first.
                var machines = JsonSerializer.Deserialize<List<FMachineListDto>>(e.Result, PropertyAccess.GetJsonSerializerOptions(false))!;
                foreach (FMachineListDto fmachine in machines)
                {
                    // Drops the millisecond component of LastUpdate, for example 10:15:30.250
                    // becomes 10:15:30.000, so times compare at whole-second precision.
                    fmachine.LastUpdate = fmachine.LastUpdate.AddMilliseconds(-fmachine.LastUpdate.Millisecond);
                    fmachine.LoadImage();
                }
                _onCompleted?.Invoke(false, machines, null);
            }
            catch (Exception ex)
            {
                _onCompleted?.Invoke(true, null, ResourceStrings2.SettingsWrongFormat() + ResourceStrings.GetString(1582503551) + Environment.NewLine + ex.Message);
            }
        }
    }

    /// <summary>
    /// Downloads one machine by id. The query carries the id and the pro flag. The completion
    /// handler is inline and applies the same busy-flag and callback rules as the other downloads.
    /// </summary>
    public void DownloadMachine(int skipNum, Guid machineId, bool pro, LogCallback onDownloadProgress, CommandCallback onLoadItem)
    {
        if (this._loadingSettings)
        {
            return;
        }
        this._loadingSettings = true;
        _onCompleted = onLoadItem;
        _onDownloadProgress = onDownloadProgress;
        using (WebClient web = new WebClient())
        {
            web.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(this.DOWNLOADSETTING_ProgressChanged);
            web.DownloadStringCompleted += (sender, e) =>
            {
                this._loadingSettings = false;
                if (e.Error != null)
                {
                    _onCompleted?.Invoke(true, null, ResourceStrings2.SettingsNotSavedAddOns() + Environment.NewLine + e.Error.Message);
                }
                else
                {

                    Machine machine = null;
                    try
                    {
                        // PrepareForSave runs inside the try, so an exception from it is reported
                        // as a format error just like a JSON error.
                        machine = JsonSerializer.Deserialize<Machine>(e.Result, PropertyAccess.GetJsonSerializerOptions(false))!;
                        machine.PrepareForSave();
                    }
                    catch (Exception ex)
                    {
                        _onCompleted?.Invoke(true, null, ResourceStrings2.SettingsWrongFormat() + ResourceStrings.GetString(1582503551) + Environment.NewLine + ex.Message);
                        return;
                    }
                    // A non-empty message from Validate means the machine is rejected and reported
                    // as a failure; only an empty result hands the machine to the callback.
                    string message = machine.Validate();
                    if (!string.IsNullOrEmpty(message))
                    {
                        _onCompleted?.Invoke(true, null, ResourceStrings2.SettingsWrongFormat() + Environment.NewLine + message);
                        return;
                    }
                    _onCompleted?.Invoke(false, machine, null);
                }
            };
            web.Encoding = Encoding.UTF8;
            try
            {
                var path = AppSettings.BuildVersionQuery(ResourceStrings.GetString(1582504049) + machineId.ToString() + ResourceStrings.GetString(1582503959) + pro.ToString(), skipNum);
                web.DownloadStringAsync(new Uri(path));
            }
            catch (Exception ex)
            {
                _loadingSettings = false;
                // A fixed substring is removed from the exception text before it is shown.
                _onCompleted?.Invoke(true, null, ResourceStrings2.SettingsNotSavedAddOns() + ResourceStrings.GetString(1582503551) + Environment.NewLine + ex.Message.Replace(ResourceStrings.GetString(1582503938), string.Empty));
            }
        }
    }

    /// <summary>
    /// Downloads the material list. It uses the byte-based download because the response is
    /// encrypted and has to be decrypted to text before JSON parsing.
    /// </summary>
    public void DownloadMaterials(int skipNum, LogCallback onDownloadProgress, CommandCallback onLoadMaterialList, bool pro)
    {
        if (this._loadingSettings)
        {
            return;
        }
        this._loadingSettings = true;
        _onCompleted = onLoadMaterialList;
        _onDownloadProgress = onDownloadProgress;
        using (WebClient web = new WebClient())
        {
            web.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(this.DOWNLOADSETTING_ProgressChanged);
            web.DownloadDataCompleted += (_, e) =>
            {
                this._loadingSettings = false;
                if (e.Error != null)
                {
                    _onCompleted?.Invoke(true, null, ResourceStrings2.SettingsNotSavedAddOns() + ResourceStrings.GetString(1582503551) + Environment.NewLine + e.Error.Message);
                }
                else
                {
                    try
                    {
                        // Decryption and parsing share one try, so a wrong key and malformed JSON
                        // produce the same format error.
                        var strResult = Crypto.DecryptToString(e.Result, ThemeConfig.GetWhiteLabel());
                        var materials = JsonSerializer.Deserialize<List<MaterialDto>>(strResult, PropertyAccess.GetJsonSerializerOptions(false))!;
                        _onCompleted?.Invoke(false, materials, null);
                    }
                    catch (Exception ex)
                    {
                        _onCompleted?.Invoke(true, null, ResourceStrings2.SettingsWrongFormat() + ResourceStrings.GetString(1582503551) + Environment.NewLine + ex.Message);
                    }
                }
            };
            web.Encoding = Encoding.UTF8;
            try
            {
                Uri resourceUri = new Uri(AppSettings.BuildVersionQuery(ResourceStrings.GetString(1582503976) + pro.ToString(), skipNum));
                web.DownloadDataAsync(resourceUri);
            }
            catch (Exception ex)
            {
                _loadingSettings = false;
                _onCompleted?.Invoke(true, null, ResourceStrings2.SettingsNotSavedAddOns() + ResourceStrings.GetString(1582503551) + Environment.NewLine + ex.Message);
            }
        }
    }

    /// <summary>
    /// Downloads one material's details by id; the result is handled in OnMaterialDownloaded.
    /// </summary>
    public void DownloadMaterial(int skipNum, Guid materialId, LogCallback onDownloadProgress, CommandCallback onLoadMaterialDetail)
    {
        // The skipNum argument is replaced by a fixed value before use, so the caller's value
        // never reaches BuildVersionQuery.
        skipNum = 201;
        if (this._loadingSettings)
        {
            return;
        }
        this._loadingSettings = true;
        _onCompleted = onLoadMaterialDetail;
        _onDownloadProgress = onDownloadProgress;
        using (WebClient web = new WebClient())
        {
            web.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(this.DOWNLOADSETTING_ProgressChanged);
            web.DownloadDataCompleted += OnMaterialDownloaded;
            web.Encoding = Encoding.UTF8;
            try
            {
                var path = AppSettings.BuildVersionQuery(ResourceStrings.GetString(1582504133) + materialId.ToString(), skipNum);
                web.DownloadDataAsync(new Uri(path));
            }
            catch (Exception ex)
            {
                _loadingSettings = false;
                _onCompleted?.Invoke(true, null, ResourceStrings2.SettingsNotSavedAddOns() + ResourceStrings.GetString(1582503551) + Environment.NewLine + ex.Message.Replace(ResourceStrings.GetString(1582503938), string.Empty));
            }
        }
    }

    /// <summary>
    /// Completion handler for DownloadMaterial: it clears the busy flag, decrypts the bytes and
    /// parses a single MaterialDto.
    /// </summary>
    private void OnMaterialDownloaded(object sender, DownloadDataCompletedEventArgs e)
    {
        this._loadingSettings = false;
        if (e.Error != null)
        {
            _onCompleted?.Invoke(true, null, ResourceStrings2.SettingsNotSavedAddOns() + ResourceStrings.GetString(1582503551) + Environment.NewLine + e.Error.Message);
            return;
        }
        try
        {
            var strResult = Crypto.DecryptToString(e.Result, ThemeConfig.GetWhiteLabel());
            var material = JsonSerializer.Deserialize<MaterialDto>(strResult, PropertyAccess.GetJsonSerializerOptions(false))!;
            _onCompleted?.Invoke(false, material, null);
        }
        catch (Exception ex)
        {
            _onCompleted?.Invoke(true, null, ResourceStrings2.SettingsWrongFormat() + ResourceStrings.GetString(1582503551) + Environment.NewLine + ex.Message);
        }
    }

    /// <summary>
    /// Asynchronous version of FetchEntries; it uses the same query and delivers the parsed list
    /// through OnEntriesDownloaded.
    /// </summary>
    public void DownloadEntriesAsync(LogCallback onDownloadProgress, CommandCallback onLoadEntries, int skipNum)
    {
        if (this._loadingSettings)
        {
            return;
        }
        this._loadingSettings = true;
        _onCompleted = onLoadEntries;
        _onDownloadProgress = onDownloadProgress;
        using (WebClient web = new WebClient())
        {
            web.Encoding = Encoding.UTF8;
            web.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(this.DOWNLOADSETTING_ProgressChanged);
            web.DownloadDataCompleted += OnEntriesDownloaded;
            try
            {
                Uri resourceUri = new Uri(AppSettings.BuildVersionQuery(ResourceStrings.GetString(1582504095), skipNum));
                web.DownloadDataAsync(resourceUri);
            }
            catch (Exception ex)
            {
                _loadingSettings = false;
                _onCompleted?.Invoke(true, null, ResourceStrings2.SettingsNotSavedAddOns() + ResourceStrings.GetString(1582503551) + Environment.NewLine + ex.Message);
            }
        }
    }

    /// <summary>
    /// Synchronous fetch that blocks the caller and ignores the busy flag and the stored callbacks,
    /// so it can run while an asynchronous download is in progress.
    /// </summary>
    public List<EmbeddedFile> FetchEntries(int skipNum)
    {
        using (WebClient web = new WebClient())
        {
            List<EmbeddedFile> back;
            web.Encoding = Encoding.UTF8;
            try
            {
                Uri resourceUri = new Uri(AppSettings.BuildVersionQuery(ResourceStrings.GetString(1582504095), skipNum));
                back = JsonSerializer.Deserialize<List<EmbeddedFile>>(Crypto.DecryptToString(web.DownloadData(resourceUri), ThemeConfig.GetWhiteLabel()), PropertyAccess.GetJsonSerializerOptions(false))!;
            }
            catch (Exception)
            {
                // Any failure, whether network, decryption or parsing, yields an empty list.
                // Callers therefore cannot tell "no entries" from a failed request.
                back = new List<EmbeddedFile>();
            }
            return back;
        }
    }

    /// <summary>
    /// Completion handler for DownloadEntriesAsync: it clears the busy flag, then reports the
    /// error, or the decrypted and parsed entry list.
    /// </summary>
    private void OnEntriesDownloaded(object sender, DownloadDataCompletedEventArgs e)
    {
        this._loadingSettings = false;
        if (e.Error != null)
        {
            _onCompleted?.Invoke(true, null, ResourceStrings2.SettingsNotSavedAddOns() + ResourceStrings.GetString(1582503551) + Environment.NewLine + e.Error.Message);
            return;
        }
        try
        {
            var strResult = Crypto.DecryptToString(e.Result, ThemeConfig.GetWhiteLabel());
            var entries = JsonSerializer.Deserialize<List<EmbeddedFile>>(strResult, PropertyAccess.GetJsonSerializerOptions(false))!;
            _onCompleted?.Invoke(false, entries, null);
        }
        catch (Exception ex)
        {
            _onCompleted?.Invoke(true, null, ResourceStrings2.SettingsWrongFormat() + ResourceStrings.GetString(1582503551) + Environment.NewLine + ex.Message);
        }
    }

}//class
