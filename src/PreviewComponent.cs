/*
 * Binds the panel's inputs to a support profile's large-lattice settings and runs or cancels
 * automatic support generation for the target models. OnControlsCreated fills the inputs from the
 * current profile and OnLoaded wires the handlers. Generate, Continue and the tools' start actions
 * all go through GenerateOrCancelSupports, which calls StartGeneration. StartGeneration copies the
 * inputs into a profile and starts an AutoSupportJob, stored as the active view. Progress and
 * completion come back through OnProgress and OnJobCompleted. pendingModels carries the models
 * chosen when a selection or refresh tool starts, and the inherited isUpdating flag stops the
 * density, spacing and critical-angle handlers from reacting to programmatic changes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using FCore.pelleria;
using FCore.objects;
using FCore;

/// <summary>
/// Panel for the large-lattice support command, holding one input per profile field plus the
/// generate, remove, refresh, apply and profile buttons.
/// </summary>
internal sealed class PreviewComponent : SettingsPanelBase
{
  /// <summary>
  /// Filled by OnSelectiveClicked and OnRefreshClicked. StartGeneration uses it in place of the
  /// current targets when one of those tools is active, then clears it.
  /// </summary>
  private List<RenderContext> pendingModels;
  private IDisplaySettings generalSection;
  private IDocumentNode rootNode;
  private IImageItem generateButton;
  private IImageItem selectiveButton;
  private IImageItem removeButton;
  private IImageItem saveProfileButton;
  private IImageItem createProfileButton;
  private IImageItem reloadProfileButton;
  private IIntSettings progressBar;
  private IColorItem statusLabel;
  private IDisplaySettings placementSection;
  /// <summary>
  /// Density and the two spacing inputs are linked by a fixed formula in UpdateDerivedSpacing and
  /// UpdateDensityFromSpacing.
  /// </summary>
  private IPropertyBag2 densityInput;
  private IFloatItem spacingInput;
  private IImageToggle creaseOffsetToggle;
  private IFloatItem creaseOffsetAmountInput;
  private IPropertyBag2 criticalAngleInput;
  private IEnumOption<PointPlacement> pointPlacementInput;
  private IEnumOption<PointSampling> pointSamplingInput;
  private IImageToggle placeAboveBaseToggle;
  private IFloatItem placeAboveBaseAmountInput;
  private IDisplaySettings tipSection;
  private IFloatItem diameterTopInput;
  private IFloatItem tipBeamDiameterInput;
  private IFloatItem tipContactDepthInput;
  private IFloatItem topBeamLengthInput;
  private IDisplaySettings structureSection;
  private IEnumOption<FLargeLatticeStructureType> structureTypeInput;
  private IFloatItem latticeSpacingInput;
  private IFloatItem columnThicknessInput;
  private IFloatItem extraVerticalStiffnessInput;
  private IScalableItem maxVerticalUnsupportedHeightInput;
  private IImageToggle preventOutsidePlatformToggle;
  private IImageToggle minimizeInternalSupportsToggle;
  private IImageToggle sectionsToggle;
  private IScalableItem xSectionsInput;
  private IScalableItem ySectionsInput;
  private IDisplaySettings footSection;
  private IFloatItem footHeightInput;
  private IFloatItem diameterFootTopInput;
  private IFloatItem diameterFootBottomInput;
  private IDisplaySettings actionsSection;
  private IImageItem refreshButton;
  private IImageItem applyButton;
  private IImageItem regenerateLockedButton;
  /// <summary>
  /// Spacing handed to crease lines and surface samplers when locked elements are regenerated. It
  /// always follows spacingInput.
  /// </summary>
  private IFloatItem sampleSpacingInput;
  /// <summary>
  /// True only while ApplyExternalChange runs, so a ProfileLoadedEvent raised during profile
  /// creation does not reload the inputs.
  /// </summary>
  private bool creatingProfile;

  public PreviewComponent(ISceneNode node)
    : base(node, CommandRegistry.PowerLatticeCommand)
  {
  }

  /// <summary>The panel's main button (generate, or cancel while a task runs).</summary>
  private IImageItem actionButton => mainItem;

  /// <summary>
  /// Toggles use loaded handlers that call RefreshControls, so each amount or sections input is
  /// enabled only while its toggle is checked.
  /// </summary>
  protected override void OnLoaded()
  {
    removeButton.AddClickedHandler(new EventHandler(OnRemoveClicked));
    generateButton.AddClickedHandler(new EventHandler(OnGenerateClicked));
    selectiveButton.AddClickedHandler(new EventHandler(OnSelectiveClicked));
    refreshButton.AddClickedHandler(new EventHandler(OnRefreshClicked));
    applyButton.AddClickedHandler(new EventHandler(OnApplyClicked));
    regenerateLockedButton.AddClickedHandler(new EventHandler(OnRegenerateLockedClicked));
    densityInput.AddChangedHandler(new EventHandler(OnDensityChanged));
    criticalAngleInput.AddChangedHandler(new EventHandler(OnCriticalAngleChanged));
    diameterTopInput.AddScaleChangedHandler(new EventHandler(OnDiameterTopChanged));
    spacingInput.AddScaleChangedHandler(new EventHandler((object sender, EventArgs e) =>
    {
      // The guard stops this handler from running when the spacing change came from
      // UpdateDerivedSpacing. It is raised before density is written, so OnDensityChanged also
      // returns early instead of recomputing spacing.
      if (isUpdating)
        return;
      isUpdating = true;
      
      UpdateDensityFromSpacing();
      
      // Copies the typed spacing rather than recomputing it from density, because density is
      // truncated to an int. For example, diameter 0.5 and spacing 3 give density 66, and
      // recomputing from 66 would give about 3.03 instead of 3.
      sampleSpacingInput.Ratio(spacingInput.Ratio());
      isUpdating = false;
    }));
    creaseOffsetToggle.AddLoadedHandler(new EventHandler((object sender, EventArgs e) => this.RefreshControls()));
    sectionsToggle.AddLoadedHandler(new EventHandler((object sender, EventArgs e) => this.RefreshControls()));
    placeAboveBaseToggle.AddLoadedHandler(new EventHandler(OnPlaceAboveBaseToggled));
    reloadProfileButton.AddClickedHandler(new EventHandler(OnReloadProfileClicked));
    // The create-profile button is routed through ApplyExternalChange so the creatingProfile flag
    // is set around profile creation.
    createProfileButton.AddClickedHandler(new EventHandler(ApplyExternalChange));
  }

  protected override void OnControlsCreated()
  {
    // The inputs start out holding the current profile's values, which also derives both spacing
    // inputs.
    LoadFromProfile(AppSettings.GetSupportProfile());
  }

  private void OnReloadProfileClicked(object sender, EventArgs e)
  {
    LoadFromProfile(AppSettings.GetSupportProfile());
  }

  /// <summary>
  /// Counts locked overlay elements across all target models and uses the count to enable and label
  /// the regenerate-locked button.
  /// </summary>
  private void OnSelectionChanged(SelectionArgs args)
  {
    int num = 0;
    foreach (RenderContext model in GetTargetModels())
    {
      if (model.overlay == null)
        continue;
      // Iterates a ToList snapshot of the overlay's elements.
      foreach (DrawableElement element in Enumerable.ToList<DrawableElement>(model.overlay.GetElements()))
      {
        if (element.GetIsLocked())
          ++num;
      }
    }
    // With zero locked elements the button is disabled and shows only its base label.
    if (num > 0)
    {
      regenerateLockedButton.SetEnabled(true);
      // The label is the base text, then the count placed between two resource strings.
      regenerateLockedButton.SetText(ResourceStrings2.RegenerateLocked() + ResourceStrings.GetString(1582503029) + num.ToString() + ResourceStrings.GetString(1582499342));
    }
    else
    {
      regenerateLockedButton.SetEnabled(false);
      regenerateLockedButton.SetText(ResourceStrings2.RegenerateLocked());
    }
  }

  private void OnDiameterTopChanged(object sender, EventArgs e)
  {
    UpdateDerivedSpacing();
  }

  private void OnModelChanged(ModelChangedArgs args) => this.RefreshControls();

  private void OnRefreshRequested(RefreshEvent args) => this.RefreshControls();

  private void OnItemChanged(ChangedEventArgs args) => this.RefreshControls();

  private void OnCriticalAngleChanged(object sender, EventArgs e)
  {
    // Ignored while isUpdating is set, for example during RefreshControls or spacing sync.
    // Otherwise it caches the scale and posts a ChangedMessage.
    if (isUpdating)
      return;
    ScaleCache.CacheScale();
    EventBus.Instance().Register<ChangedMessage>(new ChangedMessage());
  }

  private void OnProfileLoaded(ProfileLoadedEvent args)
  {
    // Saving is allowed only when the active profile is editable, whether or not the inputs are
    // reloaded.
    saveProfileButton.SetEnabled(AppSettings.CanEditSupportProfile());
    createProfileButton.SetEnabled(true);
    // While a profile is being created, the inputs keep their current values instead of being
    // overwritten from the profile.
    if (creatingProfile)
      return;
    LoadFromProfile(AppSettings.GetSupportProfile());
    saveProfileButton.SetEnabled(AppSettings.CanEditSupportProfile());
  }

  public void ApplyExternalChange(object sender, EventArgs e)
  {
    // The flag must be set before OnCreateSupportProfile so that OnProfileLoaded, if raised during
    // that call, skips LoadFromProfile.
    creatingProfile = true;
    AppSettings.OnCreateSupportProfile(sender, e);
    creatingProfile = false;
    saveProfileButton.SetEnabled(AppSettings.CanEditSupportProfile());
  }

  private void OnReset(ResetArgs args)
  {
    // An active view exists only while a job is running or being cancelled, so a reset with no job
    // does nothing.
    if (AppSettings.GetActiveView() != null)
      CancelGeneration();
  }

  private void OnDensityChanged(object sender, EventArgs e)
  {
    if (isUpdating)
      return;
    // Raising the flag keeps the spacing handler from converting the derived spacing back into
    // density.
    isUpdating = true;
    UpdateDerivedSpacing();
    isUpdating = false;
  }

  private void OnGenerateClicked(object sender, EventArgs e)
  {
    GenerateOrCancelSupports();
  }

  /// <summary>
  /// Snapshots the targets into pendingModels and then starts a hidden, locked ObjectSelectionTask.
  /// When the user continues, the task calls GenerateOrCancelSupports, and StartGeneration uses the
  /// snapshot.
  /// </summary>
  private void OnSelectiveClicked(object sender, EventArgs e)
  {
    List<RenderContext> models = this.GetTargetModels();
    // With no target models, no tool is started.
    if (models.Count == 0)
      return;
    this.pendingModels.Clear();
    this.pendingModels.AddRange((IEnumerable<RenderContext>) models);
    // When some models are selected, each active model outside the selection is unhighlighted and
    // added to SelectedModels before the tool starts.
    if (AppSettings.CountRegularModels() > 0)
    {
      foreach (RenderContext model in AppSettings.GetActiveModels())
      {
        if (!AppSettings.GetRegularModels().Contains(model))
        {
          model.IsHighlighted = false;
          AppSettings.SelectedModels.Add(model);
        }
      }
    }
    ObjectSelectionTask task = new ObjectSelectionTask(ResourceStrings2.SelectObjectsTitle(), (Action) null, true);
    task.SetVisible(false);
    task.SetLocked(true);
    task.SetStartAction(new Action(this.GenerateOrCancelSupports));
    AppSettings.SetTool(task, false);
    CommandRegistry.Current.SetEditing(true);
  }

  /// <summary>
  /// Removes the supports of every target model as one undoable step, after the user confirms.
  /// </summary>
  private void OnRemoveClicked(object sender, EventArgs e)
  {
    List<RenderContext> models = this.GetTargetModels();
    if (models.Count == 0 || !AppHost.GetInstance().Confirm(ResourceStrings2.RemoveSupportsQuestion(), ResourceStrings2.RemoveSupportsCaption()))
      return;
    SupportBatch batch = new SupportBatch();
    foreach (RenderContext model in models)
    {
      // Children are extracted per model and merged into one batch, so a single undo restores all
      // models.
      SupportBatch children = model.ExtractChildren(true, true);
      if (children.HasItems())
        batch.AddRange(children.Items);
    }
    // Nothing is pushed when no model had anything to extract.
    if (!batch.HasItems())
      return;
    AppSettings.UndoStack.Push(batch, false);
  }

  /// <summary>
  /// Rebuilds each locked overlay element on every target model using the current inputs. Removal
  /// and re-creation go into one batch that is pushed as a single undo step.
  /// </summary>
  private void OnRegenerateLockedClicked(object sender, EventArgs e)
  {
    // Every rebuilt element uses the same spacing, read once from sampleSpacingInput.
    float spacing = this.sampleSpacingInput.Ratio();
    SupportBatch batch = new SupportBatch();
    foreach (RenderContext model in this.GetTargetModels())
    {
      if (model.overlay != null)
      {
        foreach (DrawableElement element in Enumerable.ToList<DrawableElement>(model.overlay.GetElements()))
        {
          if (element.GetIsLocked())
          {
            // Existing items whose Id matches the locked element's item id are added to the batch
            // wrapped in ItemBinding.
            foreach (IIdentifiedItem item in Enumerable.Where<IIdentifiedItem>(model.overlay.GetItems(), (Func<IIdentifiedItem, bool>) (x => x.Id == element.GetItemId())))
              batch.Add(new ItemBinding(model, item));
            List<IIdentifiedItem> items = new List<IIdentifiedItem>();
            float diameterTop = this.diameterTopInput.Ratio();
            bool creaseOffset = this.creaseOffsetToggle.IsChecked();
            float creaseOffsetAmount = this.creaseOffsetAmountInput.Ratio();
            // The crease-line and surface-sampler checks are independent. An element that is
            // neither leaves items empty, so only the ItemBinding entries are added for it.
            if ((object) element is CreaseLine)
            {
              CreaseLine creaseLine = (CreaseLine) (object) element;
              creaseLine.SetTolerance(spacing);
              // Draws against the model's first mesh only. Enumerable.First throws if the model
              // has no meshes.
              creaseLine.DrawOverlay(Enumerable.First<Mesh>(model.GetMeshes()), items, creaseOffset, creaseOffsetAmount, diameterTop, (float[]) null);
            }
            if ((object) element is SurfaceSampler)
            {
              SurfaceSampler sampler = (SurfaceSampler) (object) element;
              sampler.SetSampleSpacing(spacing);
              // Unlike crease lines, samplers also take the current point-sampling mode.
              sampler.SetSampling(this.pointSamplingInput.GetValue());
              sampler.DrawOverlay(Enumerable.First<Mesh>(model.GetMeshes()), items, creaseOffset, creaseOffsetAmount, diameterTop, (float[]) null);
            }
            // Each newly drawn item is added wrapped in PartListSync.
            foreach (IIdentifiedItem item in items)
              batch.Add(new PartListSync(model, item));
          }
        }
      }
    }
    // The undo push is skipped for an empty batch, but the ChangedMessage is posted either way.
    if (batch.HasItems())
      AppSettings.UndoStack.Push(batch, false);
    EventBus.Instance().Register<ChangedMessage>(new ChangedMessage());
  }

  private void OnApplyClicked(object sender, EventArgs e) => CommandRegistry.Current.Confirm();

  /// <summary>
  /// Same flow as OnSelectiveClicked, but it starts a SupportRefreshTool, whose start action also
  /// ends in GenerateOrCancelSupports.
  /// </summary>
  private void OnRefreshClicked(object sender, EventArgs e)
  {
    List<RenderContext> models = this.GetTargetModels();
    if (models.Count == 0)
      return;
    this.pendingModels.Clear();
    this.pendingModels.AddRange((IEnumerable<RenderContext>) models);
    if (AppSettings.CountRegularModels() > 0)
    {
      foreach (RenderContext model in AppSettings.GetActiveModels())
      {
        if (!AppSettings.GetRegularModels().Contains(model))
        {
          model.IsHighlighted = false;
          AppSettings.SelectedModels.Add(model);
        }
      }
    }
    SupportRefreshTool tool = new SupportRefreshTool(ResourceStrings2.RefreshSupportsTitle(), (Action) null, true);
    tool.SetLocked(true);
    tool.SetStartAction(new Action(this.GenerateOrCancelSupports));
    tool.SetVisible(false);
    AppSettings.SetTool(tool, false);
    CommandRegistry.Current.SetEditing(true);
  }

  public void GenerateOrCancelSupports()
  {
    // A non-null active view means a job exists, so this call cancels it instead of starting
    // another.
    if (AppSettings.GetActiveView() == null)
    {
      // Runs started from the selection or refresh tool set the loading flag and pass (false,
      // false, true). A direct generate passes (true, true, true).
      if (AppSettings.IsToolOfType(typeof (ObjectSelectionTask)) || AppSettings.IsToolOfType(typeof (SupportRefreshTool)))
      {
        AppSettings.SetIsLoading(true);
        this.StartGeneration(false, false, true);
      }
      else
        this.StartGeneration(true, true, true);
    }
    else
      this.CancelGeneration();
  }

  /// <summary>
  /// Requires an active view. The job is aborted only if it is still running, and the buttons stay
  /// disabled until SetControlsEnabled(true) runs in OnJobCompleted.
  /// </summary>
  private void CancelGeneration()
  {
    if (AppSettings.GetActiveView().IsRunning())
      AppSettings.GetActiveView().Abort();
    this.generateButton.SetText(ResourceStrings2.Cancelling());
    this.generateButton.SetEnabled(false);
    this.selectiveButton.SetEnabled(false);
    this.removeButton.SetEnabled(false);
  }

  private void StartGeneration(bool optionA, bool optionB, bool optionC)
  {
    // Returns without touching the UI when there are no active models.
    if (AppSettings.CountActiveModels() == 0)
      return;
    List<RenderContext> models = this.GetTargetModels();
    // While a tool is active, the models snapshotted when the tool started replace the current
    // targets, and the tool is reset before the job begins.
    if (AppSettings.IsToolOfType(typeof (ObjectSelectionTask)) || AppSettings.IsToolOfType(typeof (SupportRefreshTool)))
    {
      models.Clear();
      models.AddRange((IEnumerable<RenderContext>) this.pendingModels);
      this.pendingModels.Clear();
      AppSettings.ResetTool();
    }
    // By default the inputs go into a duplicate of the profile for the selected machine, so
    // running does not change the stored profile.
    SupportProfile supportProfile = AppSettings.GetSupportProfile().Duplicate(AppSettings.GetSelectedMachine().Id, false, string.Empty);
    // With save-on-run enabled and an editable profile, the live profile receives the inputs and
    // the settings are saved before the job starts.
    if (AppSettings.GetSettings().SupportingSaveSettingsOnRun && AppSettings.CanEditSupportProfile())
    {
      supportProfile = AppSettings.GetSupportProfile();
      this.SaveToProfile(supportProfile);
      ProjectActions.SaveSettings(AppSettings.GetSettings(), string.Empty);
    }
    else
      this.SaveToProfile(supportProfile);
    AutoSupportJob job = new AutoSupportJob(new LogCallback(this.OnProgress), new NotifyHandler(this.OnJobCompleted), models, supportProfile, true);
    // The job must be the active view before it starts. From then on RefreshControls returns early
    // and the generate button cancels.
    AppSettings.SetActiveView(job);
    job.Start(optionA, optionB, optionC);
    AppSettings.RefreshSceneViews(false);
    this.generateButton.SetText(ResourceStrings2.Cancel());
    this.SetControlsEnabled(false);
    this.statusLabel.SetText(string.Empty);
    // Resets the progress bar to 0 using the same setter that OnProgress drives.
    this.progressBar.Spacing(0);
  }

  /// <summary>
  /// Tears down the finished job and restores the idle UI, with every step run inside Profiler.Run.
  /// </summary>
  private void OnJobCompleted(bool success, string message)
  {
    Profiler.Run((Action) (() =>
    {
      AppSettings.GetActiveView()?.PublishCommands(message);
      AppSettings.GetActiveView()?.Dispose();
      // The active view must be cleared before RefreshControls, which returns early while a job is
      // set.
      AppSettings.SetActiveView(null);
      AppSettings.ResetTool();
      this.RefreshControls();
      EventBus.Instance().Register<ChangedMessage>(new ChangedMessage());
      this.SetControlsEnabled(true);
    }));
  }

  /// <summary>
  /// Switches between the running state (enabled false) and the idle state. Progress and status are
  /// shown only while the controls are disabled.
  /// </summary>
  private void SetControlsEnabled(bool enabled)
  {
    this.progressBar.SetVisible(!enabled);
    this.statusLabel.SetVisible(!enabled);
    this.selectiveButton.SetEnabled(enabled);
    this.removeButton.SetEnabled(enabled);
    this.applyButton.SetEnabled(enabled);
    this.refreshButton.SetEnabled(enabled);
    this.actionButton.SetEnabled(enabled);
    this.reloadProfileButton.SetEnabled(enabled);
    // Saving additionally needs an editable profile.
    this.saveProfileButton.SetEnabled(enabled && AppSettings.CanEditSupportProfile());
    this.createProfileButton.SetEnabled(enabled);
    if (enabled)
      this.generateButton.SetImage(TypeHelper.GetIcon(typeof (PreviewPolylinePainter), new int?()));
    else
      this.generateButton.SetImage(TypeHelper.GetIcon(typeof (ToggleSwitch), new int?()));
  }

  /// <summary>
  /// Enables or disables the placement, tip, structure and foot sections together.
  /// </summary>
  private void SetSectionsEnabled(bool enabled)
  {
    this.placementSection.SetEnabled(enabled);
    this.tipSection.SetEnabled(enabled);
    this.structureSection.SetEnabled(enabled);
    this.footSection.SetEnabled(enabled);
  }

  private void OnProgress(string text, int percent, int maximum, string stage)
  {
    Profiler.Run((Action) (() =>
    {
      // Pads to 100 characters. PadRight leaves longer text unchanged.
      this.statusLabel.SetText(text.PadRight(100));
      // Clamps the percentage to 0..100, so 130 shows as 100 and -5 as 0.
      this.progressBar.Spacing(MathUtil.Clamp(percent, 0, 100));
    }));
  }

  /// <summary>
  /// Copies each large-lattice profile field into its input, then derives both spacing inputs.
  /// Spacing itself is never read from the profile.
  /// </summary>
  private void LoadFromProfile(SupportProfile profile)
  {
    this.densityInput.SetFirstIndex(profile.SupportLargeLatticeSettings.Density);
    // The stored critical angle is cast to int for the index setter.
    this.criticalAngleInput.SetFirstIndex((int) profile.SupportLargeLatticeSettings.CriticalAngle);
    this.pointPlacementInput.SetValue(profile.SupportLargeLatticeSettings.PointPlacement);
    this.pointSamplingInput.SetValue(profile.SupportLargeLatticeSettings.PointSampling);
    this.creaseOffsetToggle.IsChecked(profile.SupportLargeLatticeSettings.CreaseOffset);
    this.creaseOffsetAmountInput.Ratio(profile.SupportLargeLatticeSettings.CreaseOffsetAmount);
    this.placeAboveBaseToggle.IsChecked(profile.SupportLargeLatticeSettings.PlaceAboveBase);
    this.placeAboveBaseAmountInput.Ratio(profile.SupportLargeLatticeSettings.PlaceAboveBaseAmount);
    this.tipBeamDiameterInput.Ratio(profile.SupportLargeLatticeSettings.TipBeamDiameter);
    this.tipContactDepthInput.Ratio(profile.SupportLargeLatticeSettings.TipContactDepth);
    this.diameterTopInput.Ratio(profile.SupportLargeLatticeSettings.DiameterTop);
    this.topBeamLengthInput.Ratio(profile.SupportLargeLatticeSettings.TopBeamLength);
    this.structureTypeInput.SetValue(profile.SupportLargeLatticeSettings.StructureType);
    this.columnThicknessInput.Ratio(profile.SupportLargeLatticeSettings.ColumnThickness);
    this.latticeSpacingInput.Ratio(profile.SupportLargeLatticeSettings.LatticeSpacing);
    this.extraVerticalStiffnessInput.Ratio(profile.SupportLargeLatticeSettings.ExtraVerticalStiffness);
    this.maxVerticalUnsupportedHeightInput.Level(profile.SupportLargeLatticeSettings.MaxVerticalUnsupportedHeight);
    this.preventOutsidePlatformToggle.IsChecked(profile.SupportLargeLatticeSettings.PreventGenerationOutsidePlatform);
    this.minimizeInternalSupportsToggle.IsChecked(profile.SupportLargeLatticeSettings.MinimizeInternalSupports);
    this.sectionsToggle.IsChecked(profile.SupportLargeLatticeSettings.Sections);
    this.xSectionsInput.Level(profile.SupportLargeLatticeSettings.XSections);
    this.ySectionsInput.Level(profile.SupportLargeLatticeSettings.YSections);
    this.diameterFootTopInput.Ratio(profile.SupportLargeLatticeSettings.DiameterFootTop);
    this.diameterFootBottomInput.Ratio(profile.SupportLargeLatticeSettings.DiameterFootBottom);
    this.footHeightInput.Ratio(profile.SupportLargeLatticeSettings.FootHeight);
    this.UpdateDerivedSpacing();
  }

  /// <summary>
  /// spacing = 4 × diameterTop / (density / 100). For example, diameter 0.5 and density 50 give 4 ×
  /// 0.5 / 0.5 = 4. A density of 0 makes the float division give infinity.
  /// </summary>
  public void UpdateDerivedSpacing()
  {
    float num1 = 4f;
    this.spacingInput.Ratio(num1 * this.diameterTopInput.Ratio() / (this.densityInput.GetFirstIndex() / 100f));
    // The sample spacing gets the same value, so the two stay equal after any density or diameter
    // change.
    this.sampleSpacingInput.Ratio(4f * this.diameterTopInput.Ratio() / (this.densityInput.GetFirstIndex() / 100f));
  }

  /// <summary>
  /// Inverse of UpdateDerivedSpacing: density = 100 × 4 × diameterTop / spacing, truncated toward
  /// zero. For example, diameter 0.5 and spacing 3 give 66.67, stored as 66.
  /// </summary>
  public void UpdateDensityFromSpacing()
  {
    float num1 = 100f;
    float num2 = 4f;
    float num3 = num2 * this.diameterTopInput.Ratio() / this.spacingInput.Ratio();
    int num4 = (int) (num1 * num3);
    this.densityInput.SetFirstIndex(num4);
  }

  /// <summary>
  /// Mirror of LoadFromProfile. It writes every input into the given profile, and the caller
  /// decides whether that profile is the live one or a duplicate.
  /// </summary>
  public void SaveToProfile(SupportProfile profile)
  {
    profile.SupportLargeLatticeSettings.Density = this.densityInput.GetFirstIndex();
    profile.SupportLargeLatticeSettings.CriticalAngle = this.criticalAngleInput.GetFirstIndex();
    profile.SupportLargeLatticeSettings.PointPlacement = this.pointPlacementInput.GetValue();
    profile.SupportLargeLatticeSettings.PointSampling = this.pointSamplingInput.GetValue();
    profile.SupportLargeLatticeSettings.CreaseOffset = this.creaseOffsetToggle.IsChecked();
    profile.SupportLargeLatticeSettings.CreaseOffsetAmount = this.creaseOffsetAmountInput.Ratio();
    profile.SupportLargeLatticeSettings.PlaceAboveBase = this.placeAboveBaseToggle.IsChecked();
    profile.SupportLargeLatticeSettings.PlaceAboveBaseAmount = this.placeAboveBaseAmountInput.Ratio();
    profile.SupportLargeLatticeSettings.TipBeamDiameter = this.tipBeamDiameterInput.Ratio();
    profile.SupportLargeLatticeSettings.TipContactDepth = this.tipContactDepthInput.Ratio();
    profile.SupportLargeLatticeSettings.DiameterTop = this.diameterTopInput.Ratio();
    profile.SupportLargeLatticeSettings.TopBeamLength = this.topBeamLengthInput.Ratio();
    profile.SupportLargeLatticeSettings.StructureType = this.structureTypeInput.GetValue();
    profile.SupportLargeLatticeSettings.ColumnThickness = this.columnThicknessInput.Ratio();
    profile.SupportLargeLatticeSettings.LatticeSpacing = this.latticeSpacingInput.Ratio();
    profile.SupportLargeLatticeSettings.ExtraVerticalStiffness = this.extraVerticalStiffnessInput.Ratio();
    profile.SupportLargeLatticeSettings.MaxVerticalUnsupportedHeight = this.maxVerticalUnsupportedHeightInput.Level();
    profile.SupportLargeLatticeSettings.PreventGenerationOutsidePlatform = this.preventOutsidePlatformToggle.IsChecked();
    profile.SupportLargeLatticeSettings.MinimizeInternalSupports = this.minimizeInternalSupportsToggle.IsChecked();
    profile.SupportLargeLatticeSettings.Sections = this.sectionsToggle.IsChecked();
    profile.SupportLargeLatticeSettings.XSections = this.xSectionsInput.Level();
    profile.SupportLargeLatticeSettings.YSections = this.ySectionsInput.Level();
    profile.SupportLargeLatticeSettings.DiameterFootTop = this.diameterFootTopInput.Ratio();
    profile.SupportLargeLatticeSettings.DiameterFootBottom = this.diameterFootBottomInput.Ratio();
    profile.SupportLargeLatticeSettings.FootHeight = this.footHeightInput.Ratio();
  }

  /// <summary>
  /// Reads the critical-angle index inside Profiler.Run through a captured local that starts at 0.
  /// </summary>
  public float ReadCriticalAngle()
  {
    float number = 0.0f;
    Profiler.Run((Action) (() => number = this.criticalAngleInput.GetFirstIndex()));
    return number;
  }

  /// <summary>
  /// Returns an empty list when there are no active models. Otherwise it returns the selected
  /// models if any, else all active models when select-all-by-default is on, else an empty list.
  /// </summary>
  private List<RenderContext> GetTargetModels()
  {
    if (AppSettings.CountActiveModels() == 0)
      return new List<RenderContext>();
    if (AppSettings.CountRegularModels() > 0)
      return AppSettings.GetRegularModels();
    return AppSettings.GetSettings().SupportingSelectAllByDefault ? AppSettings.GetActiveModels() : new List<RenderContext>();
  }

  /// <summary>
  /// Does nothing while a job is active, so the running state set by SetControlsEnabled is kept.
  /// isUpdating is raised meanwhile so the guarded input handlers ignore changes.
  /// </summary>
  protected override void RefreshControls()
  {
    if (AppSettings.GetActiveView() != null)
      return;
    this.isUpdating = true;
    Profiler.Run((Action) (() =>
    {
      List<RenderContext> models = this.GetTargetModels();
      this.xSectionsInput.SetEnabled(this.sectionsToggle.IsChecked());
      this.ySectionsInput.SetEnabled(this.sectionsToggle.IsChecked());
      this.placeAboveBaseAmountInput.SetEnabled(this.placeAboveBaseToggle.IsChecked());
      this.creaseOffsetAmountInput.SetEnabled(this.creaseOffsetToggle.IsChecked());
      // Labels use the selected-models wording when a selection exists or select-all-by-default is
      // off, and the all-models wording otherwise.
      if (AppSettings.CountRegularModels() > 0 || !AppSettings.GetSettings().SupportingSelectAllByDefault)
      {
        this.generateButton.SetText(ResourceStrings2.GenerateSelected());
        this.selectiveButton.SetText(ResourceStrings2.SelectAreaSelected());
        this.removeButton.SetText(ResourceStrings2.RemoveSelected());
      }
      else
      {
        this.generateButton.SetText(ResourceStrings2.GenerateAll());
        this.selectiveButton.SetText(ResourceStrings2.SelectAreaAll());
        this.removeButton.SetText(ResourceStrings2.RemoveAll());
      }
      this.refreshButton.SetText(ResourceStrings2.RefreshSupports());
      // In selection-tool mode only generate stays enabled, relabelled Continue. The action button
      // becomes Cancel, and profile buttons and sections are locked.
      if (AppSettings.IsToolOfType(typeof (ObjectSelectionTask)))
      {
        this.removeButton.SetEnabled(false);
        this.generateButton.SetEnabled(true);
        this.generateButton.SetText(ResourceStrings2.Continue());
        this.selectiveButton.SetEnabled(false);
        this.applyButton.SetEnabled(false);
        this.regenerateLockedButton.SetEnabled(false);
        this.refreshButton.SetEnabled(false);
        this.actionButton.SetText(ResourceStrings2.Cancel());
        this.actionButton.SetToolTip(ResourceStrings2.CancelToolTip());
        this.saveProfileButton.SetEnabled(false);
        this.createProfileButton.SetEnabled(false);
        this.reloadProfileButton.SetEnabled(false);
        this.SetSectionsEnabled(false);
      }
      else if (AppSettings.IsToolOfType(typeof (SupportRefreshTool)))
      {
        // In refresh-tool mode apply and refresh also stay enabled, with refresh relabelled Apply.
        this.removeButton.SetEnabled(false);
        this.generateButton.SetEnabled(true);
        this.generateButton.SetText(ResourceStrings2.Continue());
        this.selectiveButton.SetEnabled(false);
        this.applyButton.SetEnabled(true);
        this.regenerateLockedButton.SetEnabled(false);
        this.refreshButton.SetEnabled(true);
        this.refreshButton.SetText(ResourceStrings2.Apply());
        this.actionButton.SetText(ResourceStrings2.Cancel());
        this.actionButton.SetToolTip(ResourceStrings2.CancelToolTip());
        this.saveProfileButton.SetEnabled(false);
        this.createProfileButton.SetEnabled(false);
        this.reloadProfileButton.SetEnabled(false);
        this.SetSectionsEnabled(false);
      }
      else
      {
        // Idle mode: sections are unlocked and the profile buttons return to their normal state.
        this.SetSectionsEnabled(true);
        this.actionButton.SetText(ResourceStrings2.MainAction());
        this.actionButton.SetToolTip(ResourceStrings2.MainActionToolTip());
        this.saveProfileButton.SetEnabled(AppSettings.CanEditSupportProfile());
        this.createProfileButton.SetEnabled(true);
        this.reloadProfileButton.SetEnabled(true);
        // With no target models, every action button is disabled.
        if (models.Count == 0)
        {
          this.removeButton.SetEnabled(false);
          this.selectiveButton.SetEnabled(false);
          this.generateButton.SetEnabled(false);
          this.refreshButton.SetEnabled(false);
          this.applyButton.SetEnabled(false);
          this.regenerateLockedButton.SetEnabled(false);
        }
        else
        {
          this.removeButton.SetEnabled(true);
          this.generateButton.SetEnabled(true);
          // Selective and refresh need at least one target model with an overlay. Apply and
          // regenerate-locked start disabled, and OnSelectionChanged can enable regenerate-locked.
          this.selectiveButton.SetEnabled(models.Count<RenderContext>(m => m.overlay != null) > 0);
          this.refreshButton.SetEnabled(models.Count<RenderContext>(m => m.overlay != null) > 0);
          this.applyButton.SetEnabled(false);
          this.regenerateLockedButton.SetEnabled(false);
        }
      }
    }));
    this.isUpdating = false;
  }

  protected override void OnSecondaryChanged(object sender, EventArgs e)
  {
    // Dispatches by active tool. Under the selection tool it restarts selection. Under the refresh
    // tool it runs selection and then refresh, so the refresh tool is set last and pendingModels
    // is refilled twice. Otherwise it generates.
    if (AppSettings.IsToolOfType(typeof (ObjectSelectionTask)))
      this.OnSelectiveClicked(sender, e);
    else if (AppSettings.IsToolOfType(typeof (SupportRefreshTool)))
    {
      this.OnSelectiveClicked(sender, e);
      this.OnRefreshClicked(sender, e);
    }
    else
      this.OnGenerateClicked(sender, e);
  }

  public override void Dispose()
  {
    // pendingModels is cleared before base disposal.
    this.pendingModels.Clear();
    base.Dispose();
  }

  /// <summary>
  /// Re-evaluates the controls so the above-base amount input follows its toggle.
  /// </summary>
  private void OnPlaceAboveBaseToggled(object sender, EventArgs e) => this.RefreshControls();
}
