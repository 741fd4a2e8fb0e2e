/*
 * Keeps the application's settings object in a single file in the data folder, stored as XML that
 * is encrypted with the current white label when encrypted settings are enabled. LoadSettings
 * parses the file and restores line breaks and colors. TryLoadSettings creates defaults when the
 * file is missing and moves a corrupted file aside, and BackupSettings copies the file into a
 * dated backup once per period and prunes old copies. The instance methods fetch machine and
 * material data from an online service: each asynchronous start method stores the caller's
 * callbacks, sets a busy flag and starts a WebClient request, and its completion handler clears
 * the flag, parses the JSON and calls back, so one instance runs only one such download at a time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// Static members read, write and back up the settings file. Instance members run the online
/// downloads and report through the callbacks stored in the fields below.
/// </summary>
internal sealed class SettingsManager
{
    /// <summary>
    /// Receives the outcome of the current download: an error flag, the parsed object on success
    /// and a message text on failure.
    /// </summary>
    private MessageCallback messageCallback;

    /// <summary>
    /// Receives progress for the current download as a text and a percentage, with 100 as the
    /// maximum.
    /// </summary>
    private LogCallback logCallback;

    /// <summary>
    /// Set when a download starts. It is cleared first thing in the completion handler, or when
    /// starting the request throws. While it is set, further download requests return at once and
    /// never call their callbacks.
    /// </summary>
    private bool isBusy;

    /// <summary>
    /// Filled only by TryLoadSettings when the settings file could not be read. It keeps that text
    /// until something overwrites it.
    /// </summary>
    public static string LoadErrorMessage = string.Empty;

    /// <summary>
    /// Every load, save, backup and import in this class uses this path, except where SaveSettings
    /// is given another one.
    /// </summary>
    private static string GetSettingsPath()
    {
        return (AppStartup.GetDataFolder() + Path.DirectorySeparatorChar + "_settings.dat");
    }

    /// <summary>
    /// Uses the configured backup folder if one is set, and otherwise a subfolder of the data
    /// folder. It creates the folder if it is missing and writes the chosen path back into the
    /// settings, so later calls reuse it.
    /// </summary>
    private static string GetBackupFolder(FCore.code.PelleRia settings)
    {
        string folder = (AppStartup.GetDataFolder() + Path.DirectorySeparatorChar + "_settings backups" + FileSystemHelper.GetSeparator());
        if(!string.IsNullOrEmpty(settings.SettingsBackFolder))
        {
            folder = settings.SettingsBackFolder;
        }

        if(!System.IO.Directory.Exists(folder))
        {
            System.IO.Directory.CreateDirectory(folder);
        }

        settings.SettingsBackFolder = folder;
        return folder;
    }


    /// <summary>
    /// Exceptions from reading, decrypting or deserializing are not caught here and reach the
    /// caller. TryLoadSettings and ImportSettings depend on that to detect a bad file.
    /// </summary>
    public static FCore.code.PelleRia LoadSettings(string path)
    {
        string xmlData = string.Empty;
        if(ColorPalette.UseEncryptedSettings())
        {
            string allText = File.ReadAllText(path);
            // Even in encrypted mode, a file that already contains the closing root tag or the
            // namespace attribute is read as plain text, so an unencrypted file still loads.
            if(allText.Contains("</PelleRia>")||allText.Contains("xmlns=\"https://slicer.example/\""))
            {
                xmlData = allText;
            }
            else
            {
                byte[] bytes = File.ReadAllBytes(path);
                bytes = Cipher.Decrypt(bytes, ColorPalette.GetWhiteLabel());
                // Mirrors SaveSettings, which applies the same StripUtf8Preamble step to the
                // serialized bytes before encrypting them.
                bytes = XmlAndTextHelper.StripUtf8Preamble(bytes);
                xmlData = System.Text.Encoding.UTF8.GetString(bytes);
            }
        }
        else
        {
            xmlData = File.ReadAllText(path);
        }

        // Null characters are not allowed in XML 1.0 and would make the serializer fail, so they
        // become spaces before parsing.
        xmlData = xmlData.Replace('\0', ' ');
        xmlData = xmlData.Replace("\u003c", "<");
        FCore.code.PelleRia result;
        using(StringReader stringReader = new StringReader(xmlData))
        {
            // The nested types of the settings class are passed as extra known types. SaveSettings
            // builds its serializer the same way, so writing and reading agree on the shape.
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(FCore.code.PelleRia), typeof(FCore.code.PelleRia).GetNestedTypes());
            result = (FCore.code.PelleRia)xmlSerializer.Deserialize(stringReader);
        }

        // Multi-line machine texts are stored with a placeholder token in place of line breaks,
        // and each one is turned back into the platform newline here. Fields wrapped in
        // ListUtil.EmptyIfNull tolerate a missing value. The first five fields are used as they
        // are, so a null in any of them throws and fails the whole load.
        foreach(FCore.pelleria.Machine machine in result.Machines2)
        {
            machine.GCodeStart = machine.GCodeStart.Replace("!@#$%n", Environment.NewLine);
            machine.GCodeLayer = machine.GCodeLayer.Replace("!@#$%n", Environment.NewLine);
            machine.GCodeEnd = machine.GCodeEnd.Replace("!@#$%n", Environment.NewLine);
            machine.SlaCoordinateCorrectionX = machine.SlaCoordinateCorrectionX.Replace("!@#$%n", Environment.NewLine);
            machine.SlaCoordinateCorrectionY = machine.SlaCoordinateCorrectionY.Replace("!@#$%n", Environment.NewLine);
            machine.IntegrationGuide = ListUtil.EmptyIfNull(machine.IntegrationGuide).Replace("!@#$%n", Environment.NewLine);
            machine.UserRemarks = ListUtil.EmptyIfNull(machine.UserRemarks).Replace("!@#$%n", Environment.NewLine);
            machine.VersionHistory = ListUtil.EmptyIfNull(machine.VersionHistory).Replace("!@#$%n", Environment.NewLine);
            machine.Display3DOverlayText = ListUtil.EmptyIfNull(machine.Display3DOverlayText).Replace("!@#$%n", Environment.NewLine);
            machine.SelectedPartsTemplate = ListUtil.EmptyIfNull(machine.SelectedPartsTemplate).Replace("!@#$%n", Environment.NewLine);
            foreach(FCore.pelleria.PrintProfile printProfile in machine.printprofiles)
            {
                // NormalizeSettings runs on each profile first. Layer thickness data is restored
                // only when it is non-empty; null or empty data is left unchanged.
                printProfile.NormalizeSettings();
                if(!string.IsNullOrEmpty(printProfile.LayerThicknessData))
                {
                    printProfile.LayerThicknessData = printProfile.LayerThicknessData.Replace("!@#$%n", Environment.NewLine);
                }
            }

            foreach(FCore.pelleria.MachineExportFile exportFile in machine.exportfiles)
            {
                exportFile.NormalizeNewLines();
            }

            // Runs after all of this machine's profiles and export files have been processed, so
            // it sees the restored values.
            MachineSettingsHelper.ApplyPrintProfiles(machine);
        }

        // The reverse step, ConvertColorPropertiesToHex, runs in SaveSettings before every write.
        result.LoadColorPropertiesFromIndex();
        // For these three white labels, the four SVG export options are switched off on every
        // load, whatever the file contains.
        if(ColorPalette.GetWhiteLabel() == FCore.WhiteLabel.CalveDor||ColorPalette.GetWhiteLabel() == FCore.WhiteLabel.AlbeRio||ColorPalette.GetWhiteLabel() == FCore.WhiteLabel.CylaTec)
        {
            result.ExportSvgSettings.JoinAllSVGLayersInOneFile = false;
            result.ExportSvgSettings.LayerAsSvgPolygons = false;
            result.ExportSvgSettings.SizeInMm = false;
            result.ExportSvgSettings.ZipSliceExport = false;
        }
        return result;
    }

    public static FCore.code.PelleRia ImportSettings(byte[] data)
    {
        // The imported bytes are parsed from a separate file first, and the live settings file is
        // replaced only after LoadSettings succeeds.
        string importPath = GetSettingsPath() + ".import";
        // The temporary file sits next to the live settings file, under the same name with
        // ".import" appended.
        File.WriteAllBytes(importPath, data);
        FCore.code.PelleRia PelleRia;
        try
        {
            PelleRia = LoadSettings(importPath);
        }
        catch(Exception)
        {
            // The temporary file is removed and the original exception is rethrown with its stack
            // trace. The live settings file is left untouched.
            File.Delete(importPath);
            throw;
        }
        // The move with overwrite replaces any existing settings file in one call.
        File.Move(importPath, GetSettingsPath(), true);
        // These toolbar and folder changes are made only in memory. The file moved into place
        // keeps the imported values until SaveSettings writes again.
        if(PelleRia.ToolBars==null || PelleRia.ToolBars.Count==0)
        {
            AppHost.CreateDefaultToolBars(PelleRia);
        }
        ResetFolderPaths(PelleRia);
        return PelleRia;
    }

    /// <summary>
    /// Empty strings make GetBackupFolder fall back to its default folder on its next call.
    /// RecentFiles gets a new empty list rather than being cleared in place.
    /// </summary>
    public static void ResetFolderPaths(FCore.code.PelleRia settings)
    {
        settings.SettingsBackFolder = string.Empty;
        settings.DefaultSliceFolder = string.Empty;
        settings.AutoSaveFolder = string.Empty;
        settings.RecentFiles = new List<string>();
    }

    /// <summary>
    /// Deletes the settings file, shows the language page, then installs freshly loaded settings.
    /// When keepMachines is set, the machines from the previous settings are appended to the new
    /// list and saved.
    /// </summary>
    public static void ReloadSettings(bool keepMachines)
    {
        // The previous machine list is kept by reference before the file is deleted. SetSettings
        // later replaces the settings object, and this list is the only link to those machines.
        List<FCore.pelleria.Machine> list = new List<FCore.pelleria.Machine>();
        if(SceneState.GetSettings()!=null)
        {
            if(SceneState.GetSettings().Machines2!=null)
            {
                list = SceneState.GetSettings().Machines2;
            }
        }

        if(System.IO.File.Exists(GetSettingsPath()))
        {
            System.IO.File.Delete(GetSettingsPath());
        }

        // The dialog is modal. If a settings file exists once it closes, that file is loaded;
        // otherwise defaults are created and saved first.
        new LanguageSettingsPage(AppStartup.dialogFactory.CreateHost(EncodedStringTable.LookupString(-2032511541), true)).ShowDialog();
        FCore.code.PelleRia pelleRia;
        if(!File.Exists(GetSettingsPath()))
        {
            pelleRia = new FCore.code.PelleRia();
            pelleRia.ApplyWhiteLabelDefaults();
            SaveSettings(pelleRia);
        }

        SceneState.SetSettings(LoadSettings(GetSettingsPath()));
        // Machines are appended, not merged, so a machine present in both the old and the new list
        // appears twice.
        if(keepMachines)
        {
            foreach(FCore.pelleria.Machine item in list)
            {
                SceneState.GetSettings().Machines2.Add(item);
            }

            SaveSettings(SceneState.GetSettings());
        }
    }

    /// <summary>
    /// Returns true when the file on disk loads. On any load failure, the app still ends up with
    /// installed default settings, and the method returns false with LoadErrorMessage filled.
    /// </summary>
    public static bool TryLoadSettings()
    {
        FCore.code.PelleRia setting = null;
        if(!File.Exists(GetSettingsPath()))
        {
            FCore.code.PelleRia pelleRia = new FCore.code.PelleRia();
            pelleRia.ApplyWhiteLabelDefaults();
            SaveSettings(pelleRia);
        }
        try
        {
            setting = LoadSettings(GetSettingsPath());
            if(setting.SettingsFileBackups)
            {
                // A failed backup is ignored, so it cannot send a good load down the
                // corrupted-file path.
                try
                {
                    BackupSettings(setting);
                }
                catch(Exception)
                {
                }
            }

            SceneState.SetSettings(setting);
            return true;
        }
        catch(Exception ex)
        {
            // The timestamp goes down to ten-thousandths of a second, so repeated failures do not
            // overwrite earlier copies. Overwrite is still set in case the same name already
            // exists.
            string text = AppStartup.GetDataFolder() + Path.DirectorySeparatorChar + "_setting_corrupted" + DateTime.Now.ToString("_yyyy_MM_dd_HH-mm-ss-ffff") + ".dat";
            string text2 = GetSettingsPath();
            // If the copy throws, the delete is skipped and the error is swallowed. SaveSettings
            // below overwrites the file with defaults either way.
            try
            {
                File.Copy(text2, text, overwrite: true);
                File.Delete(text2);
            }
            catch(Exception)
            {
            }

            FCore.code.PelleRia pelleRia2 = new FCore.code.PelleRia();
            pelleRia2.ApplyWhiteLabelDefaults();
            SaveSettings(pelleRia2);
            SceneState.SetSettings(pelleRia2);
            // Built as the localized text, the exception message and the path of the saved copy,
            // separated by blank lines.
            LoadErrorMessage = LocalizedStrings.LocalizedText3113() + Environment.NewLine + Environment.NewLine + ex.Message + Environment.NewLine + Environment.NewLine + text;
            return false;
        }
    }

    /// <summary>
    /// Copies the settings file into the backup folder at most once per configured period, using a
    /// name that holds today's date in yyyy-MM-dd form. It then trims the folder to the configured
    /// maximum number of backups.
    /// </summary>
    public static void BackupSettings(FCore.code.PelleRia settings)
    {
        if(!settings.SettingsFileBackups)
        {
            return;
        }

        string text = GetSettingsPath();
        string text2 = GetBackupFolder(settings);
        string text3 = GetBackupFolder(settings);
        string text4 = text3 + "settings_backup_" + DateTime.Now.ToString("yyyy-MM-dd") + ".dat";
        string[] files = Directory.GetFiles(text2);
        bool isAlreadyDoneForTheDay = false;
        string[] array = files;
        for(int i = 0; i < array.Length; i++)
        {
            // Only names that reduce to yyyy-MM-dd count toward the period check. Other files are
            // skipped here.
            string text5 = Path.GetFileName(array[i]).Replace(".dat", string.Empty).Replace("settings_backup_", string.Empty);
            // If the parse fails, the file is skipped and the flag is untouched.
            DateTime result = DateTime.UnixEpoch;
            if(DateTime.TryParseExact(text5, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            {
                // Weekly compares the year and the ISO week number, and Monthly compares the year
                // and the month. A period value other than these three never sets the flag, so a
                // backup is made unless today's file already exists.
                if(settings.SettingsBackupPeriod == FCore.pelleria.FPeriod.Daily)
                {
                    if(result.Date.Equals(DateTime.Now.Date))
                    {
                        isAlreadyDoneForTheDay = true;
                    }
                }
                else if(settings.SettingsBackupPeriod == FCore.pelleria.FPeriod.Weekly)
                {
                    if(result.Year == DateTime.Now.Year && ISOWeek.GetWeekOfYear(result) == ISOWeek.GetWeekOfYear(DateTime.Now))
                    {
                        isAlreadyDoneForTheDay = true;
                    }
                }
                else if(settings.SettingsBackupPeriod == FCore.pelleria.FPeriod.Monthly && result.Year == DateTime.Now.Year && result.Month == DateTime.Now.Month)
                {
                    isAlreadyDoneForTheDay = true;
                }
            }
        }

        // File.Copy without overwrite throws when the target exists, so this check also keeps a
        // second run on the same day from failing.
        if(!isAlreadyDoneForTheDay && !System.IO.File.Exists(text4))
        {
            System.IO.File.Copy(text, text4);
        }

        DirectoryInfo backupFolder = new DirectoryInfo(text2);
        // Pruning counts only settings backup files in the folder and removes the oldest
        // by creation time. With 12 files and a limit of 10, the 2 oldest are deleted.
        FileInfo[] array2 = backupFolder.GetFiles("settings_backup_*.dat").OrderBy(file => file.CreationTime).ToArray();
        // With a limit of 0, every backup is deleted, including one copied just above.
        if(array2.Length > settings.SettingsBackupMaxFilesToKeep)
        {
            int num = array2.Length - settings.SettingsBackupMaxFilesToKeep;
            for(int j = 0; j < num; j++)
            {
                File.Delete(array2[j].FullName);
            }
        }
    }

    /// <summary>
    /// Changes the object it is given before writing: colors become hex and Version becomes the
    /// installed version. An empty path means the standard settings file. Returns the path actually
    /// written.
    /// </summary>
    public static string SaveSettings(FCore.code.PelleRia settings, string path = "")
    {
        settings.ConvertColorPropertiesToHex();
        settings.Version = SceneState.installedVersion;
        if(path == string.Empty)
        {
            path = GetSettingsPath();
        }
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(FCore.code.PelleRia), typeof(FCore.code.PelleRia).GetNestedTypes());
        // In encrypted mode, the XML is serialized to memory, stripped of its preamble and
        // encrypted with the white label. These are the steps LoadSettings reverses.
        if(ColorPalette.UseEncryptedSettings())
        {
            using MemoryStream memoryStream = new MemoryStream();
            xmlSerializer.Serialize(memoryStream, settings);
            byte[] bytes = XmlAndTextHelper.StripUtf8Preamble(memoryStream.ToArray());
            bytes = Cipher.Encrypt(bytes, ColorPalette.GetWhiteLabel());
            System.IO.File.WriteAllBytes(path, bytes);
        }
        else
        {
            XmlWriterSettings xmlWriterSettings = XmlAndTextHelper.CreateWriterSettings();
            // NewLineHandling.None writes line breaks inside values as they are, instead of
            // normalizing them.
            xmlWriterSettings.NewLineHandling = NewLineHandling.None;
            using XmlWriter w = XmlWriter.Create(path, xmlWriterSettings);
            xmlSerializer.Serialize(w, settings);
        }

        return path;
    }

    /// <summary>
    /// Starts the request and returns at once. The parsed list arrives later through
    /// OnMachineListDownloaded and the callback stored here.
    /// </summary>
    public void DownloadMachineList(int server, LogCallback log, MessageCallback callback, bool versionFlag)
    {
        if(isBusy)
        {
            return;
        }

        isBusy = true;
        messageCallback = callback;
        logCallback = log;
        using WebClient webClient = new WebClient();
        webClient.DownloadProgressChanged += OnDownloadProgressChanged;
        webClient.DownloadStringCompleted += OnMachineListDownloaded;
        webClient.Encoding = System.Text.Encoding.UTF8;
        try
        {
            // The flag is appended with bool.ToString, so the query ends in v=True or v=False.
            string address = SceneState.BuildDownloadUrl("machine/GetMachineSolutions?v=" + versionFlag, server);
            webClient.DownloadStringAsync(new System.Uri(address));
        }
        catch(Exception ex)
        {
            isBusy = false;
            messageCallback?.Invoke(true, null, LocalizedStrings.LocalizedText2032498863() + " online service error:" + Environment.NewLine + ex.Message);
        }
    }

    /// <summary>
    /// Shared by every download. With 512 of 2048 bytes received, the percentage is 25. A negative
    /// total from an unknown length gives a negative result, which the clamp turns into 0.
    /// </summary>
    private void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
        double received = double.Parse(e.BytesReceived.ToString());
        double total = double.Parse(e.TotalBytesToReceive.ToString());
        int percent = (int)(received / total * 100.0);
        percent = Math.Clamp(percent, 0, 100);
        string arg = LocalizedStrings.LocalizedText2032497459() + " downloading " + e.BytesReceived + "/" + e.TotalBytesToReceive;
        logCallback?.Invoke(arg, percent, 100, string.Empty);
    }

    private void OnMachineListDownloaded(object sender, DownloadStringCompletedEventArgs e)
    {
        // The flag is cleared before any callback runs, so the callback itself can start another
        // download.
        isBusy = false;
        if(e.Error != null)
        {
            messageCallback?.Invoke(true, null, LocalizedStrings.LocalizedText2032498863() + " online service error:" + Environment.NewLine + e.Error.Message);
            return;
        }

        try
        {
            // If the response is the JSON literal null, the loop below throws and the catch
            // reports it like any parse error.
            List<FCore.pelleria.FMachineListDto> list = JsonSerializer.Deserialize<List<FCore.pelleria.FMachineListDto>>(e.Result, JsonFile.CreateJsonOptions(false));
            foreach(FCore.pelleria.FMachineListDto item in list)
            {
                // Drops the millisecond part, so for example 12:30:05.250 becomes 12:30:05.000.
                item.LastUpdate = item.LastUpdate.AddMilliseconds(-item.LastUpdate.Millisecond);
                item.LoadImage();
            }

            messageCallback?.Invoke(false, list, null);
        }
        catch(Exception ex)
        {
            messageCallback?.Invoke(true, null, LocalizedStrings.LocalizedText2032498868() + " online service error:" + Environment.NewLine + ex.Message);
        }
    }

    /// <summary>
    /// Follows the same flow as DownloadMachineList but fetches one machine by id. withStl is sent
    /// as True or False.
    /// </summary>
    public void DownloadMachine(int server, Guid id, bool withStl, LogCallback log, MessageCallback callback)
    {
        if(isBusy)
        {
            return;
        }

        isBusy = true;
        messageCallback = callback;
        logCallback = log;
        using WebClient webClient = new WebClient();
        webClient.DownloadProgressChanged += OnDownloadProgressChanged;
        webClient.DownloadStringCompleted += OnMachineDownloaded;
        webClient.Encoding = System.Text.Encoding.UTF8;
        try
        {
            string address = SceneState.BuildDownloadUrl("machine/GetMachineSolution?id=" + id.ToString() + "&withStl=" + withStl, server);
            webClient.DownloadStringAsync(new System.Uri(address));
        }
        catch(Exception ex)
        {
            isBusy = false;
            messageCallback?.Invoke(true, null, LocalizedStrings.LocalizedText2032498863() + " online service error:" + Environment.NewLine + ex.Message.Replace(".nulled", string.Empty));
        }
    }

    private void OnMachineDownloaded(object sender, DownloadStringCompletedEventArgs e)
    {
        isBusy = false;
        if(e.Error != null)
        {
            messageCallback?.Invoke(true, null, LocalizedStrings.LocalizedText2032498863() + Environment.NewLine + e.Error.Message);
            return;
        }

        FCore.pelleria.Machine result = null;
        try
        {
            result = JsonSerializer.Deserialize<FCore.pelleria.Machine>(e.Result, JsonFile.CreateJsonOptions(false));
            // PrepareForSave runs before Validate, so validation sees the prepared machine.
            result.PrepareForSave();
        }
        catch(Exception ex)
        {
            messageCallback?.Invoke(true, null, LocalizedStrings.LocalizedText2032498868() + " online service error:" + Environment.NewLine + ex.Message);
            return;
        }

        // A non-empty text from Validate is treated as a failure and sent as the message. The
        // machine is handed over only when Validate returns null or empty.
        string text = result.Validate();
        if(!string.IsNullOrEmpty(text))
        {
            messageCallback?.Invoke(true, null, LocalizedStrings.LocalizedText2032498868() + Environment.NewLine + text);
        }
        else
        {
            messageCallback?.Invoke(false, result, null);
        }
    }

    /// <summary>
    /// Material requests use DownloadDataAsync and get raw bytes, which the handler decrypts with
    /// the white label before parsing the JSON.
    /// </summary>
    public void DownloadMaterialList(int server, LogCallback log, MessageCallback callback, bool versionFlag)
    {
        if(isBusy)
        {
            return;
        }

        isBusy = true;
        messageCallback = callback;
        logCallback = log;
        using WebClient webClient = new WebClient();
        webClient.DownloadProgressChanged += OnDownloadProgressChanged;
        webClient.DownloadDataCompleted += OnMaterialListDownloaded;
        webClient.Encoding = System.Text.Encoding.UTF8;
        try
        {
            System.Uri address = new System.Uri(SceneState.BuildDownloadUrl("Material/GetMaterials?v=" + versionFlag, server));
            webClient.DownloadDataAsync(address);
        }
        catch(Exception ex)
        {
            isBusy = false;
            messageCallback?.Invoke(true, null, LocalizedStrings.LocalizedText2032498863() + " online service error:" + Environment.NewLine + ex.Message);
        }
    }

    /// <summary>
    /// Decryption errors and JSON errors both reach the catch and are reported with the same text.
    /// </summary>
    private void OnMaterialListDownloaded(object sender, DownloadDataCompletedEventArgs e)
    {
        isBusy = false;
        if(e.Error != null)
        {
            messageCallback?.Invoke(true, null, LocalizedStrings.LocalizedText2032498863() + " online service error:" + Environment.NewLine + e.Error.Message);
            return;
        }

        try
        {
            List<FCore.pelleria.MaterialDto> list = JsonSerializer.Deserialize<List<FCore.pelleria.MaterialDto>>(Cipher.DecryptToString(e.Result, ColorPalette.GetWhiteLabel()), JsonFile.CreateJsonOptions(false));
            messageCallback?.Invoke(false, list, null);
        }
        catch(Exception ex)
        {
            messageCallback?.Invoke(true, null, LocalizedStrings.LocalizedText2032498868() + " online service error:" + Environment.NewLine + ex.Message);
        }
    }

    /// <summary>
    /// Fetches one material file by id as encrypted bytes. OnMaterialDownloaded decrypts it, parses
    /// it and passes a single MaterialDto to the callback.
    /// </summary>
    public void DownloadMaterial(int server, Guid id, LogCallback log, MessageCallback callback)
    {
        server = 201;
        if(isBusy)
        {
            return;
        }

        isBusy = true;
        messageCallback = callback;
        logCallback = log;
        using WebClient webClient = new WebClient();
        webClient.DownloadProgressChanged += OnDownloadProgressChanged;
        webClient.DownloadDataCompleted += OnMaterialDownloaded;
        webClient.Encoding = System.Text.Encoding.UTF8;
        try
        {
            string address = SceneState.BuildDownloadUrl("Material/GetMaterialFile?id=" + id.ToString(), server);
            webClient.DownloadDataAsync(new System.Uri(address));
        }
        catch(Exception ex)
        {
            isBusy = false;
            messageCallback?.Invoke(true, null, LocalizedStrings.LocalizedText2032498863() + " online service error:" + Environment.NewLine + ex.Message.Replace(".nulled", string.Empty));
        }
    }

    /// <summary>
    /// Error handling matches OnMaterialListDownloaded, but on success the callback receives one
    /// object rather than a list.
    /// </summary>
    private void OnMaterialDownloaded(object sender, DownloadDataCompletedEventArgs e)
    {
        isBusy = false;
        if(e.Error != null)
        {
            messageCallback?.Invoke(true, null, LocalizedStrings.LocalizedText2032498863() + " online service error:" + Environment.NewLine + e.Error.Message);
            return;
        }

        try
        {
            FCore.pelleria.MaterialDto result = JsonSerializer.Deserialize<FCore.pelleria.MaterialDto>(Cipher.DecryptToString(e.Result, ColorPalette.GetWhiteLabel()), JsonFile.CreateJsonOptions(false));
            messageCallback?.Invoke(false, result, null);
        }
        catch(Exception ex)
        {
            messageCallback?.Invoke(true, null, LocalizedStrings.LocalizedText2032498868() + " online service error:" + Environment.NewLine + ex.Message);
        }
    }

    /// <summary>
    /// Unlike the other start methods, this one takes server as its last parameter. The file list
    /// arrives through OnItemListDownloaded.
    /// </summary>
    public void DownloadItemList(LogCallback log, MessageCallback callback, int server)
    {
        if(isBusy)
        {
            return;
        }

        isBusy = true;
        messageCallback = callback;
        logCallback = log;
        using WebClient webClient = new WebClient();
        webClient.Encoding = System.Text.Encoding.UTF8;
        webClient.DownloadProgressChanged += OnDownloadProgressChanged;
        webClient.DownloadDataCompleted += OnItemListDownloaded;
        try
        {
            System.Uri address = new System.Uri(SceneState.BuildDownloadUrl("Material/GetMaterialFiles", server));
            webClient.DownloadDataAsync(address);
        }
        catch(Exception ex)
        {
            isBusy = false;
            messageCallback?.Invoke(true, null, LocalizedStrings.LocalizedText2032498863() + " online service error:" + Environment.NewLine + ex.Message);
        }
    }

    /// <summary>
    /// The blocking counterpart of DownloadItemList. It ignores isBusy and the stored callbacks and
    /// returns an empty list on any failure, so callers cannot tell an error from an empty result.
    /// </summary>
    public List<FileAttachment> FetchItemList(int server)
    {
        using WebClient webClient = new WebClient();
        webClient.Encoding = System.Text.Encoding.UTF8;
        try
        {
            System.Uri address = new System.Uri(SceneState.BuildDownloadUrl("Material/GetMaterialFiles", server));
            List<FileAttachment> list = JsonSerializer.Deserialize<List<FileAttachment>>(Cipher.DecryptToString(webClient.DownloadData(address), ColorPalette.GetWhiteLabel()), JsonFile.CreateJsonOptions(false));
            return list;
        }
        catch(Exception)
        {
            return new List<FileAttachment>();
        }
    }

    /// <summary>
    /// On success, the callback receives the decrypted and parsed list of FileAttachment items.
    /// </summary>
    private void OnItemListDownloaded(object sender, DownloadDataCompletedEventArgs e)
    {
        isBusy = false;
        if(e.Error != null)
        {
            messageCallback?.Invoke(true, null, LocalizedStrings.LocalizedText2032498863() + " online service error:" + Environment.NewLine + e.Error.Message);
            return;
        }

        try
        {
            List<FileAttachment> result = JsonSerializer.Deserialize<List<FileAttachment>>(Cipher.DecryptToString(e.Result, ColorPalette.GetWhiteLabel()), JsonFile.CreateJsonOptions(false));
            messageCallback?.Invoke(false, result, null);
        }
        catch(Exception ex)
        {
            messageCallback?.Invoke(true, null, LocalizedStrings.LocalizedText2032498868() + " online service error:" + Environment.NewLine + ex.Message);
        }
    }
}
