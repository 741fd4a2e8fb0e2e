/*
 * Lets the user send a print job to a NanoDLP printer over HTTP. The user types the printer
 * address, and the printer's profiles are fetched as JSON and listed. The upload then posts bytes
 * to the printer with the chosen profile and plate name; the bytes come from exporting the scene
 * as STL or SLC, or from reading an existing slice file. Refresh and upload do their network work
 * inside Task.Run and send control updates back through SelectionHelper.InvokeOnUiThread.
 * FProfileFiles is shared by refresh, the status line and UpdateControls, so profiles must be
 * loaded before the upload button is enabled.
 */
using System.Net;
using System.Text;
using System.Text.Json;

using FCore;
using FCore.pelleria;
using FCore.ui;

internal sealed class NanoDlpUploader : PanelBase
{
    /// <summary>
    /// Path of a ready slice file given to the constructor, or null when the scene is to be
    /// exported; StartUpload branches on whether it is empty.
    /// </summary>
    private string FFilePath;

    /// <summary>
    /// Set by the web client's completion event and polled by the background upload loop, which
    /// sleeps until it becomes true.
    /// </summary>
    private bool FUploadDone;

    /// <summary>
    /// Send-mode selector whose indexes follow the list built in the constructor: 0 is STL, 1 is
    /// SLC, 2 is the ready file.
    /// </summary>
    private ExportModeSource FSendType;

    /// <summary>
    /// Profiles last read from the printer; starts empty, and an empty list keeps the profile group
    /// and upload button disabled.
    /// </summary>
    private List<NanoDLPProfile> FProfileFiles;

    private LabelControl lblSourceFile;

    /// <summary>
    /// Row container holding the address field and refresh button at a 70/30 width split.
    /// </summary>
    private IFrameSettings btnSourceFile;

    private IOptionItem tbMachineAddress;

    private MachineSelectorBase<NanoDLPProfile> lbMachineProfiles;

    private Button2 btnRefreshProfiles;

    private INamedColorItem stbMessages;

    private LabelControl lblProfiles;

    /// <summary>
    /// Single-column container stacking the profile list, status line and send options, one control
    /// per row.
    /// </summary>
    private IFrameSettings btnUploadMachineProfiles;

    private IOptionItem tbUploadName;

    private IOptionItem tbFile;

    private CheckBoxInput cbSelectedOnly;

    private ProgressBar pbMain;

    /// <summary>The panel's upload button is its primary button.</summary>
    private Button2 btnUpload => primaryButton;

    /// <summary>
    /// Builds the panel: the printer address with the refresh button, the printer's profiles with
    /// the status line, then what to send (converted STL or SLC, or the ready file), the plate
    /// name, the file, the selected-parts switch and the progress bar. address is the ready slice
    /// file, or null to convert the scene.
    /// </summary>
    public NanoDlpUploader(IPrintMachine window, string address)
        : base(window, "NanoDLP", true, true, false)
    {
        // Stored before the name and file fields are built, though those fields read the argument
        // directly and map null to an empty string.
        SetBaseAddress(address);
        FProfileFiles = new List<NanoDLPProfile>();
        tbMachineAddress = AppStartup.Controls.CreateNamedItem("IP", string.Empty);
        btnRefreshProfiles = AppStartup.Controls.CreateButton(OnRefreshClicked, LocalizedStrings.LocalizedText1602());
        lbMachineProfiles = AppStartup.Controls.CreateValueItem<NanoDLPProfile>(OnProfileSelected, nameof(NanoDLPProfile.Title));
        stbMessages = AppStartup.Controls.CreateLabel(string.Empty);
        FSendType = AppStartup.Controls.CreateImageList(string.Empty, OnOptionChanged, new List<string> { "STL", "SLC", ResourceStrings2.FileText() });
        // The plate name defaults to the file name without its extension, or to an empty string
        // when no file was given.
        tbUploadName = AppStartup.Controls.CreateNamedItem(ResourceStrings2.PlatesTitle(), Path.GetFileNameWithoutExtension(address ?? string.Empty));
        tbFile = AppStartup.Controls.CreateNamedItem(ResourceStrings2.FileText(), address ?? string.Empty);
        cbSelectedOnly = AppStartup.Controls.CreateCheckBox(ResourceStrings2.Selected(), ResourceStrings2.Selected(), false, string.Empty);
        pbMain = new ProgressIndicator();
        btnSourceFile = AppStartup.Controls.CreateRuleSet(null);
        btnUploadMachineProfiles = AppStartup.Controls.CreateRuleSet(null);
        lblSourceFile = AppStartup.Controls.CreateGroup("NanoDLP", null);
        lblProfiles = AppStartup.Controls.CreateGroup(ResourceStrings2.PrintProfiles(), null);
        BuildLayout();
    }

