/*
 * Lets the user pick a UI language, one of the downloaded settings profiles and a UI style, then
 * saves the result. The constructor creates every control, lays the controls out and fills in
 * their texts. It then registers ValidateSelection as a close handler and starts an asynchronous
 * profile download. PostStatus and ApplyLanguages receive that download's progress and result;
 * both move their work onto the UI thread and fill the profile menu and the Languages list.
 * OnPrimaryChanged maps the chosen menu index back to Languages, imports that profile, applies the
 * chosen culture and saves the settings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MiteZa.code;
using FCore.code;

internal sealed class LanguageSelectionPage : ChartViewBase
{
    /// <summary>
    /// Set only by ApplyLanguages from the download payload. Menu entries after the fixed leading
    /// entries map to this list in order.
    /// </summary>
    public List<EmbeddedFile> Languages;

    /// <summary>
    /// Becomes true when ApplyLanguages drops the second fixed menu entry. This changes the
    /// menu-to-list offset in OnPrimaryChanged from 2 to 1.
    /// </summary>
    private bool defaultOptionRemoved = false;

    private INamedItem languageSection;

    private ISelectionList<CultureInfo> cultureList;

    private IDisplaySettings languageOptions;

    private INamedItem profileSection;

    /// <summary>
    /// The profile menu. Entry 0 is always the first fixed entry, which ValidateSelection rejects.
    /// </summary>
    private IIntSetting profileChoice;

    private IColorItem statusItem;

    private IDisplaySettings profileOptions;

    private IColorItem profileLabel;

    private INamedItem styleSection;

    private IDisplaySettings styleOptions;

    private IChoiceSetting<UIStyle> styleChoice;

    private IColorItem styleDescription;

    private readonly ProjectActions profileDownloads = new ProjectActions();

    /// <summary>
    /// Builds the page in the given window and starts fetching the bundled settings profiles; the
    /// profile list fills in when they arrive (ApplyLanguages).
    /// </summary>
    public LanguageSelectionPage(ItemEventArgs model)
        : base(model, string.Empty, true, true, false)
    {
        // Every control is created before BuildLayout and ApplyTexts run, because both use these
        // fields.
        this.languageSection = AppHost.ControlToolkit.CreateContainer(string.Empty);
        this.cultureList = AppHost.ControlToolkit.CreateTypedButton<CultureInfo>(new EventHandler(this.OnLanguageChanged), string.Empty, nameof(CultureInfo.NativeName));
        this.languageOptions = AppHost.ControlToolkit.CreateSelectableItem();
        this.profileSection = AppHost.ControlToolkit.CreateContainer(string.Empty);
        this.profileChoice = AppHost.ControlToolkit.CreateMenu(string.Empty, null, new List<string>());
        this.statusItem = AppHost.ControlToolkit.CreateThemedLabel();
        this.profileOptions = AppHost.ControlToolkit.CreateSelectableItem();
        this.profileLabel = AppHost.ControlToolkit.CreateThemedLabel();
        this.styleSection = AppHost.ControlToolkit.CreateContainer(string.Empty);
        this.styleOptions = AppHost.ControlToolkit.CreateSelectableItem();
        this.styleChoice = AppHost.ControlToolkit.CreateEnumRadioGroup<UIStyle>(string.Empty, new EventHandler(this.OnStyleChanged));
        this.styleDescription = AppHost.ControlToolkit.CreateThemedLabel();
        // The culture list shows each entry by its NativeName, which was set when the list was
        // created.
        this.cultureList.FObjects = AppSettings.Languages;
        this.BuildLayout();
        this.ApplyTexts();
        // Registered as a Func<bool> close handler. It reports false while the profile menu is
        // still on entry 0.
        model.AddCloseHandler(new Func<bool>(this.ValidateSelection));
        // The download starts only after profileChoice and statusItem exist, because its callbacks
        // write to them.
        this.profileDownloads.DownloadEntriesAsync(new LogCallback(this.PostStatus), new CommandCallback(this.ApplyLanguages), 0);
    }

    /// <summary>
    /// Re-reads all resource strings, so the same method serves both the first build and every
    /// later language change. It ends by refreshing the style description to match the current
    /// style value.
    /// </summary>
    private void ApplyTexts()
    {
        this.languageSection.SetDisplayedText(ResourceStrings2.lpy());
        this.profileSection.SetDisplayedText(ResourceStrings2.ljx());
        this.styleSection.SetDisplayedText(ResourceStrings2.ltt());
        this.profileLabel.SetDisplayedText(ResourceStrings2.mry());
        this.Model.SetHeaderText(ResourceStrings2.msb());
        this.styleChoice.SetEnumType(typeof(UIStyle));
        this.primarySeries.SetDisplayedText(ResourceStrings2.mel());
        this.UpdateStyleDescription();
    }

    private void BuildLayout()
    {
        // Each options group below gets a single palette column of 100f.
        this.BuildChart(true);
        this.languageOptions.SetPalette(new float[]
        {
            100f
        });
        this.languageOptions.SetOptions(new object[]
        {
            this.cultureList
        });
        this.languageSection.AddChild(this.languageOptions);
        this.profileOptions.SetPalette(new float[]
        {
            100f
        });
        this.profileOptions.SetOptions(new object[]
        {
            this.profileLabel
        });
        // The profile group receives, in call order, the label, the menu and then the status line.
        this.profileOptions.SetOptions(new object[]
        {
            this.profileChoice
        });
        this.profileOptions.SetOptions(new object[]
        {
            this.statusItem
        });
        this.profileSection.AddChild(this.profileOptions);
        // The style is set to Advanced here, before the constructor calls ApplyTexts, so the first
        // description shown matches it.
        this.styleChoice.SetValue(UIStyle.Advanced);
        this.secondarySeries.IsLocked(false);
        ((ISceneNode)this.Model).AddChildren(new IPropertyBag[]
        {
            this.languageSection,
            this.profileSection,
            this.layout
        });
    }

    /// <summary>
    /// Fails only on menu entry 0. In that case it logs an error built from resource strings and
    /// returns false. Every other index passes.
    /// </summary>
    private bool ValidateSelection()
    {
        if (this.profileChoice.GetValue2() == 0)
        {
            AppHost.GetErrorLogger().__n91dda341045a0987de75cd8d(ResourceStrings2.mry() + ResourceStrings.GetString(1582503709) + ResourceStrings2.mij() + ResourceStrings.GetString(1582503700));
            return false;
        }
        return true;
    }

    private void OnStyleChanged(object sender, EventArgs e)
    {
        this.UpdateStyleDescription();
    }

    private void UpdateStyleDescription()
    {
        // Advanced gets one description text; any other UIStyle value gets the other.
        if (this.styleChoice.GetValue() == UIStyle.Advanced)
        {
            this.styleDescription.SetDisplayedText(ResourceStrings2.kqh());
            return;
        }
        this.styleDescription.SetDisplayedText(ResourceStrings2.kmo());
    }

    private void OnLanguageChanged(object sender, EventArgs e)
    {
        // Re-runs ApplyTexts so every label is refreshed after the culture selection changes.
        this.ApplyTexts();
    }

    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Menu layout with the default entry kept is [fixed0, fixed1, p0, p1, …], so index 1 imports
    /// nothing and index i maps to Languages[i-2]. With it removed the layout is [fixed0, p0, …],
    /// so index 1 is a profile and the offset is 1. For example, if removed and choice is 3, index
    /// 3-1=2 gives Languages[2]. Index 0 yields -2 or -1, and that is left to the IsIndexValid
    /// check.
    /// </summary>
    protected override void OnPrimaryChanged(object sender, EventArgs e)
    {
        if (this.profileChoice.GetValue2() != 1 || this.defaultOptionRemoved)
        {
            int offset = 2;
            if (this.defaultOptionRemoved)
            {
                offset = 1;
            }
            int index = this.profileChoice.GetValue2() - offset;
            if (ListBounds.IsIndexValid(this.Languages, index))
            {
                byte[] content = this.Languages[index].DecodeContent();
                if (Languages != null)
                {
                    AppSettings.SetSettings(ProjectActions.ImportSettings(content));
                }
            }
        }
        // Runs whatever the profile choice was. It applies the selected culture to the current
        // settings, which may just have been replaced by the import, then marks the first-time
        // flag and saves.
        SettingsHelper.ApplyCulture(AppSettings.GetSettings(), this.cultureList.FSelectedObject.Name);
        AppSettings.GetSettings().ShownLanguageSelectionFirstTime = true;
        ProjectActions.SaveSettings(AppSettings.GetSettings(), string.Empty);
    }

    /// <summary>
    /// Progress callback for the download. It is dropped once the model is closing; otherwise the
    /// message is posted to the status line on the UI thread.
    /// </summary>
    public void PostStatus(string message, int row, int col, string what)
    {
        if (this.Model.IsClosing())
        {
            return;
        }
        this.Model.RunOnUiThread(delegate ()
        {
            this.statusItem.SetDisplayedText(message);
        });
    }

    /// <summary>
    /// Completion callback, handled on the UI thread. It first clears the status line. A clear
    /// request or a non-empty error message leaves the menu as it is, and the message is logged. A
    /// null payload also changes nothing.
    /// </summary>
    public void ApplyLanguages(bool clearRequested, object payload, string message)
    {
        if (this.Model.IsClosing())
        {
            return;
        }
        this.Model.RunOnUiThread(delegate ()
        {
            this.statusItem.SetDisplayedText(string.Empty);
            if (clearRequested)
            {
                return;
            }
            if (!string.IsNullOrEmpty(message))
            {
                AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(message);
                return;
            }
            if (payload != null)
            {
                this.Languages = (List<EmbeddedFile>)payload;
                // The two fixed entries always come first, ahead of the profile names;
                // OnPrimaryChanged's offsets depend on this order.
                List<string> list = new List<string>
                {
                    ResourceStrings2.mij(),
                    ResourceStrings2.mxl()
                };
                if (this.Languages.Count > 0)
                {
                    if (ThemeConfig.GetFontLoaded())
                    {
                        // The second fixed entry is removed only when profiles exist and
                        // ThemeConfig reports a loaded font.
                        list.Remove(ResourceStrings2.mxl());
                        this.defaultOptionRemoved = true;
                    }
                    foreach (EmbeddedFile language in this.Languages)
                    {
                        list.Add(language.Name);
                    }
                    this.profileChoice.SetItems(list);
                    // Selecting entry 0 means ValidateSelection refuses until the user picks
                    // another entry.
                    this.profileChoice.SetValue(0);
                    return;
                }
                // With no profiles the menu items are never replaced; only the value is set to 1,
                // which OnPrimaryChanged treats as "import nothing".
                this.profileChoice.SetValue(1);
            }
        });
    }
}
