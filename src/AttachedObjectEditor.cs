/*
 * Edits the attached-object settings of the current selection in a property grid and either saves
 * them to the support profile or applies them to matching objects in the scene. When the selection
 * changes, FindAttachedObjectSettings picks settings from the most common visible child type.
 * onSettingsChanged then rebuilds the grid if that type differs from the grid's type, and
 * RefreshView updates the caption and the secondary button. Grid edits reach
 * currentSettings_SettingsChanged, which can auto-save and always publishes a ProfileSavedEvent.
 * The isUpdatingFromApplySettings flag mutes that handler while the grid is rebuilt or reloaded.
 */
using FCore.objects;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class AttachedObjectEditor : PersistentControl
{
    private ChartSeries previewAreaPanel;
    private ObjectSettingsPanel _propertyGrid;
    private Button2 btn_openBgFileLocation;
    private Button2 btn_changePreviewSize;
    private Button2 btn_close;
    /// <summary>
    /// Switches RefreshView and OnSaveRequested between applying settings to every matching object
    /// in the scene and working with the active tool.
    /// </summary>
    private bool isApplyMode;
    /// <summary>
    /// While true, grid change events are ignored, so rebuilding or reloading does not save to the
    /// profile or publish an event.
    /// </summary>
    private bool isUpdatingFromApplySettings = false;
    private string previewLabel;

    /// <summary>
    /// Static, so it is shared by every editor; RaiseSafeEvent holds it true so that
    /// onProfileLoaded skips reloading the grid during a profile add.
    /// </summary>
    private static bool isUpdatingControls = false;

    protected override void BuildLayout()
    {
        btn_openBgFileLocation.SetTooltip(LocalizedStrings.LocalizedText2382());
        btn_changePreviewSize.SetTooltip(LocalizedStrings.LocalizedText2362());
        btn_openBgFileLocation.SetActive(SceneState.CanEditSupportProfile());
        btn_changePreviewSize.SetActive(true);
        btn_close.SetTooltip(LocalizedStrings.LocalizedText1822());
        tableLayout = AppStartup.Controls.CreateTable(null);
        secondaryAction = AppStartup.Controls.CreateButton(OnSaveRequested, LocalizedStrings.LocalizedText284(), IconCache.GetIcon(typeof(ShapeSketchPage), null));
        primaryAction = AppStartup.Controls.CreateButton(OnPrimaryClicked, LocalizedStrings.PrimaryActionText(), IconCache.GetIcon(typeof(CrossMarker), null));
        valueLabel = AppStartup.Controls.CreateLabel(string.Empty);
        // Five column widths that sum to 100, matching the five controls placed on the next line
        // in the same order.
        tableLayout.SetValues(new float[] { 31f, 13f, 13f, 13f, 30f });
        tableLayout.ApplyValues(new object[] { primaryAction, btn_openBgFileLocation, btn_changePreviewSize, btn_close, secondaryAction });
        Owner.AddItems(new IPersistable[] { previewAreaPanel, tableLayout });
    }

    protected override void OnInitializeLayout()
    {
        btn_close.AddClickHandler(OnReloadRequested);
        primaryAction.AddClickHandler(OnPrimaryClicked);
        base.OnInitializeLayout();
    }

    private void onSettingsChanged(FAttachedObjectSettings settings)
    {
        isUpdatingFromApplySettings = true;

        // The grid is null on the first call; otherwise the old grid is disposed before it is
        // replaced.
        if (_propertyGrid != null)
        {
            _propertyGrid.Dispose();
        }

        _propertyGrid = new ObjectSettingsPanel(settings);
        _propertyGrid.AddChangedHandler(currentSettings_SettingsChanged);

        previewLabel = EncodedStringTable.LookupString(-2032513257) + settings.GetTitle();

        var image = settings.GetIcon();
        if (image != null)
        {
            SetIconBitmap(image);
        }

        AppStartup.Controls.CreateTable(null);
        previewAreaPanel.ClearItems();
        // The preview panel is emptied first, so it only ever holds the current grid's root panel.
        previewAreaPanel.AddItem((IPersistable)_propertyGrid.RootPanel);

        isUpdatingFromApplySettings = false;
    }

    private void currentSettings_SettingsChanged(object? _, EventArgs __)
    {
        if (isUpdatingFromApplySettings)
        {
            return;
        }

        // Auto-save needs both the user setting and an editable profile, but the event below is
        // published either way.
        if (SceneState.GetSettings().SupportingSaveManualSettingsToProfileOnChange && SceneState.CanEditSupportProfile())
        {
            SaveAttachedSettings();
        }

        MessageBus.GetInstance().Publish(new ProfileSavedEvent());
    }

    /// <summary>
    /// Returns null when no visible children are selected or when any child is itself an
    /// ObjectGroup. Otherwise it takes the most frequent runtime type. GroupBy keeps first-seen
    /// order and OrderByDescending is stable, so a tie goes to the type seen first: three A and
    /// three B objects pick A if an A came first. The first object of that type must be an
    /// AttachedObjectGroup, or null is returned.
    /// </summary>
    public static FAttachedObjectSettings? FindAttachedObjectSettings()
    {
        List<ObjectCopy> selectedObjects = new();

        foreach (ObjectGroup fstl in SceneState.GetSelectedObjects())
        {
            selectedObjects.AddRange(fstl.GetChildren().Where(a => a.GetVisible()));
        }

        if (selectedObjects.Count == 0)
        {
            return null;
        }

        if (selectedObjects.Where(a => a is ObjectGroup).Count() > 0)
        {
            return null;
        }

        var mostUsedType = selectedObjects.GroupBy(a => a.GetType()).OrderByDescending(a => a.Count()).First().Key;
        var currentSettings = selectedObjects.Where(a => a.GetType().Equals(mostUsedType)).FirstOrDefault() as AttachedObjectGroup;

        if (currentSettings == null)
        {
            return null;
        }

        return currentSettings.GetSettings();
    }

    /// <summary>
    /// Uses the same selection filter as FindAttachedObjectSettings, but counts visible children of
    /// the chosen type across the whole scene rather than the selection. For example, two selected
    /// A objects in a scene holding five visible A children give 5, which RefreshView shows on the
    /// secondary button.
    /// </summary>
    private static int getProfileRisk()
    {
        List<ObjectCopy> selectedObjects = new();

        foreach (ObjectGroup fstl in SceneState.GetSelectedObjects())
        {
            selectedObjects.AddRange(fstl.GetChildren().Where(a => a.GetVisible()));
        }

        if (selectedObjects.Count == 0)
        {
            return 0;
        }

        if (selectedObjects.Where(a => a is ObjectGroup).Count() > 0)
        {
            return 0;
        }

        var mostUsedType = selectedObjects.GroupBy(a => a.GetType()).OrderByDescending(a => a.Count()).First().Key;

        var profileRisk = SceneState.stlObjects.SelectMany(a => a.GetChildren()).Count(a => a.GetVisible() && a.GetType().Equals(mostUsedType));
        return profileRisk;
    }

    /// <summary>
    /// Falls back to 0.5 when there is no grid or the grid produces no settings; otherwise it
    /// returns the settings' opacity.
    /// </summary>
    public float GetAttachedScale()
    {
        if (_propertyGrid == null)
        {
            return .5f;
        }

        var output = _propertyGrid.CreateSettings();
        if (output == null)
        {
            return .5f;
        }

        return output.GetOpacity();
    }

    private void onProfileLoaded(ProfileLoadedArgs args)
    {
        // Button states are updated before the guard, so they follow the profile even while
        // RaiseSafeEvent is running.
        btn_openBgFileLocation.SetActive(SceneState.CanEditSupportProfile());
        btn_changePreviewSize.SetActive(true);
        if (isUpdatingControls)
        {
            return;
        }

        _propertyGrid.LoadFromProfile(SceneState.GetSupportProfile());
        RefreshView();
    }

    private void onRefreshRequested(RefreshArgs args)
    {
        RefreshView();
    }

    private void onSelectionChanged(ChangedMessage2 message)
    {
        var settings = FindAttachedObjectSettings();
        if (settings != null)
        {
            // A different settings type needs a new grid; the same type only copies values into
            // the existing controls.
            if (!settings.GetType().Equals(_propertyGrid.GetSettingsType()))
            {
                onSettingsChanged(settings);
            }
            else
            {
                _propertyGrid.ReadSettingsToControls(settings);
            }
        }

        // The view is refreshed even when the selection yields no settings.
        RefreshView();
    }

    protected override void RefreshView()
    {
        if (isApplyMode)
        {
            SetCaption(LocalizedStrings.LocalizedText2032523580() + previewLabel);
            // In apply mode the button is enabled only if at least one scene object would be
            // affected, and its text shows that count.
            int count = getProfileRisk();
            secondaryAction.SetActive(true);
            secondaryAction.SetActive(count > 0);
            secondaryAction.SetText(LocalizedStrings.AffectedObjectsText() + EncodedStringTable.LookupString(-2032513250) + count.ToString() + EncodedStringTable.LookupString(-2032509569));
        }
        else
        {
            SetCaption(LocalizedStrings.ToolCaptionText() + previewLabel);
            // Outside apply mode the button is enabled only while a non-default tool's mode is
            // paused, where OnSaveRequested resumes it.
            secondaryAction.SetActive(false);
            if (SceneState.HasNonDefaultTool())
            {
                if (SceneState.activeMode.GetIsPaused())
                {
                    secondaryAction.SetActive(true);
                }
            }
        }

        AppStartup.GetMainWindow().RefreshPage();
    }

    public void SaveAttachedSettings()
    {
        _propertyGrid.SaveToProfile(SceneState.GetSupportProfile());
    }

    public FAttachedObjectSettings GetAttachedSettings()
    {
        return _propertyGrid.CreateSettings();
    }

    protected override void OnSaveRequested(object? sender, EventArgs e)
    {
        var settings = _propertyGrid.CreateSettings();
        if (settings == null)
        {
            return;
        }

        // Builds one command for each visible child whose settings type matches the grid's, over
        // all scene objects, and runs them as a single composite so that one undo reverts them
        // all. Children of other types are skipped and trigger a single warning.
        if (isApplyMode)
        {
            SelectionHelper.SetModeThree();
            bool skippedOtherTypes = false;
            CompositeGroup commands = new CompositeGroup();
            AttachedObjectCommand command;

            foreach (ObjectGroup fstl in SceneState.stlObjects)
            {
                // The typed foreach casts each visible child to AttachedObjectGroup.
                foreach (AttachedObjectGroup item in fstl.GetChildren().Where(a => a.GetVisible()))
                {
                    if (_propertyGrid.GetSettingsType().Equals(item.GetSettings().GetType()))
                    {
                        // Each command gets both the new settings and the item's current settings.
                        command = new AttachedObjectCommand(item, settings, item.GetSettings(), false);
                        commands.AddChild(command);
                    }
                    else
                    {
                        skippedOtherTypes = true;
                    }
                }
            }

            SceneState.undoHistory.Execute(commands, false);
            if (skippedOtherTypes)
            {
                AppStartup.GetErrorLogger().ShowWarning(LocalizedStrings.MixedTypesSkippedText());
            }

            SelectionHelper.SetModeOne();
            return;
        }

        // Outside apply mode, the save action resumes a paused non-default tool.
        if (SceneState.HasNonDefaultTool() && SceneState.activeMode.GetIsPaused())
        {
            SceneState.activeMode.RunEnterAction();
        }
    }

    public static void RaiseSafeEvent(object? _, EventArgs __)
    {
        isUpdatingControls = true;
        // onProfileLoaded runs inside this call with isUpdatingControls set and leaves the grid
        // untouched.
        SceneState.OnAddSupportProfile(_, __);
        isUpdatingControls = false;
    }

    public void OnReloadRequested(object? sender, EventArgs e)
    {
        // Values loaded here would otherwise fire the change handler and auto-save them straight
        // back.
        isUpdatingFromApplySettings = true;
        _propertyGrid.LoadFromProfile(SceneState.GetSupportProfile());
        isUpdatingFromApplySettings = false;
    }

    public override void Dispose()
    {
        // Saves before the grid is disposed, because SaveAttachedSettings reads from the grid.
        if (SceneState.HasNonDefaultTool() && SceneState.CanEditSupportProfile() && SceneState.GetSettings().SupportingSaveManualSettingsToProfileOnChange)
        {
            SaveAttachedSettings();
        }

        _propertyGrid.Dispose();
        base.Dispose();
    }
}
