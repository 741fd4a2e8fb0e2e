/*
 * Runs a dialog that loads a list of print profiles from a host address the user types, shows the
 * chosen profile's layer depth and cure time, and uploads either a prepared file or an STL or SLC
 * export of the scene to that host. The load button runs load_profiles, which fetches and parses
 * the JSON list on a worker task and then refreshes the controls through reload_dialog. The
 * primary button runs export_nano, which checks the address, machine settings, file and scene
 * before awaiting upload_nano on a worker task. upload_nano builds the bytes, sends them in a
 * boundary-delimited body through WebClient, and polls the WebRequestDone flag until the
 * completion handler sets it. Label, status and progress updates made from worker threads go
 * through Profiler.Invoke.
 */
using FCore.pelleria;
using FCore.ui;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

internal sealed class ProfileUploader : ChartViewBase
{
    /// <summary>
    /// Path of the prepared file to upload; null or empty means the scene is exported instead, and
    /// export_nano picks its checks by testing this.
    /// </summary>
    private string NanoConfigFile;
    /// <summary>
    /// Reset to false by export_nano before each upload; upload_nano's worker thread waits on it.
    /// </summary>
    private bool WebRequestDone = false;
    private IntegerInput export_type;
    /// <summary>
    /// Replaced as a whole by load_profiles, with a null parse result swapped for an empty list;
    /// its count decides whether the profile section and primary button are enabled.
    /// </summary>
    private List<NanoDLPProfile> nanoProfiles;
    private INamedItem lbl_title;
    private IDisplaySettings view_settings;
    private IToggleItem ipselect;
    private ISelectionList<NanoDLPProfile> cb_Nanodlp_profiles;
    private IImageItem bt_load;
    private IColorItem lbl_nanoconfigruration;
    private INamedItem lbl_log;
    private IDisplaySettings view_settings_extra;
    private IToggleItem plate_name;
    private IToggleItem cb_upload_file;
    private IImageToggle cb_Layer_Range;
    private IIntSettings PB;


