using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FCore.code;

#nullable enable

/// <summary>
/// The page's constructor: it builds the controls its layout and handlers use, selects English among the
/// program's cultures, and starts loading the settings presets (SetStatusText reports progress,
/// LoadLanguagesCallback fills the combo). The OK button only closes the page once a settings choice is made.
/// </summary>
internal sealed partial class LanguageSettingsPage
{
    public LanguageSettingsPage(IPrintMachine window) : base(window, LocalizedStrings.LocalizedText3252())
    {
        ControlFactory controls = AppStartup.Controls;
        languageTitle = controls.CreateGroup(string.Empty);
        cultureSelector = controls.CreateValueItem<CultureInfo>(OnTextsChanged, nameof(cultureSelector));
        languageFrame = controls.CreateRuleSet();
        settingsTitle = controls.CreateGroup(string.Empty);
        // Until the presets arrive the combo holds the prompt and the fixed entry (see LoadResultHandler).
        settingsCombo = controls.CreateListSelector(nameof(settingsCombo), null, new List<string> { LocalizedStrings.LocalizedText0652(), LocalizedStrings.LocalizedText1453() });
        statusItem = controls.CreateLabel(string.Empty);
        settingsFrame = controls.CreateRuleSet();
        settingsLabel = controls.CreateLabel(string.Empty);
        styleTitle = controls.CreateGroup(string.Empty);
        styleFrame = controls.CreateRuleSet();
        styleOption = controls.CreateEnumRadioGroup<UIStyle>(nameof(styleOption), OnStyleChanged);
        styleDescription = controls.CreateLabel(string.Empty);

        // The layout builds the OK button (BuildButtons) whose caption ApplyTexts sets (also on each culture selection).
        InitializeLayout();
        cultureSelector.FObjects = SceneState.cultures.ToList();
        cultureSelector.FSelectedObject = SceneState.cultures.FirstOrDefault(CultureFilter.IsEnglishPredicate ??= CultureFilter.Instance.IsEnglish);
        settingsCombo.SetSelectedIndex(0);
        ApplyTexts();
        LanguageControl.SetCanSave(ValidateSelection);
        new SettingsManager().DownloadItemList(SetStatusText, LoadLanguagesCallback, 300);
    }
}
