/*
 * Builds a panel that edits one attached-object settings object through controls generated by
 * reflection from its public float, int, bool and enum fields, with a preview image beside them.
 * New settings arrive as a pending instance from the constructor, the selection or a loaded
 * profile, and RefreshPanel turns that into the current settings by rebuilding the controls,
 * filling them from the settings and redrawing the preview. Edits flow back through
 * WriteControlsTo, which copies control values into a settings instance; OnValueChanged does this
 * for the current settings and then sends a SettingsChangedEvent. The suppressEvents flag is
 * raised while controls are rebuilt or filled, so those updates do not trigger saves, change
 * events or preview redraws. The secondary button either applies the edited values to marked items
 * of the same settings type as one undo-history step, or confirms the active tool.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FCore;
using FCore.code;
using FCore.pelleria;
using FCore.objects;

using SkiaSharp;

namespace ZalvaRa
{
    internal sealed class AttachedSettingsEditor : SettingsPanelBase
    {
        /// <summary>
        /// Public fields of the current settings type, set in RebuildControls; WriteControlsTo and
        /// ReadControlsFrom walk this array, so it must match the type the inputs were built for.
        /// </summary>
        protected System.Reflection.FieldInfo[] FieldInfos;
        /// <summary>
        /// The instance the controls are bound to; it is created from pendingSettings in
        /// RefreshPanel and stays null until the first pending settings are consumed.
        /// </summary>
        private FAttachedObjectSettings currentSettings;
        private Type settingsType;
        /// <summary>
        /// Settings waiting to be shown; RefreshPanel consumes them and sets this back to null, so
        /// a later refresh does not rebuild the controls.
        /// </summary>
        private FAttachedObjectSettings? pendingSettings;

        private IImageNode contentNode;

        private IImageStyle previewImage;

        private IImageItem profileOption;
        private IImageItem secondOption;
        private IImageItem reloadOption;

        /// <summary>
        /// Static, so it is shared by every editor; while it is true, OnProfileLoaded only updates
        /// the buttons and does not reload settings from the profile.
        /// </summary>
        private static bool isSaving = false;

        /// <summary>
        /// Input maps keyed by settings field name, one map per field type; WriteControlsTo and
        /// ReadControlsFrom look fields up here by name.
        /// </summary>
        private Dictionary<string, IFloatItem> floatInputs;
        private Dictionary<string, IImageToggle> boolInputs;
        private Dictionary<string, IIntSetting> enumInputs;
        private Dictionary<string, IScalableItem> intInputs;

        private bool editMode;
        /// <summary>
        /// Set while controls are filled in code, so their change handlers return at once instead
        /// of saving or re-rendering.
        /// </summary>
        private bool suppressEvents;

        /// <summary>
        /// Reused between renders and reallocated only when the picture box size changes.
        /// </summary>
        private SKBitmap? previewBitmap = null;
        private bool disposed = false;

        /// <summary>
        /// Title of the current settings, appended to the panel title in RefreshPanel.
        /// </summary>
        private string titleSuffix;

        private bool lockDisplayOptions = false;
        private bool skipRedraw = false;
        /// <summary>
        /// An editor for one attached-object settings object. editMode edits the settings of the
        /// selected objects (the apply button colours them); otherwise the profile's settings are
        /// shown. lockDisplayOptions keeps the option row unlocked.
        /// </summary>
        public AttachedSettingsEditor(ISceneNode node, bool editMode, FAttachedObjectSettings settings, bool lockDisplayOptions)
            : base(node, settings.GetTitle(), settings.GetType())
        {
            this.editMode = editMode;
            this.lockDisplayOptions = lockDisplayOptions;
            // The option buttons are created here, before BuildControls configures them; the
            // reload button gets no handler until OnLoaded attaches OnProfileReload.
            contentNode = AppHost.ControlToolkit.CreateStandardItem();
            profileOption = AppHost.ControlToolkit.CreateImageButton((sender, e) => SaveToProfile());
            secondOption = AppHost.ControlToolkit.CreateImageButton(new EventHandler(OnSaveSettings));
            reloadOption = AppHost.ControlToolkit.CreateImageButton(null);
            // The settings passed in only become the pending instance; the RefreshPanel call at
            // the end of the constructor turns them into currentSettings and builds their
            // controls.
            SetPendingSettings(settings);
            LoadSettings();
            EventBus.Instance().AddSubscription<ChangedEventArgs>(OnSelectionChanged, GetSubscriberId());
            EventBus.Instance().AddSubscription<RefreshEvent>(OnRefresh, GetSubscriberId());
            EventBus.Instance().AddSubscription<ProfileLoadedEvent>(OnProfileLoaded, GetSubscriberId());
            RefreshPanel();
        }

        /// <summary>
        /// Raises the shared isSaving flag around the profile apply, so a ProfileLoadedEvent raised
        /// during it does not replace the settings being edited.
        /// </summary>
        public static void OnSaveSettings(object sender, EventArgs e)
        {
            isSaving = true;

            AppSettings.OnApplySupportProfile(sender, e);

            isSaving = false;
        }
        public void OnProfileReload(object sender, EventArgs e)
        {
            // Suppression covers the synchronous send, so control updates caused by the profile
            // reload do not trigger OnValueChanged saves.
            suppressEvents = true;

            DebugDrawing.LogDebugMessage("Callback");
            EventBus.Instance().Send(new ProfileLoadedEvent());

            suppressEvents = false;
        }
        private void SetPendingSettings(FAttachedObjectSettings settings)
        {
            pendingSettings = settings.CreateInstance();
        }

        /// <summary>
        /// Creates the dictionaries that RebuildControls clears and refills, so this must run
        /// before the first rebuild, and lays out the option row with the apply, profile, second,
        /// reload and secondary buttons.
        /// </summary>
        protected override void BuildControls()
        {
            previewImage = AppHost.ControlToolkit.CreatePictureBox(150, 400);
            floatInputs = new Dictionary<string, IFloatItem>();
            boolInputs = new Dictionary<string, IImageToggle>();
            enumInputs = new Dictionary<string, IIntSetting>();
            intInputs = new Dictionary<string, IScalableItem>();


            profileOption.Tag(ResourceStrings2.mos());
            secondOption.Tag(ResourceStrings2.moq());

            // The profile button is active only when the support profile can be edited;
            // OnProfileLoaded repeats this check after each profile load.
            bool useProfile = AppSettings.CanEditSupportProfile();

            profileOption.IsActive(useProfile);
            secondOption.IsActive(true);

            reloadOption.Tag(ResourceStrings2.mms());

            ControlRow = AppHost.ControlToolkit.CreateSelectableItem(null);
            SecondaryButton = AppHost.ControlToolkit.CreateImageButton(new EventHandler(OnSecondaryChanged), ResourceStrings2.mel(), TypeHelper.GetIcon(typeof(PreviewPolylinePainter), null));
            ApplyButton = AppHost.ControlToolkit.CreateImageButton(new EventHandler(OnMainControlChanged), ResourceStrings2.ktx(), TypeHelper.GetIcon(typeof(ToggleSwitch), null));
            ValueLabel = AppHost.ControlToolkit.CreateThemedLabel("");

            // The five palette entries line up with the five options added on the next line, in
            // the same order.
            ControlRow.SetPalette([31, 13, 13, 13, 30]);
            ControlRow.SetOptions(new object[] { ApplyButton, profileOption, secondOption, reloadOption, SecondaryButton });
            RootNode.AddControls(new IPropertyBag[] { contentNode, ControlRow });

            if (lockDisplayOptions)
            {
                ControlRow.IsLocked(false);
            }
        }
        /// <summary>
        /// Replaces all inputs with new ones for the given settings type; events stay suppressed
        /// for the whole rebuild and are released only after the new layout is in place.
        /// </summary>
        private void RebuildControls(FAttachedObjectSettings settings)
        {
            suppressEvents = true;

            // The old inputs are flushed or refreshed before the maps are cleared.
            foreach (IFloatItem floatInput in floatInputs.Values)
            {
                floatInput.Flush();
            }

            foreach(IScalableItem intInput in intInputs.Values)
            {
                intInput.Flush();
            }

            foreach(IImageToggle boolInput in boolInputs.Values)
            {
                boolInput.Flush();
            }

            foreach(IIntSetting enumInput in enumInputs.Values)
            {
                enumInput.Refresh();
            }

            // A new picture box replaces the previous one, since the old layout containing it is
            // cleared from contentNode below.
            previewImage = AppHost.ControlToolkit.CreatePictureBox(150, 400);
            floatInputs.Clear();
            boolInputs.Clear();
            enumInputs.Clear();
            intInputs.Clear();

            IDisplaySettings inputsTable = AppHost.ControlToolkit.CreateSelectableItem(null);
            inputsTable.SetPalette([60, 40]);

            // Only public fields are reflected; fields of types other than float, int, bool or
            // enum get no input and are ignored by WriteControlsTo and ReadControlsFrom.
            FieldInfos = settings.GetType().GetFields();

            List<IPropertyBag> visibleControls = new List<IPropertyBag>();

            foreach (System.Reflection.FieldInfo field in FieldInfos)
            {
                // Each field's range attribute supplies its limits, step, unit, decimals,
                // category, display name, editability and visibility.
                FRangeAttribute range = FRangeAttribute.GetMinMax(settings.GetType(), field.Name);

                if (field.FieldType == typeof(float))
                {
                    // The range minimum is passed as both the starting value and the lower limit;
                    // ReadControlsFrom sets the real value afterwards.
                    IFloatItem input = AppHost.ControlToolkit.CreateUnitInput(field.Name, range.Min, range.Min, range.Max, range.Delta, range.Unit);
                    input.Precision(range.Decimals);
                    input.AddFocusHandler(new EventHandler(OnPreviewInputChanged));
                    input.AddBlurHandler(new EventHandler(OnPreviewInputChanged));
                    input.Data(range.Category);
                    input.Tag(range.Name);

                    // The app-wide decimals override applies only to fields that already show
                    // decimals, so a field with zero decimals stays whole-number.
                    if (AppSettings.GetAppSettings().NumericInputDecimalsOverride && range.Decimals > 0)
                    {
                        input.Precision(AppSettings.GetAppSettings().NumericInputDecimals);
                    }

                    if (editMode)
                    {
                        input.IsActive(range.Editable);
                    }

                    // Hidden inputs are still stored in the maps below, because WriteControlsTo
                    // reads every float, int, bool and enum field by name and would fail without
                    // an input for it.
                    if (range.ControlVisible)
                    {
                        visibleControls.Add(input);
                    }

                    floatInputs.Add(field.Name, input);
                }

                if (field.FieldType == typeof(int))
                {
                    IScalableItem input = AppHost.ControlToolkit.CreateNumericUpDown(field.Name, (int)range.Min, (int)range.Min, (int)range.Max, (int)range.Delta, range.Unit);
                    if (editMode)
                    {
                        input.IsActive(range.Editable);
                    }
                    input.Data(range.Category);
                    input.Tag(range.Name);
                    if (range.ControlVisible)
                    {
                        visibleControls.Add(input);
                    }

                    intInputs.Add(field.Name, input);
                }

                else if (field.FieldType == typeof(bool))
                {
                    IImageToggle toggle = AppHost.ControlToolkit.CreateTextItem(field.Name, "", false);
                    toggle.AddFocusHandler(new EventHandler(OnPreviewInputChanged));
                    toggle.AddBlurHandler(new EventHandler(OnPreviewInputChanged));

                    if (editMode)
                    {
                        toggle.IsActive(range.Editable);
                    }

                    toggle.Data(range.Category);
                    toggle.Tag(range.Name);
                    toggle.IsLocked(range.ControlVisible);
                    AppHost.ControlToolkit.CreateThemedLabel(range.Name).IsLocked(range.ControlVisible);

                    if (range.ControlVisible)
                    {
                        visibleControls.Add(toggle);
                    }

                    boolInputs.Add(field.Name, toggle);
                }
                else if (field.FieldType.BaseType == typeof(Enum))
                {
                    IIntSetting list = AppHost.ControlToolkit.CreateMenu(field.Name, (EventHandler)null, field.FieldType);
                    list.AddEnabledHandler(new EventHandler(OnPreviewInputChanged));
                    list.AddSelectedHandler(new EventHandler(OnPreviewInputChanged));
                    list.Data(range.Category);
                    list.Tag(range.Name);
                    if (editMode)
                    {
                        list.IsActive(range.Editable);
                    }

                    if (range.ControlVisible)
                    {
                        visibleControls.Add(list);
                    }

                    enumInputs.Add(field.Name, list);
                }
            }

            // Grouping into captioned scroll panels happens only when there is more than one group
            // and more than ten visible inputs; for example, twelve inputs in two categories get
            // panels, while twelve inputs in one category or eight in three stay in one flat
            // table.
            if (visibleControls.GroupBy(item => item.GetGroupKey()).Count() > 1 && visibleControls.Count > 10)
            {
                IDocumentNode scrollPanels = AppHost.ControlToolkit.CreateDefaultStyle();
                int panelIndex = 0;
                foreach (var group in visibleControls.GroupBy(item => item.GetGroupKey()))
                {
                    IDisplaySettings groupTable = AppHost.ControlToolkit.CreateSelectableItem(null);
                    groupTable.SetPalette([60, 40]);

                    string caption = GeometryExtensions.ToStringOrEmpty(group.Key);

                    // A group without a category gets a caption from its panel position, such as
                    // "Misc0" for the first panel.
                    if (String.IsNullOrEmpty(caption))
                    {
                        caption = "Misc" + panelIndex.ToString();
                    }


                    foreach (IPropertyBag control in group)
                    {
                        groupTable.SetOptions(new object[] { control.Tag(), control });
                    }

                    scrollPanels.AddLink("Scrollpanel" + panelIndex.ToString(), caption, groupTable, true);
                    panelIndex++;
                }
                inputsTable.SetOptions(new object[] { scrollPanels });
            }
            else
            {
                foreach (var group in visibleControls.GroupBy(item => item.GetGroupKey()))
                {
                    string caption = GeometryExtensions.ToStringOrEmpty(group.Key);

                    // In the flat layout a group without a category gets no header row, and its
                    // inputs follow the previous group directly.
                    if (!String.IsNullOrEmpty(caption))
                    {
                        IColorItem header = AppHost.ControlToolkit.CreateThemedLabel(caption);
                        header.IsHighlighted(true);
                        inputsTable.SetOptions(new object[] { header });
                    }

                    foreach (IPropertyBag control in group)
                    {
                        inputsTable.SetOptions(new object[] { control.Tag(), control });
                    }
                }
            }


            // Value handlers are attached only after every input exists and is laid out; int
            // inputs use the same scale-changed event as float inputs.
            foreach (var boolInput in boolInputs)
            {
                boolInput.Value.AddLoadedHandler(new EventHandler(OnValueChanged));
            }

            foreach (var floatInput in floatInputs)
            {
                floatInput.Value.AddScaleChangedHandler(new EventHandler(OnValueChanged));
            }

            foreach (var enumInput in enumInputs)
            {
                enumInput.Value.AddChangedHandler(new EventHandler(OnValueChanged));
            }

            foreach (var intInput in intInputs)
            {
                intInput.Value.AddScaleChangedHandler(new EventHandler(OnValueChanged));
            }

            // An empty two-cell row is appended after the last input row.
            inputsTable.SetOptions(new object[] { "", "" });

            IDisplaySettings layout = AppHost.ControlToolkit.CreateSelectableItem(null);
            // The two-column layout puts the inputs table beside the preview picture box.
            layout.ConfigureLight(2, false, 100);
            layout.ConfigureLight(2, true, 150);
            layout.SetOptions(new object[] { inputsTable, previewImage });

            contentNode.Clear2();
            contentNode.AddChild((IPropertyBag)layout);

            suppressEvents = false;
        }
        /// <summary>
        /// The reload button's click handler is attached here rather than in the constructor.
        /// </summary>
        protected override void OnLoaded()
        {
            reloadOption.AddClickedHandler(new EventHandler(OnProfileReload));
            base.OnLoaded();
        }
        /// <summary>
        /// Returns without doing anything while controls are filled in code; otherwise it may save
        /// to the profile, then writes every control into currentSettings and announces the change.
        /// </summary>
        private void OnValueChanged(object? sender, EventArgs e)
        {
            if (suppressEvents)
            {
                return;
            }

            if (AppSettings.GetAppSettings().SupportingSaveManualSettingsToProfileOnChange && AppSettings.CanEditSupportProfile())
            {
                SaveToProfile();
            }

            WriteControlsTo(currentSettings);

            EventBus.Instance().Send(new SettingsChangedEvent());
        }
        /// <summary>
        /// Returns null when nothing is marked or when a marked item is itself a RenderContext.
        /// Otherwise it picks the most frequent type among marked items; groups keep first-seen
        /// order and the sort is stable, so ties go to the type seen first. With marked items A, B,
        /// B the choice is B; with A, B it is A. It returns the settings of the first marked item
        /// of that type.
        /// </summary>
        public static FAttachedObjectSettings? FindAttachedSettings()
        {
            List<EditableObject> selected = new List<EditableObject>();

            foreach (RenderContext context in AppSettings.GetActiveModels())
            {
                selected.AddRange(context.GetChildren().Where(item => item.IsMarked()));
            }

            if (selected.Count == 0)
            {
                return null;
            }

            if (selected.Where(item => item is RenderContext).Count() > 0)
            {
                return null;
            }

            Type mostCommonType = selected.GroupBy(item => item.GetType()).OrderByDescending(group => group.Count()).First().Key;

            ChildItem? firstItem = (ChildItem?)selected.Where(item => item.GetType().Equals(mostCommonType)).FirstOrDefault();

            if (firstItem == null)
            {
                return null;
            }

            return firstItem.GetSettings();
        }
        /// <summary>
        /// Uses the same type choice as FindAttachedSettings, but counts matching selected items
        /// across AppSettings.LoadedModels rather than the contexts the selection was gathered from.
        /// </summary>
        public static int CountAttachedSettings()
        {
            List<EditableObject> selected = new List<EditableObject>();

            foreach (RenderContext context in AppSettings.GetActiveModels())
            {
                selected.AddRange(context.GetChildren().Where(item => item.IsMarked()));
            }

            if (selected.Count == 0)
            {
                return 0;
            }

            if (selected.Where(item => item is RenderContext).Count() > 0)
            {
                return 0;
            }

            Type mostCommonType = selected.GroupBy(item => item.GetType()).OrderByDescending(group => group.Count()).First().Key;

            var counts = AppSettings.LoadedModels.SelectMany(context => context.GetChildren()).Where(item => item.IsMarked() && item.GetType().Equals(mostCommonType));

            return counts.Count();
        }

        /// <summary>
        /// Returns 0.5 before any settings are loaded; after that it returns the current settings'
        /// opacity.
        /// </summary>
        public float GetPreviewScale()
        {
            if (currentSettings == null)
            {
                return 0.5f;
            }

            return currentSettings.GetOpacity();
        }
        /// <summary>
        /// Only redraws the preview; unlike OnValueChanged it neither writes settings out nor sends
        /// an event, apart from the write RenderPreview does itself.
        /// </summary>
        private void OnPreviewInputChanged(object? sender, EventArgs e)
        {
            if (suppressEvents)
            {
                return;
            }

            RenderPreview();
        }
        /// <summary>
        /// The button states are refreshed even while isSaving is set; only the reload of settings
        /// is skipped.
        /// </summary>
        private void OnProfileLoaded(ProfileLoadedEvent e)
        {
            bool useProfile = AppSettings.CanEditSupportProfile();
            profileOption.IsActive(useProfile);
            secondOption.IsActive(true);

            if (isSaving)
            {
                return;
            }

            if (currentSettings != null)
            {
                Type currentType = currentSettings.GetType();
                // The support profile is searched for a field of exactly the current settings
                // type; the first non-null value found becomes pending, and the RefreshPanel call
                // below rebuilds from it.
                foreach (System.Reflection.FieldInfo field in AppSettings.GetSupportProfile().GetType().GetFields())
                {
                    if (field.FieldType.Equals(currentType))
                    {
                        var value = field.GetValue(AppSettings.GetSupportProfile());
                        if (value != null)
                        {
                            if (value is FAttachedObjectSettings profileSettings)
                            {
                                SetPendingSettings(profileSettings);
                                break;
                            }
                        }
                    }
                }
            }

            RefreshPanel();
        }
        private void OnRefresh(RefreshEvent e)
        {
            RefreshPanel();
        }

        /// <summary>
        /// A selection with no usable settings leaves the current settings in place, but the panel
        /// is still refreshed so the title and button counts update.
        /// </summary>
        private void OnSelectionChanged(ChangedEventArgs e)
        {
            FAttachedObjectSettings? found = FindAttachedSettings();

            if (found != null)
            {
                SetPendingSettings(found);
            }

            RefreshPanel();
        }
        protected override void RefreshPanel()
        {
            DebugDrawing.LogDebugMessage("LoadSettings");

            // currentSettings is never the same reference as pendingSettings, since both are taken
            // from CreateInstance, so this gate effectively depends on whether pendingSettings is
            // null.
            if (currentSettings != pendingSettings)
            {
                if (pendingSettings != null)
                {
                    SKBitmap? bm = pendingSettings.__nef9587a93d9f7657812c6eae();

                    if (bm != null)
                    {
                        SetBitmap(bm);
                    }

                    // Controls must be rebuilt for the new type before ReadControlsFrom fills
                    // them, and both must happen before RenderPreview, which writes the controls
                    // back into currentSettings.
                    currentSettings = pendingSettings.CreateInstance();

                    settingsType = pendingSettings.GetType();

                    pendingSettings = null;

                    RebuildControls(currentSettings);

                    ReadControlsFrom(currentSettings);

                    RenderPreview();

                    titleSuffix = "" + currentSettings.GetTitle();
                }
            }

            if (editMode)
            {
                SetTitle(ResourceStrings2.lcd() + titleSuffix);

                // In edit mode the secondary button is active only when at least one marked item
                // matches the chosen type; with three matches its text ends with "Color affected
                // =3 vertex colors".
                int affected = CountAttachedSettings();

                SecondaryButton.IsActive(true);
                SecondaryButton.IsActive(affected > 0);
                SecondaryButton.SetDisplayedText(ResourceStrings2.koe() + ", Color affected =" + affected.ToString() + " vertex colors");
            }
            else
            {
                SetTitle(ResourceStrings2.kkw() + titleSuffix);

                SecondaryButton.IsActive(false);
                SecondaryButton.IsActive(false);

                // Outside edit mode the secondary button is active only when a custom tool is
                // present and can be confirmed, matching what OnSecondaryChanged does in that
                // mode.
                if (AppSettings.HasCustomTool() && AppSettings.CurrentTool.IsConfirmable())
                {
                    SecondaryButton.IsActive(true);
                }
            }

            if (!skipRedraw)
            {
                AppHost.ajpy().pek();
            }
        }

        /// <summary>
        /// Does nothing after Dispose, so the disposed bitmap is not reused, and does nothing when
        /// the picture box has no positive size yet.
        /// </summary>
        public void RenderPreview()
        {
            if (disposed)
            {
                return;
            }

            int width = previewImage.Order();
            int height = previewImage.Priority();

            if (width <= 0 || height <= 0)
            {
                return;
            }

            // The bitmap is reallocated only when it is missing or the size has changed, and the
            // old one is disposed first.
            if (previewBitmap == null || width != previewBitmap.Width || height != previewBitmap.Height)
            {
                previewBitmap?.Dispose();
                previewBitmap = BitmapHelpers.CreateBitmap(width, height);
            }

            {
                using SKCanvas canvas = new SKCanvas(previewBitmap);
                canvas.Clear(SKColors.Transparent);
                if (currentSettings != null)
                {
                    // Control values are written into currentSettings before drawing, so the
                    // overlay shows unsaved edits; it is drawn with the label chosen by
                    // GetSelectedLabel.
                    WriteControlsTo(currentSettings);
                    currentSettings?.DrawOverlay(width, height, canvas, GetSelectedLabel());
                }
            }

            previewImage.Image(previewBitmap);
        }
        public void SaveToProfile()
        {
            // Nothing is saved before the first settings are loaded.
            if (currentSettings == null)
            {
                return;
            }

            // Settings types named with "Custom" are stored as properties on PelleRia; all others
            // are fields on SupportProfile. Every member of the matching type receives its own
            // copy.
            if (settingsType.Name.Contains("Custom"))
            {
                var properties = typeof(PelleRia).GetProperties();
                foreach (var prop in properties)
                {
                    if (prop.PropertyType.Equals(settingsType))
                    {
                        FAttachedObjectSettings copy = currentSettings.CreateInstance();
                        WriteControlsTo(copy);
                        prop.SetValue(AppSettings.GetAppSettings(), copy);
                    }
                }
            }
            else
            {
                var fields = typeof(SupportProfile).GetFields();
                foreach (var prop in fields)
                {
                    if (prop.FieldType.Equals(settingsType))
                    {
                        FAttachedObjectSettings copy = currentSettings.CreateInstance();
                        WriteControlsTo(copy);
                        prop.SetValue(AppSettings.GetSupportProfile(), copy);
                    }
                }
            }
        }
        /// <summary>
        /// In edit mode each marked item across all loaded models whose settings type matches
        /// settingsType gets a target holding a new instance filled from the controls and its old
        /// settings. All targets go into one batch recorded as one undo-history step.
        /// </summary>
        protected override void OnSecondaryChanged(object sender, EventArgs e)
        {
            if (currentSettings == null)
            {
                return;
            }

            if (editMode)
            {
                Profiler.Begin();

                bool showNotice = false;

                SupportBatch batch = new SupportBatch();
                foreach (RenderContext context in AppSettings.LoadedModels)
                {
                    foreach (ChildItem item in context.GetChildren().Where(child => child.IsMarked()))
                    {
                        if (settingsType == item.GetSettings().GetType())
                        {
                            FAttachedObjectSettings copy = currentSettings.CreateInstance();
                            WriteControlsTo(copy);
                            SettingsTarget target = new SettingsTarget(item, copy, item.GetSettings(), false);
                            batch.Add(target);
                        }
                        else
                        {
                            // Items of another settings type are left unchanged; a single notice
                            // is logged after the loop, however many were skipped.
                            showNotice = true;
                        }
                    }
                }

                AppSettings.UndoHistory.AddStep(batch, false);

                if (showNotice)
                {
                    AppHost.GetErrorLogger().__nb5fc47af6a99f9a83b0de95c(ResourceStrings2.ksj());
                }

                Profiler.End();
            }
            else
            {
                if (AppSettings.HasCustomTool() && AppSettings.CurrentTool.IsConfirmable())
                {
                    AppSettings.CurrentTool.ConfirmTool();
                }
            }
        }
        /// <summary>
        /// May save the settings to the profile before marking the editor disposed; the disposed
        /// flag set next stops later RenderPreview calls from using the bitmap released here.
        /// </summary>
        public override void Dispose()
        {
            if (AppSettings.HasCustomTool() && AppSettings.CanEditSupportProfile() && AppSettings.GetAppSettings().SupportingSaveManualSettingsToProfileOnChange)
            {
                SaveToProfile();
            }

            disposed = true;
            previewBitmap?.Dispose();

            base.Dispose();
        }
        /// <summary>
        /// Matches only the exact settings type, not a base type. Controls are written into
        /// currentSettings first, and the caller gets a fresh CreateInstance result rather than
        /// currentSettings itself; any other type gives null.
        /// </summary>
        public T? GetSettings<T>() where T : FAttachedObjectSettings
        {
            if (settingsType.Equals(typeof(T)))
            {
                WriteControlsTo(currentSettings);
                return (T)currentSettings.CreateInstance();
            }
            return null;
        }
        /// <summary>
        /// The target must be of the type the inputs were built for, because each handled field is
        /// looked up by name in the input maps.
        /// </summary>
        public void WriteControlsTo(FAttachedObjectSettings settings)
        {
            for (int index = 0; index < FieldInfos.Length; index++)
            {
                if (FieldInfos[index].FieldType == typeof(float))
                {
                    FieldInfos[index].SetValue(settings, (float)floatInputs[FieldInfos[index].Name].Ratio());
                }
                else if (FieldInfos[index].FieldType == typeof(int))
                {
                    FieldInfos[index].SetValue(settings, intInputs[FieldInfos[index].Name].Level());
                }
                else if (FieldInfos[index].FieldType == typeof(bool))
                {
                    FieldInfos[index].SetValue(settings, boolInputs[FieldInfos[index].Name].IsChecked());
                }
                else if (FieldInfos[index].FieldType.BaseType == typeof(Enum))
                {
                    // The menu gives a number, which Enum.ToObject turns into a value of the
                    // field's own enum type before it is stored.
                    int val = enumInputs[FieldInfos[index].Name].GetValue2();

                    object obj = Enum.ToObject(FieldInfos[index].FieldType, val);

                    FieldInfos[index].SetValue(settings, obj);
                }
            }
        }
        /// <summary>
        /// The reverse of WriteControlsTo: events are suppressed while values are pushed into the
        /// inputs, so filling them does not cause saves, change events or preview redraws.
        /// </summary>
        public void ReadControlsFrom(FAttachedObjectSettings settings)
        {
            suppressEvents = true;

            for (int index = 0; index < FieldInfos.Length; index++)
            {
                if (FieldInfos[index].FieldType == typeof(float))
                {
                    floatInputs[FieldInfos[index].Name].Ratio(Convert.ToSingle(FieldInfos[index].GetValue(settings)));
                }
                else if (FieldInfos[index].FieldType == typeof(int))
                {
                    intInputs[FieldInfos[index].Name].Level(Convert.ToInt32(FieldInfos[index].GetValue(settings)));
                }
                else if (FieldInfos[index].FieldType == typeof(bool))
                {
                    boolInputs[FieldInfos[index].Name].IsChecked((bool)FieldInfos[index].GetValue(settings));
                }
                else if (FieldInfos[index].FieldType.BaseType == typeof(Enum))
                {
                    enumInputs[FieldInfos[index].Name].SetValue((int)FieldInfos[index].GetValue(settings));
                }
            }

            suppressEvents = false;
        }
        /// <summary>
        /// Picks a label for the preview by checking bool inputs first, then float inputs, then
        /// enum menus, and returns the first one found ready or enabled. Int inputs are not
        /// checked, and an empty string is returned when none qualifies.
        /// </summary>
        private string GetSelectedLabel()
        {
            foreach (var entry in boolInputs)
            {
                if (entry.Value.IsReady())
                {
                    return entry.Value.Label();
                }
            }

            foreach (var entry in floatInputs)
            {
                if (entry.Value.IsReady())
                {
                    return entry.Value.Label();
                }
            }

            foreach (var entry in enumInputs)
            {
                if (entry.Value.IsEnabled())
                {
                    return entry.Value.Label();
                }
            }

            return string.Empty;
        }
    }
}
