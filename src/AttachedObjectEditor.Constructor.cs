using System;
using FCore.objects;

/// <summary>
/// The editor's set-up: its controls, its subscriptions and the first settings grid.
/// </summary>
internal sealed partial class AttachedObjectEditor
{
    /// <summary>Whether the editor was opened as a secondary panel of a tool.</summary>
    private readonly bool isLessImportant;

    /// <summary>
    /// Opens the editor for the given settings. The profile button adds a support profile, the
    /// close button reloads the values from the profile; the editor follows profile loads,
    /// refresh requests and selection changes.
    /// </summary>
    public AttachedObjectEditor(IToolItem toolItem, bool isLessImportant, FAttachedObjectSettings settings)
        : base(toolItem, settings.GetTitle(), typeof(AttachedObjectEditor))
    {
        this.isLessImportant = isLessImportant;
        previewAreaPanel = AppStartup.Controls.CreateChart();
        btn_openBgFileLocation = AppStartup.Controls.CreateButton(RaiseSafeEvent, string.Empty, null);
        btn_changePreviewSize = AppStartup.Controls.CreateButton(null, string.Empty, null);
        btn_close = AppStartup.Controls.CreateButton(null, string.Empty, null);
        onSettingsChanged(settings);
        InitializeUI();
        MessageBus.GetInstance().Subscribe<ProfileLoadedArgs>(onProfileLoaded, GetInstanceId());
        MessageBus.GetInstance().Subscribe<RefreshArgs>(onRefreshRequested, GetInstanceId());
        MessageBus.GetInstance().Subscribe<ChangedMessage2>(onSelectionChanged, GetInstanceId());
    }

    public bool IsLessImportant() => isLessImportant;
}
