using System;
using FCore.pelleria;

internal sealed partial class SupportSettingsEditor
{
    /// <summary>
    /// Edits the support profile in the given window: name and image on top with the preview, the
    /// parameter tree and the list of attached settings in tabs below. OK writes the edits back into
    /// the profile (OnSaved) and sets IsSettingsApplied.
    /// </summary>
    public SupportSettingsEditor(IPrintMachine window, SupportProfile profile)
        : base(window, profile?.SName ?? string.Empty)
    {
        Profile = profile;
        tabs = AppStartup.notifier.CreateDefaultItem();
        settingsLabel = AppStartup.notifier.CreateGroup(LocalizedStrings.LocalizedText176());
        profileName = AppStartup.notifier.CreateTextInput(nameof(profileName), profile?.SName ?? string.Empty);
        imageButton = AppStartup.notifier.CreateButton(new EventHandler(OnLoadImage), LocalizedStrings.LocalizedText2712());
        preview = AppStartup.notifier.CreateImageBox(PreviewSize, PreviewSize);
        mainGrid = AppStartup.notifier.CreateFrame();
        nameGrid = AppStartup.notifier.CreateFrame();
        filesGrid = AppStartup.notifier.CreateFrame();
        settingsList = AppStartup.notifier.CreateList<FAttachedObjectSettings>(30);
        editButton = AppStartup.notifier.CreateButton((sender, e) => EditSelected(), LocalizedStrings.LocalizedText176());
        BuildButtons(true);
        Initialize();
        model.ApplyProfile(profile);
        RefreshSettingsList();
        UpdatePreview();
    }
}
