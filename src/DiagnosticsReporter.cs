/// <summary>
/// Start-up panel for an online licence that is not valid: shows the licence state and lets the
/// user send a key to the licence server. Only the server's answer (through OnlineLicense.Activate)
/// can make the licence valid; the panel grants nothing itself.
/// </summary>
internal sealed class DiagnosticsReporter : ChartViewBase
{
    private bco _source;
    private bool _isUpdating;
    private INamedItem _titleItem;
    private IDisplaySettings _titleDisplay;
    private IColorItem _titleColor;
    private IIntSettings _limitSettings;
    private IImageItem _titleImage;
    private INamedItem _labelItem;
    private IDisplaySettings _labelDisplay;
    private IToggleItem _labelToggle;
    private IImageItem _labelImage;
    private IImageItem _labelIcon;
    private IColorItem _labelColor;
    private IImageItem _valueImage;
    private INamedItem _valueItem;
    private IDisplaySettings _valueDisplay;
    private IImageItem _valueIcon;
    private IColorItem _valueColor;
    private IImageItem _footerImage;

    /// <summary>
    /// Builds the panel: the licence state with a refresh button, the key entry with its activate
    /// and clear buttons above the progress bar and the server's answer, then the licence summary
    /// with a copy button.
    /// </summary>
    public DiagnosticsReporter(ItemEventArgs panel, bco license)
        : base(panel, ResourceStrings2.LicenseTitle(), true, true, false)
    {
        _source = license;
        BuildChart(true);
        _titleColor = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.LicenseInvalidText());
        _titleImage = AppHost.ControlToolkit.CreateImageButton(OnRefreshClicked, ResourceStrings2.Reload());
        _titleItem = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.LicenseTitle(), new List<IPropertyBag> { _titleColor, _titleImage });
        _titleDisplay = AppHost.ControlToolkit.CreateSelectableItem(new List<IPropertyBag> { _titleItem });
        _labelToggle = AppHost.ControlToolkit.CreateKeyValue(ResourceStrings2.LicenseTitle(), string.Empty);
        _labelImage = AppHost.ControlToolkit.CreateImageButton(OnPrimaryChanged, ResourceStrings2.LicenseTitle());
        _labelIcon = AppHost.ControlToolkit.CreateImageButton(OnClearClicked, "X");
        _limitSettings = AppHost.ControlToolkit.CreateProgressIndicator();
        _labelColor = AppHost.ControlToolkit.CreateThemedLabel(string.Empty);
        _labelItem = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.LicenseTitle(), new List<IPropertyBag> { _labelToggle, _labelImage, _labelIcon, _limitSettings, _labelColor });
        _labelDisplay = AppHost.ControlToolkit.CreateSelectableItem(new List<IPropertyBag> { _labelItem });
        _valueColor = AppHost.ControlToolkit.CreateThemedLabel(string.Empty);
        _valueImage = AppHost.ControlToolkit.CreateImageButton(OnCopyClicked, ResourceStrings2.StatusLabel());
        _valueIcon = AppHost.ControlToolkit.CreateImageButton(OnRefreshClicked, ResourceStrings2.Reload());
        _valueItem = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.StatusLabel(), new List<IPropertyBag> { _valueColor, _valueImage, _valueIcon });
        _valueDisplay = AppHost.ControlToolkit.CreateSelectableItem(new List<IPropertyBag> { _valueItem });
        _footerImage = AppHost.ControlToolkit.CreateImageButton(OnSecondaryChanged, string.Empty);
        ((ISceneNode)Model).AddChildren(new IPropertyBag[] { _titleDisplay, _labelDisplay, _valueDisplay, _footerImage, layout });
        UpdateState();
    }

    /// <summary>Shows the licence state and summary; the key entry is locked while a request runs.</summary>
    private void UpdateState()
    {
        bool valid = _source != null && _source.IsValid();
        _titleColor.SetText(valid ? string.Empty : ResourceStrings2.LicenseInvalidText());
        _valueColor.SetText(_source != null ? _source.GetClient().GetSummary() : string.Empty);
        _labelToggle.SetEnabled(!_isUpdating && !valid);
        _labelImage.SetEnabled(!_isUpdating && !valid);
        primarySeries.SetEnabled(!_isUpdating && !valid);
    }

    /// <summary>
    /// Sends the entered key to the licence server. The licence becomes valid only when the
    /// server answers Success; any other answer is shown with its reason.
    /// </summary>
    protected override void OnPrimaryChanged(object sender, EventArgs e)
    {
        string key = (_labelToggle.Heading() ?? string.Empty).Trim();
        if (_isUpdating || _source == null || key.Length == 0)
            return;
        _isUpdating = true;
        _limitSettings.Spacing(0);
        UpdateState();
        LicenseActivationResult result;
        try
        {
            result = _source.Activate(key);
        }
        finally
        {
            _isUpdating = false;
            _limitSettings.Spacing(100);
        }
        _labelColor.SetText(result.GetStatus() == LicenseStatus.Success ? result.GetStatus().ToString() : result.GetStatus() + " " + result.GetReason());
        if (result.GetStatus() == LicenseStatus.Success)
        {
            CommandRegistry.ApplyLicenseFilters();
            ViewRefresher.RefreshPending = true;
        }
        UpdateState();
    }

    /// <summary>Closes the panel; the program goes on with the licensed features locked.</summary>
    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
        SetVisible(false);
        Model.Refresh();
    }

    private void OnRefreshClicked(object sender, EventArgs e)
    {
        UpdateState();
    }

    private void OnClearClicked(object sender, EventArgs e)
    {
        _labelToggle.Heading(string.Empty);
        _labelColor.SetText(string.Empty);
    }

    private void OnCopyClicked(object sender, EventArgs e)
    {
        string report = _source != null ? _source.GetClient().GetReport() : null;
        if (!string.IsNullOrEmpty(report))
            System.Windows.Forms.Clipboard.SetText(report);
    }
}