    /// <summary>
    /// Rows are added in display order: address and refresh button side by side, then one control
    /// per row for the profiles and the send options.
    /// </summary>
    private void BuildLayout()
    {
        BuildButtons(true);
        btnSourceFile.SetValues(new float[] { 70f, 30f });
        btnSourceFile.ApplyValues(new object[] { tbMachineAddress, btnRefreshProfiles });
        btnUploadMachineProfiles.SetValues(new float[] { 100f });
        btnUploadMachineProfiles.ApplyValues(new object[] { lbMachineProfiles });
        btnUploadMachineProfiles.ApplyValues(new object[] { stbMessages });
        btnUploadMachineProfiles.ApplyValues(new object[] { FSendType });
        btnUploadMachineProfiles.ApplyValues(new object[] { tbUploadName });
        btnUploadMachineProfiles.ApplyValues(new object[] { tbFile });
        btnUploadMachineProfiles.ApplyValues(new object[] { cbSelectedOnly });
        btnUploadMachineProfiles.ApplyValues(new object[] { pbMain });
        lblSourceFile.SetContent(btnSourceFile);
        lblProfiles.SetContent(btnUploadMachineProfiles);
        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { lblSourceFile, lblProfiles, PreviewControl });
        // Run once at the end so the initial state (no profiles yet) disables the profile group
        // and upload button.
        UpdateControls();
    }

    public string GetBaseAddress()
    {
        return FFilePath;
    }

    public void SetBaseAddress(string value)
    {
        FFilePath = value;
    }

    private bool IsUploadDone()
    {
        return FUploadDone;
    }

    private void SetUploadDone(bool value)
    {
        FUploadDone = value;
    }

    /// <summary>
    /// Toggles the controls that must not be used while a refresh or upload is running.
    /// </summary>
    private void SetControlsActive(bool value)
    {
        btnRefreshProfiles.SetActive(value);
        btnUpload.SetActive(value);
        lblProfiles.SetActive(value);
    }

    private void OnOptionChanged(object sender, EventArgs e)
    {
        UpdateControls();
    }

    /// <summary>
    /// Calls ShowDialog and nothing else.
    /// </summary>
    public void CancelUpload()
    {
        ShowDialog();
    }

    /// <summary>
    /// isOnline is true only when at least one profile has been loaded; in that case the status
    /// line is redrawn from the selected profile. The file field is editable only when send mode 2
    /// (ready file) is chosen.
    /// </summary>
    private void UpdateControls()
    {
        bool isOnline = false;
        if (FProfileFiles.Count > 0)
        {
            isOnline = true;
            ShowStatus(null);
        }
        lblProfiles.SetActive(isOnline);
        btnUpload.SetActive(isOnline);
        lblStatus.SetTitle(string.Empty);
        tbFile.SetActive(FSendType.GetSelectedIndex() == 2);
    }

    /// <summary>
    /// A non-empty message is shown as is. Otherwise, when profiles exist, the line is rebuilt from
    /// the selected profile's Depth and CureTime, joined in order with table and localized strings.
    /// Runs on the UI thread so background tasks can call it.
    /// </summary>
    private void ShowStatus(string a)
    {
        SelectionHelper.InvokeOnUiThread(() =>
        {
            float num;
            if (!string.IsNullOrEmpty(a))
            {
                stbMessages.SetTitle(a);
                return;
            }
            if (FProfileFiles.Count <= 0)
            {
                return;
            }
            var selectedObject = lbMachineProfiles.FSelectedObject;
            INamedColorItem kk = stbMessages;
            string[] values = new string[7];
            int num2 = 0;
            // Slots 0 and 4 hold the numbers; slots 1 to 3 and 5 to 6 are the fixed text around
            // them, joined in index order.
            num = selectedObject.Depth;
            values[num2] = num.ToString();
            values[1] = EncodedStringTable.LookupString(-2032622231);
            values[2] = LocalizedStrings.ResourceText313();
            values[3] = EncodedStringTable.LookupString(-2032509674);
            int num3 = 4;
            num = selectedObject.CureTime;
            values[num3] = num.ToString();
            values[5] = EncodedStringTable.LookupString(-2032622216);
            values[6] = LocalizedStrings.LocalizedText2032469058();
            kk.SetTitle(string.Concat(values));
        });
    }

    /// <summary>
    /// Marshals to the UI thread so both background tasks can report progress text.
    /// </summary>
    private void SetStatusText(string a)
    {
        SelectionHelper.InvokeOnUiThread(() =>
        {
            lblStatus.SetTitle(a);
        });
    }

    /// <summary>
    /// An empty address yields an empty string, which both callers treat as "no printer address".
    /// Otherwise a table suffix is appended unless the text already ends with '/'.
    /// </summary>
    public string BuildUploadUrl()
    {
        if (string.IsNullOrEmpty(tbMachineAddress.GetTitle()))
        {
            return string.Empty;
        }
        string text = tbMachineAddress.GetTitle();
        if (text.Last() != '/')
        {
            text += EncodedStringTable.LookupString(-2032513870);
        }
        return text;
    }

    protected override void OnUploadClicked(object sender, EventArgs e)
    {
        StartUpload();
    }

    protected override void OnSelectionCleared(object sender, EventArgs e)
    {
    }

    private void OnRefreshClicked(object sender, EventArgs e)
    {
        RefreshProfiles();
    }

    private void OnProfileSelected(object sender, EventArgs e)
    {
        ShowStatus(null);
    }

    /// <summary>
    /// async void: runs from the button handler, so exceptions outside the inner try are not
    /// awaited by anyone.
    /// </summary>
    private async void RefreshProfiles()
    {
        string text = BuildUploadUrl();
        if (string.IsNullOrEmpty(text))
        {
            ShowStatus(LocalizedStrings.LocalizedText186());
            return;
        }
        // Full profile endpoint, used here only in the error text; the validity check below tests
        // the base address.
        string uploadName = text + EncodedStringTable.LookupString(-2032622285);
        if (!StringUtil.IsValidUrl(text))
        {
            ShowStatus(LocalizedStrings.ResourceText222() + EncodedStringTable.LookupString(-2032513939) + uploadName);
            return;
        }
        SetControlsActive(false);
        btnRefreshProfiles.SetTitle(LocalizedStrings.LocalizedText024());
        // The request runs on a worker thread; FProfileFiles is replaced there and read again
        // after the await.
        await Task.Run(delegate
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(text + EncodedStringTable.LookupString(-2032622285));
            httpWebRequest.Method = EncodedStringTable.LookupString(-2032622313);
            try
            {
                string s = new StreamReader(((HttpWebResponse)httpWebRequest.GetResponse()).GetResponseStream()).ReadToEnd();
                // If the request or parsing throws, this assignment never happens, so the previous
                // list stays in place.
                FProfileFiles = JsonSerializer.Deserialize<List<NanoDLPProfile>>(s, JsonFile.CreateJsonOptions(false));
                // A JSON body that deserializes to null is turned into an empty list so the Count
                // checks below cannot throw.
                if (FProfileFiles == null)
                {
                    FProfileFiles = new List<NanoDLPProfile>();
                }
                if (FProfileFiles.Count == 0)
                {
                    ShowStatus(LocalizedStrings.LocalizedText187());
                }
            }
            catch (Exception ex)
            {
                ShowStatus(LocalizedStrings.LocalizedText2032498936() + EncodedStringTable.LookupString(-2032513939) + ex.Message);
            }
        });
        // The selector is only given a non-empty list, so a failed or empty refresh leaves the old
        // entries showing.
        if (FProfileFiles.Count > 0)
        {
            lbMachineProfiles.FObjects = FProfileFiles;
        }
        // Controls are re-enabled and the button title restored before UpdateControls applies the
        // profile-based enable rules again.
        SetControlsActive(true);
        btnRefreshProfiles.SetTitle(LocalizedStrings.LocalizedText1602());
        UpdateControls();
    }

    /// <summary>
    /// async void started by the upload button. It checks the inputs, then builds and posts the
    /// payload on a worker thread, then resets the panel and closes it.
    /// </summary>
    private async void StartUpload()
    {
        string text = BuildUploadUrl();
        if (string.IsNullOrEmpty(text))
        {
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText186());
            return;
        }
        // When a ready file was given, it can only be sent if the current machine matches one
        // exact setup: the table slice file name, a non-PNG slice format, no extra export files,
        // and Zip turned on. Otherwise a multi-line error lists the settings to change.
        if (SceneState.GetMachine().SliceFileName != EncodedStringTable.LookupString(-2032468243) || SceneState.GetMachine().SliceFormatId == SliceFormat.Png || SceneState.GetMachine().SliceFormatId == SliceFormat.Png24 || SceneState.GetMachine().exportfiles.Count > 0 || !SceneState.GetMachine().Zip)
        {
            if (!string.IsNullOrEmpty(GetBaseAddress()))
            {
                string text3 = Environment.NewLine;
                text3 = text3 + LocalizedStrings.LocalizedText1063() + EncodedStringTable.LookupString(-2032622410) + Environment.NewLine;
                text3 = text3 + LocalizedStrings.LocalizedText1113() + EncodedStringTable.LookupString(-2032622436) + Environment.NewLine;
                text3 = text3 + LocalizedStrings.LocalizedText308() + EncodedStringTable.LookupString(-2032622362) + Environment.NewLine;
                text3 = text3 + LocalizedStrings.ResourceText1952() + Environment.NewLine;
                AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText184() + text3);
                return;
            }
        }
        if (!string.IsNullOrEmpty(GetBaseAddress()))
        {
            // A ready file must carry the table extension (compared in lower case) and exist on
            // disk.
            if (!Path.GetExtension(GetBaseAddress()).ToLower().Equals(EncodedStringTable.LookupString(-2032656109)))
            {
                AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText290());
                return;
            }
            if (!File.Exists(GetBaseAddress()))
            {
                AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032484754() + Environment.NewLine + GetBaseAddress());
                return;
            }
        }
        else
        {
            // Without a ready file there must be something to export, counting only selected parts
            // when the checkbox is set; mode 2 (ready file) is refused here because there is no
            // file to read.
            if (ExportTask.GetOutputInfo(cbSelectedOnly.GetChecked()).Count == 0)
            {
                AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText0672());
                return;
            }
            if (FSendType.GetSelectedIndex() == 2)
            {
                AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032484743() + EncodedStringTable.LookupString(-2032513939) + LocalizedStrings.LocalizedText2032498679());
                return;
            }
        }
        btnUpload.SetActive(false);
        SetStatusText(LocalizedStrings.ResourceText0732());
        // The profile and escaped plate name are taken on the UI thread before Task.Run, because
        // the background code only uses these captured values.
        NanoDLPProfile fSelectedObject = lbMachineProfiles.FSelectedObject;
        string value = Uri.EscapeDataString(tbUploadName.GetTitle());
        SetUploadDone(false);
        pbMain.SetValue(0);
        SetControlsActive(false);

        // Progress callback for the SLC export; converts current out of total into the bar value
        // and shows the message, both on the UI thread.
        void ReportSliceStatus(string message, int current, int total, string detail)
        {
            SelectionHelper.InvokeOnUiThread(() =>
            {
                pbMain.SetValue(MathUtil.Percentage(current, total));
                lblStatus.SetTitle(message);
            });
        }

        await Task.Run(delegate
        {
            // array stays null and text5 stays empty if no send mode matches; text5 is the file
            // name placed into the request body.
            byte[] array = null;
            string text5 = string.Empty;
            if (FSendType.GetSelectedIndex() == 2)
            {
                array = File.ReadAllBytes(GetBaseAddress());
                text5 = EncodedStringTable.LookupString(-2032622223);
            }
            else if (FSendType.GetSelectedIndex() == 0)
            {
                SetStatusText(LocalizedStrings.ExportingStl());
                // STL is written as one binary mesh with Z correction into memory, so no temporary
                // file is used.
                StlExporter stlExporter = new StlExporter(null, null, string.Empty, new FExportStlSettings
                {
                    SeperateFiles = false,
                    ZCorrection = true
                }, cbSelectedOnly.GetChecked(), null, null);
                MemoryStream memoryStream = new MemoryStream();
                stlExporter.WriteBinary(memoryStream, ExportTask.GetMeshes(false), ExportTask.GetTransforms(false), true, true, false);
                memoryStream.Position = 0L;
                array = memoryStream.ToArray();
                memoryStream.Dispose();
                text5 = EncodedStringTable.LookupString(-2032622265);
                SetStatusText(string.Empty);
            }
            else if (FSendType.GetSelectedIndex() == 1)
            {
                SetStatusText(LocalizedStrings.ExportingSlc());
                // The profile's Depth is divided by 1000 to get the SLC layer thickness; for
                // example a Depth of 50 becomes 0.05.
                float layerThickness = fSelectedObject.Depth / 1000f;
                FExportSlcSettings exportSlcSettings = SceneState.GetSettings().ExportSlcSettings;
                // These lines change the shared SLC settings object taken from SceneState, so
                // later SLC exports in the program also see these values.
                exportSlcSettings.SeperateFiles = false;
                exportSlcSettings.LayerThickness = layerThickness;
                // SLC is exported to a file in the app data folder and read back as bytes once Run
                // returns.
                string text6 = AppStartup.GetDataFolder() + EncodedStringTable.LookupString(-2032622251);
                new SlcExportTask(null, ReportSliceStatus, text6, exportSlcSettings, cbSelectedOnly.GetChecked()).Run(true);
                array = File.ReadAllBytes(text6);
                text5 = EncodedStringTable.LookupString(-2032622172);
                SetStatusText(string.Empty);
            }
            try
            {
                SetStatusText(LocalizedStrings.ResourceText0732());
                WebClient webClient = new WebClient();
                // The target URL is built from the base address, the escaped plate name and the
                // profile ID, with table fragments between them.
                Uri address = new Uri(text + EncodedStringTable.LookupString(-2032622150) + value + EncodedStringTable.LookupString(-2032431393) + fSelectedObject.ProfileID + EncodedStringTable.LookupString(-2032431831));
                webClient.UploadProgressChanged += delegate(object a, UploadProgressChangedEventArgs d)
                {
                    string text3 = string.Format(EncodedStringTable.LookupString(-2032622423), d.BytesSent, d.TotalBytesToSend);
                    SelectionHelper.InvokeOnUiThread(delegate
                    {
                        pbMain.SetValue(RandomUtils.Clamp(d.ProgressPercentage, 100, 0));
                        lblStatus.SetTitle(text3);
                    });
                };
                // This is the only place FUploadDone becomes true, so the wait loop below ends
                // only when this event fires.
                webClient.UploadDataCompleted += delegate
                {
                    SetUploadDone(true);
                };
                Encoding encoding = Encoding.GetEncoding(EncodedStringTable.LookupString(-2032622208));
                webClient.Encoding = encoding;
                // A per-upload token is built from a table string and the current tick count; it
                // goes into a request header and into the formatted body.
                string text7 = EncodedStringTable.LookupString(-2032483884) + DateTime.Now.Ticks;
                webClient.Headers.Add(EncodedStringTable.LookupString(-2032622191), EncodedStringTable.LookupString(-2032622084) + text7);
                // The payload bytes are decoded to a string with the chosen encoding and then
                // re-encoded as part of the formatted body.
                string @string = encoding.GetString(array);
                string s = string.Format(EncodedStringTable.LookupString(-2032622119), text7, text5, EncodedStringTable.LookupString(-2032622518), @string);
                byte[] data = encoding.GetBytes(s);
                // UploadDataAsync returns at once; the loop below keeps the worker thread busy
                // until the completion event fires, checking every 50 ms.
                webClient.UploadDataAsync(address, EncodedStringTable.LookupString(-2032501825), data);
                while (!IsUploadDone())
                {
                    Thread.Sleep(50);
                }
            }
            catch (Exception ex)
            {
                // Errors are shown on the UI thread because this catch runs on the worker thread.
                SelectionHelper.InvokeOnUiThread(delegate
                {
                    AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032498936() + EncodedStringTable.LookupString(-2032513939) + ex.Message);
                });
            }
        });
        // Reached after the worker finishes, including after a caught error. The panel is reset, a
        // message is shown and the panel closes.
        pbMain.SetValue(0);
        btnUpload.SetActive(true);
        SetControlsActive(true);
        AppStartup.GetErrorLogger().ShowMessage(LocalizedStrings.ResourceText0752(), LocalizedStrings.ResourceText0702());
        Close();
    }
}
