/*
 * Drives a settings page where the user picks a UI culture, a settings source from a combo box and
 * a UI style. A background loader reports through SetStatusText and LoadLanguagesCallback, and
 * each of these posts its work to the UI thread through a small handler object, or drops it if the
 * control is closing. LoadResultHandler fills the combo with fixed entries followed by one entry
 * per loaded file and records whether the second fixed entry was dropped. OnShown uses that flag
 * to map the selected combo index back to Languages, imports the chosen file's settings, applies
 * the culture, marks the page as shown and saves.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FCore.code;

#nullable enable

#pragma warning disable 1591

/// <summary>
/// Behavior of the language selection page.
/// </summary>
internal sealed partial class LanguageSettingsPage : PanelBase
{
    /// <summary>
    /// Filled by ApplyLoadResult; combo entries after the fixed ones map to this list in the same
    /// order.
    /// </summary>
    public List<FileAttachment> Languages;
    /// <summary>
    /// Set when the second fixed combo entry is removed, which lowers the combo-to-list offset in
    /// OnShown from 2 to 1.
    /// </summary>
    private bool defaultOptionRemoved;

    private LabelControl languageTitle;

    private MachineSelectorBase<CultureInfo> cultureSelector;

    private IFrameSettings languageFrame;

    private LabelControl settingsTitle;

    private ComboControl2 settingsCombo;

    private INamedColorItem statusItem;

    private IFrameSettings settingsFrame;

    private INamedColorItem settingsLabel;

    private LabelControl styleTitle;

    private IFrameSettings styleFrame;

    private IEnumSetting<UIStyle> styleOption;

    private INamedColorItem styleDescription;

    /// <summary>
    /// Also run from OnTextsChanged; it ends by refreshing the style description so that text
    /// follows the new language as well.
    /// </summary>
    private void ApplyTexts()
    {
        languageTitle.SetTitle(LocalizedStrings.ResourceText211());
        settingsTitle.SetTitle(LocalizedStrings.ResourceText051());
        styleTitle.SetTitle(LocalizedStrings.ResourceText315());
        settingsLabel.SetTitle(LocalizedStrings.LocalizedText3222());
        LanguageControl.SetHeaderText(LocalizedStrings.LocalizedText3252());
        styleOption.SetType(typeof(UIStyle));
        InstallControl.SetTitle(LocalizedStrings.LocalizedText284());
        UpdateStyleDescription();
    }

    private void InitializeLayout()
    {
        BuildButtons(true);
        languageFrame.SetValues(new float[] { 100f });
        languageFrame.ApplyValues(new object[] { cultureSelector });
        languageTitle.SetContent(languageFrame);
        settingsFrame.SetValues(new float[] { 100f });
        settingsFrame.ApplyValues(new object[] { settingsLabel });
        settingsFrame.ApplyValues(new object[] { settingsCombo });
        settingsFrame.ApplyValues(new object[] { statusItem });
        settingsTitle.SetContent(settingsFrame);
        styleOption.SetOption(UIStyle.Advanced);
        ProgressControl.SetVisible(false);
        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { languageTitle, settingsTitle, PreviewControl });
    }

    private bool ValidateSelection()
    {
        // Index 0 is the first fixed entry, which ApplyLoadResult selects after filling the list,
        // so a selection left unchanged is rejected with a warning.
        if (settingsCombo.GetSelectedIndex() == 0)
        {
            AppStartup.GetErrorLogger().ShowWarning(LocalizedStrings.LocalizedText3222() + EncodedStringTable.LookupString(-2032504282) + LocalizedStrings.LocalizedText0652() + EncodedStringTable.LookupString(-2032504274));
            return false;
        }

        return true;
    }

    private void OnStyleChanged(object? sender, EventArgs? e)
    {
        UpdateStyleDescription();
    }

    private void UpdateStyleDescription()
    {
        if (styleOption.GetOption() == UIStyle.Advanced)
        {
            styleDescription.SetTitle(LocalizedStrings.AdvancedStyleText());
        }
        else
        {
            styleDescription.SetTitle(LocalizedStrings.BasicStyleText());
        }
    }

    private void OnTextsChanged(object? sender, EventArgs? e)
    {
        ApplyTexts();
    }

    protected override void OnLoad(object? sender, EventArgs? e)
    {
    }

    protected override void OnShown(object? sender, EventArgs? e)
    {
        // With both fixed entries present, index 1 means no file is imported, and combo index 3
        // maps to Languages[1]. Once defaultOptionRemoved is set, this branch is always taken and
        // combo index 1 maps to Languages[0].
        if (settingsCombo.GetSelectedIndex() != 1 || defaultOptionRemoved)
        {
            int offset = 2;
            if (defaultOptionRemoved)
            {
                offset = 1;
            }

            int index = settingsCombo.GetSelectedIndex() - offset;
            if (ListExtensions.IsValidIndex<FileAttachment>(Languages, index))
            {
                byte[] array = Languages[index].GetFileBytes();
                if (Languages != null)
                {
                    SceneState.SetSettings(SettingsManager.ImportSettings(array));
                }
            }
        }

        // The culture and the shown flag are applied to the current settings whether or not a file
        // was imported, and are then saved.
        SettingsHelper.SetCulture(SceneState.GetSettings(), cultureSelector.FSelectedObject.Name);
        SceneState.GetSettings().ShownLanguageSelectionFirstTime = true;
        SettingsManager.SaveSettings(SceneState.GetSettings(), string.Empty);
    }

    public void SetStatusText(
        string message,
        int current,
        int total,
        string detail)
    {
        // The updater is built before the closing check, but if the control is closing nothing is
        // posted.
        StatusUpdater updater = new StatusUpdater();
        updater.owner = this;
        updater.message = message;
        if (LanguageControl.IsClosing())
        {
            return;
        }

        // statusItem is only changed inside the posted action, which is run through RunOnUiThread.
        LanguageControl.RunOnUiThread(new Action(updater.SetStatus));
    }

    public void LoadLanguagesCallback(
        bool isCancelled,
        object? result,
        string? errorMessage)
    {
        LoadResultHandler handler = new LoadResultHandler();
        handler.owner = this;
        handler.isCancelled = isCancelled;
        handler.errorMessage = errorMessage;
        handler.result = result;
        if (LanguageControl.IsClosing())
        {
            return;
        }

        LanguageControl.RunOnUiThread(new Action(handler.ApplyLoadResult));
    }

    private sealed class LoadResultHandler
    {
        public LanguageSettingsPage owner;

        public bool isCancelled;

        public string? errorMessage;

        public object? result;

        /// <summary>
        /// The status text is cleared on every outcome. A cancelled load then ends silently, an
        /// error message is shown and ends the handler, and a null result leaves the combo
        /// unchanged.
        /// </summary>
        internal void ApplyLoadResult()
        {
            owner.statusItem.SetTitle(string.Empty);
            if (isCancelled)
            {
                return;
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                AppStartup.GetErrorLogger().ShowError(errorMessage);
                return;
            }

            if (result != null)
            {
                owner.Languages = (List<FileAttachment>)result;
                List<string> list = new List<string>()
                {
                    LocalizedStrings.LocalizedText0652(),
                    LocalizedStrings.LocalizedText1453()
                };
                // When no files were loaded, the items are not replaced and index 1 is selected.
                if (owner.Languages.Count > 0)
                {
                    if (ColorPalette.UsesDefaults())
                    {
                        // For example, with two files and a palette that uses defaults, the items
                        // become the first fixed entry followed by the two file names, so
                        // OnShown's offset of 1 maps combo index 2 to Languages[1].
                        list.Remove(LocalizedStrings.LocalizedText1453());
                        owner.defaultOptionRemoved = true;
                    }

                    foreach (FileAttachment language in owner.Languages)
                    {
                        list.Add(language.Name);
                    }

                    owner.settingsCombo.SetItems(list);
                    owner.settingsCombo.SetSelectedIndex(0);
                    return;
                }

                owner.settingsCombo.SetSelectedIndex(1);
            }
        }
    }

    private sealed class StatusUpdater
    {
        public LanguageSettingsPage owner;

        public string message;

        internal void SetStatus()
        {
            owner.statusItem.SetTitle(message);
        }
    }

    [Serializable]
    private sealed class CultureFilter
    {
        public static Func<CultureInfo, bool> IsEnglishPredicate;

        public static readonly CultureFilter Instance = new CultureFilter();

        internal bool IsEnglish(CultureInfo culture)
        {
            // Compares the culture's Name with a string taken from EncodedStringTable.
            return culture.Name == EncodedStringTable.LookupString(-2032511515);
        }
    }
}