    /// <summary>
    /// Builds the dialog: the printer address with its load button, the printer's profiles with
    /// the chosen profile's settings, and the export choices (format, plate name, prepared file,
    /// selected parts only) above the progress bar. address is the prepared file to send, or null
    /// to export the scene. The chart is built first so its buttons exist before they are set.
    /// </summary>
    public ProfileUploader(ItemEventArgs context, string address)
        : base(context, "NanoDLP", true, true, false)
    {
        SetFilePath(address);
        nanoProfiles = new List<NanoDLPProfile>();
        BuildChart(true);
        ipselect = AppHost.ControlToolkit.CreateKeyValue("IP", string.Empty);
        // Editing the address only reruns reload_dialog; profiles are fetched again only when the
        // load button is pressed.
        ipselect.AddChangedHandler(SetIP_Port);
        bt_load = AppHost.ControlToolkit.CreateImageButton(Bt_load_Click, ResourceStrings2.Reload());
        lbl_title = AppHost.ControlToolkit.CreateContainer("NanoDLP", new List<IPropertyBag> { ipselect, bt_load });
        cb_Nanodlp_profiles = AppHost.ControlToolkit.CreateTypedButton<NanoDLPProfile>(Cb_profiles_SelectedIndexChanged, string.Empty, nameof(NanoDLPProfile.Title));
        lbl_nanoconfigruration = AppHost.ControlToolkit.CreateThemedLabel(string.Empty);
        lbl_log = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.PrintProfiles(), new List<IPropertyBag> { cb_Nanodlp_profiles, lbl_nanoconfigruration });
        // The index follows the list order: 0 is STL, 1 is SLC and 2 is the prepared file, which
        // reload_dialog, export_nano and upload_nano all test by number.
        export_type = AppHost.ControlToolkit.CreateGallery(ResourceStrings2.ExportName(), SetIP_Port, new List<string> { "STL", "SLC", ResourceStrings2.FileText() });
        plate_name = AppHost.ControlToolkit.CreateKeyValue(ResourceStrings2.PlatesTitle(), Path.GetFileNameWithoutExtension(address ?? string.Empty));
        cb_upload_file = AppHost.ControlToolkit.CreateKeyValue(ResourceStrings2.FileText(), address ?? string.Empty);
        cb_Layer_Range = AppHost.ControlToolkit.CreateTextItem(ResourceStrings2.Selected(), string.Empty, false);
        PB = AppHost.ControlToolkit.CreateProgressIndicator();
        // One full-width column, one row each: SetOptions reads a column width for every cell.
        view_settings = AppHost.ControlToolkit.CreateSelectableItem(null);
        view_settings.SetPalette(new float[] { 100f });
        view_settings_extra = AppHost.ControlToolkit.CreateSelectableItem(null);
        view_settings_extra.SetPalette(new float[] { 100f });
        foreach (object row in new object[] { lbl_title, lbl_log })
            view_settings.SetOptions(new object[] { row });
        foreach (object row in new object[] { export_type, plate_name, cb_upload_file, cb_Layer_Range, PB })
            view_settings_extra.SetOptions(new object[] { row });
        ((ISceneNode)Model).AddChildren(new IPropertyBag[] { view_settings, view_settings_extra, layout });
        // Enables everything first; reload_dialog then disables the profile section and primary
        // button again until at least one profile has been loaded.
        prepare_export(true);
        reload_dialog();
    }

    public string GetFilePath()
    {
        return NanoConfigFile;
    }

    public void SetFilePath(string file)
    {
        NanoConfigFile = file;
    }

    private bool request_done()
    {
        return WebRequestDone;
    }

    private void done_req(bool done)
    {
        WebRequestDone = done;
    }

    /// <summary>
    /// Switched off while a request or upload runs, so neither the load button nor the primary
    /// button can start a second one, and switched back on afterwards.
    /// </summary>
    private void prepare_export(bool ready)
    {
        bt_load.SetEnabled(ready);
        primarySeries.SetEnabled(ready);
        lbl_log.SetEnabled(ready);
    }

    private void SetIP_Port(object sender, EventArgs e)
    {
        reload_dialog();
    }

    public void ResetSession()
    {
        Model.Refresh();
    }

    /// <summary>
    /// With no profiles loaded, the profile section and primary button stay disabled; with some,
    /// log(null) prints the selected profile. The prepared-file field is editable only for export
    /// type 2, and the status text is cleared.
    /// </summary>
    private void reload_dialog()
    {
        bool profile_loaded = false;
        if (nanoProfiles.Count > 0)
        {
            profile_loaded = true;
            log(null);
        }

        lbl_log.SetEnabled(profile_loaded);
        primarySeries.SetEnabled(profile_loaded);
        categoryAxis.SetText(string.Empty);
        cb_upload_file.SetEnabled(export_type.GetValue() == 2);
    }

    /// <summary>
    /// A null or empty message means "show the selected profile's settings", which does nothing
    /// while no profiles exist; any other text replaces the settings label. Dispatched through
    /// Profiler.Invoke because load_profiles calls it from a worker task.
    /// </summary>
    private void log(string msg)
    {
        Profiler.Invoke(() =>
        {
            if (string.IsNullOrEmpty(msg))
            {
                if (nanoProfiles.Count > 0)
                {
                    PrintConfiguration();
                }
            }
            else
            {
                lbl_nanoconfigruration.SetText(msg);
            }
        });
    }

    private void set_status(string text)
    {
        Profiler.Invoke(() =>
        {
            categoryAxis.SetText(text);
        });
    }

    /// <summary>
    /// Callers append request paths to the result, so an empty address yields empty and a fixed
    /// ResourceStrings suffix is added unless the address already ends with '/'.
    /// </summary>
    public string GetBaseUrl()
    {
        if (string.IsNullOrEmpty(ipselect.Heading()))
        {
            return string.Empty;
        }
        string ip = ipselect.Heading();
        // The empty check above guarantees at least one character, so Last() has an element to
        // return.
        if (ip.Last() != '/')
        {
            ip += ResourceStrings.GetString(1582503838);
        }
        return ip;
    }


    /// <summary>
    /// Errors are shown in the settings label, not thrown. On success the selection list is filled
    /// only when profiles arrived, and the controls are restored in every case after the task.
    /// </summary>
    private async void load_profiles()
    {
        string ip = GetBaseUrl();
        if (string.IsNullOrEmpty(ip))
        {
            log(ResourceStrings2.NoAddress());
        }
        else
        {
            string url = ip + ResourceStrings.GetString(1582415177);
            // The scheme check is made on the base address, while the message shows the full
            // profile URL.
            if (!StringUtils.IsHttpUrl(ip))
            {
                log(ResourceStrings2.NoConnection() + ResourceStrings.GetString(1582503739) + url);
            }
            else
            {
                prepare_export(false);
                bt_load.SetText(ResourceStrings2.BuildingRequest());

                await Task.Run(() =>
                {
                    string jsondoc = string.Empty;
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                    request.Method = ResourceStrings.GetString(1582415213);
                    try
                    {
                        HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                        Stream dataStream = response.GetResponseStream();
                        StreamReader streamReader = new StreamReader(dataStream);
                        string responseString = streamReader.ReadToEnd();
                        jsondoc = responseString;
                        // If the request or parsing throws, nanoProfiles keeps its earlier
                        // contents and the catch shows the error; otherwise the new list replaces
                        // it even when empty.
                        nanoProfiles = JsonSerializer.Deserialize<List<NanoDLPProfile>>(jsondoc, PropertyAccess.GetJsonOptions(false));
                        if (nanoProfiles == null)
                        {
                            nanoProfiles = new List<NanoDLPProfile>();
                        }
                        if (nanoProfiles.Count == 0)
                        {
                            log(ResourceStrings2.ProfileNotExists());
                        }
                    }
                    catch (Exception ep)
                    {
                        log(ResourceStrings2.UnknownError() + ResourceStrings.GetString(1582503739) + ep.Message);
                    }
                });

                // An empty reply leaves the selection list's items unchanged, but reload_dialog
                // then disables the section because the count is zero.
                if (nanoProfiles.Count > 0)
                {
                    cb_Nanodlp_profiles.FObjects = nanoProfiles;
                }
                prepare_export(true);
                bt_load.SetText(ResourceStrings2.Reload());
                reload_dialog();
            }

        }
    }

    /// <summary>
    /// Each failed check notifies and returns with the dialog still open; only after all pass is
    /// the upload started, and the dialog then closes whatever the result.
    /// </summary>
    private async void export_nano()
    {
        string nanoip = GetBaseUrl();
        if (string.IsNullOrEmpty(nanoip))
        {
            AppHost.GetLogger().Notify(ResourceStrings2.NoAddress());
            return;
        }

        var machine = AppSettings.GetSelectedMachine();
        // The machine settings are only enforced when a prepared file is set; for a scene export
        // the block below is skipped.
        if (machine.SliceFileName != ResourceStrings.GetString(1582537829) || machine.SliceFormatId == SliceFormat.Png || machine.SliceFormatId == SliceFormat.Png24 || machine.exportfiles.Count > 0 || !machine.Zip)
        {
            if (!string.IsNullOrEmpty(GetFilePath()))
            {
                string settingsText = Environment.NewLine;
                settingsText = string.Concat(settingsText, ResourceStrings2.SliceFileNameSetting(), ResourceStrings.GetString(1582415570), Environment.NewLine);
                settingsText = string.Concat(settingsText, ResourceStrings2.SliceFormatSetting(), ResourceStrings.GetString(1582415608), Environment.NewLine);
                settingsText = string.Concat(settingsText, ResourceStrings2.ZipSetting(), ResourceStrings.GetString(1582415586), Environment.NewLine);
                settingsText = string.Concat(settingsText, ResourceStrings2.ExportFilesSetting(), Environment.NewLine);
                AppHost.GetLogger().Notify(string.Concat(ResourceStrings2.WrongMachineSettings(), settingsText));
                return;
            }
        }

        if (!string.IsNullOrEmpty(GetFilePath()))
        {
            if (!Path.GetExtension(GetFilePath()).ToLower().Equals(ResourceStrings.GetString(1582384341)))
            {
                AppHost.GetLogger().Notify(ResourceStrings2.WrongFileType());
                return;
            }
            if (!File.Exists(GetFilePath()))
            {
                AppHost.GetLogger().Notify(string.Concat(ResourceStrings2.FileNotFound(), Environment.NewLine, GetFilePath()));
                return;
            }
        }
        else
        {
            // The Selected toggle limits the collected blocks; with zero blocks there is nothing
            // to write.
            if (FileScanBase.CollectBlocks(cb_Layer_Range.IsChecked()).Count == 0)
            {
                AppHost.GetLogger().Notify(ResourceStrings2.NothingToExport());
                return;
            }
            // Type 2 reads the prepared file, so without one there is no data to send.
            if (export_type.GetValue() == 2)
            {
                AppHost.GetLogger().Notify(string.Concat(ResourceStrings2.ErrorTitle(), ResourceStrings.GetString(1582503739), ResourceStrings2.NoFileLoaded()));
                return;
            }
        }

        primarySeries.SetEnabled(false);
        set_status(ResourceStrings2.Sending());
        // The profile and plate name are read here on the calling thread before the worker starts;
        // the plate name is escaped because it becomes part of the upload URL.
        NanoDLPProfile profile = cb_Nanodlp_profiles.FSelectedObject;
        string platename = Uri.EscapeDataString(plate_name.Heading());
        // Must be cleared before the task starts, or the wait loop in upload_nano would see the
        // true left by the previous upload and return at once.
        done_req(false);
        PB.Spacing(0);
        prepare_export(false);
        bool sent = await Task.Run(() =>
        {
            return upload_nano(profile, nanoip, platename);
        });
        PB.Spacing(0);
        primarySeries.SetEnabled(true);
        prepare_export(true);
        // upload_nano catches its own exceptions and reports them; the export is only told as sent
        // when it was. The dialog closes either way.
        if (sent)
        {
            AppHost.GetLogger().Warn(ResourceStrings2.ExportSent(), ResourceStrings2.ExportDone());
        }
        Model.Close();
    }

    /// <summary>
    /// Runs on a worker thread. The bytes come from export type 2 (the prepared file), 0 (STL built
    /// in memory) or 1 (SLC written to a temp file and read back). Returns whether the upload
    /// was sent without error.
    /// </summary>
    private bool upload_nano(NanoDLPProfile profile, string nanoip, string platename)
    {
        byte[] data = null;
        string fileName = string.Empty;
        // The whole prepared file is read into memory.
        if (export_type.GetValue() == 2)
        {
            data = File.ReadAllBytes(GetFilePath());
            fileName = ResourceStrings.GetString(1582415119);
        }
        else if (export_type.GetValue() == 0)
        {
            set_status(ResourceStrings2.ExportingStl());
            // Writes one combined binary STL with Z correction, limited to selected parts when the
            // toggle is checked.
            StlExporter2 exporter = new StlExporter2(null, null, string.Empty, new FExportStlSettings() { SeperateFiles = false, ZCorrection = true }, cb_Layer_Range.IsChecked(), null, null);
            MemoryStream stream = new MemoryStream();
            exporter.WriteBinary(stream, FileScanBase.FilterObjects(false), FileScanBase.FilterLinkedCopies(false), true, true, false);
            stream.Position = 0L;
            data = stream.ToArray();
            stream.Dispose();
            fileName = ResourceStrings.GetString(1582415165);
            set_status(string.Empty);
        }
        else if (export_type.GetValue() == 1)
        {
            set_status(ResourceStrings2.ExportingSlc());
            // The label prints Depth in microns, so a depth of 50 gives a layer thickness of 0.05
            // here.
            float thickness = profile.Depth / 1000f;
            // SeperateFiles and LayerThickness are set on the object GetSettings returns before
            // the exporter receives it.
            FExportSlcSettings slcSettings = AppSettings.GetSettings().ExportSlcSettings;
            slcSettings.SeperateFiles = false;
            slcSettings.LayerThickness = thickness;
            string tempFile = string.Concat(AppHost.GetTempFolder(), ResourceStrings.GetString(1582415155));
            // Writes to the temp path with export_progress driving the progress bar, then the file
            // is read back as the upload data.
            new SlcExporter((NotifyHandler)null, export_progress, tempFile, slcSettings, cb_Layer_Range.IsChecked()).Run(true);
            data = File.ReadAllBytes(tempFile);
            fileName = ResourceStrings.GetString(1582415136);
            set_status(string.Empty);
        }

        try
        {
            set_status(ResourceStrings2.Sending());
            WebClient client = new WebClient();
            // The URL combines the base address, the escaped plate name and the profile ID with
            // fixed ResourceStrings pieces.
            Uri uri = new Uri(string.Concat(new string[] { nanoip, ResourceStrings.GetString(1582415318), platename, ResourceStrings.GetString(1582469771), profile.ProfileID.ToString(), ResourceStrings.GetString(1582469813) }));
            client.UploadProgressChanged += upload_progress;
            // This is the only place the flag is set to true, which ends the wait loop below. The
            // completion's error is kept and thrown after the loop, so the catch reports it.
            Exception uploadError = null;
            client.UploadDataCompleted += (sender, e) => { uploadError = e.Error; done_req(true); };
            Encoding encoding = Encoding.GetEncoding(ResourceStrings.GetString(1582415356));
            client.Encoding = encoding;
            // Appending the current tick count makes the boundary differ for each upload.
            string boundary = string.Concat(ResourceStrings.GetString(1582534962), DateTime.Now.Ticks.ToString());
            client.Headers.Add(ResourceStrings.GetString(1582415343), string.Concat(ResourceStrings.GetString(1582415256), boundary));
            // The bytes are decoded with the same encoding so they can be placed into the body's
            // format string, and the whole body is encoded back to bytes.
            string content = encoding.GetString(data);
            string body = string.Format(ResourceStrings.GetString(1582415287), boundary, fileName, ResourceStrings.GetString(1582415366), content);
            byte[] payload = encoding.GetBytes(body);
            client.UploadDataAsync(uri, ResourceStrings.GetString(1582507195), payload);
            // Blocks only this worker thread, checking every 50 ms.
            while (!request_done())
            {
                Thread.Sleep(50);
            }
            if (uploadError != null)
            {
                throw uploadError;
            }
            return true;
        }
        catch (Exception ep)
        {
            Profiler.Invoke(() =>
            {
                AppHost.GetLogger().Notify(ResourceStrings2.UnknownError() + ResourceStrings.GetString(1582503739) + ep.Message);
            });
            return false;
        }
    }

    /// <summary>
    /// Receives SLC export progress and shows current out of total as a percentage with the
    /// exporter's text.
    /// </summary>
    private void export_progress(string text, int current, int total, string detail)
    {
        Profiler.Invoke(() =>
        {
            PB.Spacing(MathUtil.ToPercent(current, total));
            categoryAxis.SetText(text);
        });
    }

    private void upload_progress(object sender, UploadProgressChangedEventArgs e)
    {
        // Built outside the dispatched action from the byte counts of this event.
        string text = string.Format(ResourceStrings.GetString(1582415399), e.BytesSent, e.TotalBytesToSend);
        Profiler.Invoke(() =>
        {
            // ClampInt, given bounds 100 and 0, keeps the reported percentage within the progress
            // bar's range.
            PB.Spacing(ArrayUtil2.ClampInt(e.ProgressPercentage, 100, 0));
            categoryAxis.SetText(text);
        });
    }

    /// <summary>
    /// Shows the depth followed by the micron unit, then the cure time followed by the seconds
    /// unit, for the currently selected profile.
    /// </summary>
    private void PrintConfiguration()
    {
        NanoDLPProfile profile = cb_Nanodlp_profiles.FSelectedObject;
        lbl_nanoconfigruration.SetText(string.Concat(new string[] { profile.Depth.ToString(), ResourceStrings.GetString(1582415207), ResourceStrings2.Micron(), ResourceStrings.GetString(1582499431), profile.CureTime.ToString(), ResourceStrings.GetString(1582415124), ResourceStrings2.SecLong() }));
    }

    /// <summary>
    /// The primary button starts the upload chain.
    /// </summary>
    protected override void OnPrimaryChanged(object sender, EventArgs e)
    {
        export_nano();
    }

    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
    }

    private void Bt_load_Click(object sender, EventArgs e)
    {
        load_profiles();
    }

    /// <summary>
    /// A different selection only refreshes the settings label.
    /// </summary>
    private void Cb_profiles_SelectedIndexChanged(object sender, EventArgs e)
    {
        log(null);
    }
}
