/*
 * A nesting settings page that gathers margin, algorithm, origin, part order, rotation and area
 * options, turns them into a NestingSettings object and starts a nesting run through
 * AppHost.NestingRunner. Nest areas live on the machine's nestareas list. SaveNestAreas copies the
 * enabled ones into NestAreaBuilder, and it runs on every RefreshView. Area edits that can be
 * undone go through SceneState.undoHistory, and the ChangeEvent subscription brings the list back
 * in step afterwards. The rectangle and polygon tools install a ConfirmDialog as the scene tool
 * and draw a live preview from the grid tips. They disable the panel until the dialog confirms or
 * cancels.
 */
using SkiaSharp;

internal sealed class NestingPanel2 : ProgressPageBase
{
  /// <summary>
  /// Fixed for the panel's lifetime. It decides whether the Areas page is built and which branch
  /// SaveNestAreas and RefreshAreaList take.
  /// </summary>
  private bool useMultipleAreas;
  private IFrameSettings generalFrame;
  private IFloatSettings marginInput;
  private IFloatSettings borderInput;
  private CheckBoxInput customAnglesCheck;
  private CheckBoxInput overlapBasePlatesCheck;
  private CheckBoxInput partInPartCheck;
  private CheckBoxInput nestAroundHolesCheck;
  private EnumSelector<FCore.pelleria.NestAlgoritm> algorithmSelector;
  private EnumSelector<FCore.pelleria.NestOrigin> originSelector;
  private EnumSelector<FCore.pelleria.NestingPartOrder> partOrderSelector;
  private IFloatSettings rotationCountInput;
  private IOptionItem customAnglesInput;
  private IFrameSettings optionsFrame;
  /// <summary>
  /// Set while UpdateSelectionDetails fills the edit fields from the selection. While it is set,
  /// ApplyAreaEdits returns without writing anything back.
  /// </summary>
  private bool isUpdatingSelection;
  private IDocumentStore documentView;
  private LabelControl selectedAreaLabel;
  private IFrameSettings areasFrame;
  private IOptionItem areaNameInput;
  private IColorTarget areaColorPicker;
  private CheckBoxInput areaEnabledCheck;
  private Button2 applyAreaButton;
  private IListHolder<FCore.pelleria.public_objects.NestArea> areaList;
  private Button2 addDefaultAreaButton;
  private Button2 drawPolygonButton;
  private Button2 drawRectangleButton;
  private Button2 deleteAreasButton;
  /// <summary>
  /// Filled by ParseRotationAngles and handed to the runner as CustomRotationAngles.
  /// OnSaveRequested replaces it with a new list before each run.
  /// </summary>
  private System.Collections.Generic.List<float> rotationAngles;
  /// <summary>
  /// Starts red and becomes a new random dark color each time a draw tool opens. Both the preview
  /// lines and the confirmed area use it.
  /// </summary>
  protected SkiaSharp.SKColor areaColor;

  /// <param name="multipleAreas">
  /// True lets the user keep several platform areas (the area list and its tools are shown);
  /// false nests on one area built from the machine and the border width.
  /// </param>
  public NestingPanel2(IToolItem window, bool multipleAreas)
    : base(window, "Nesting", typeof(SixRegionLayout))
  {
    this.useMultipleAreas = multipleAreas;
    this.rotationAngles = new System.Collections.Generic.List<float>();
    this.areaColor = SkiaSharp.SKColors.Red;
    this.InitializeUI();
    // Each subscription is keyed by this panel's instance id.
    MessageBus.GetInstance().Subscribe<ChangedMessage2>(new System.Action<ChangedMessage2>(this.OnChanged), this.GetInstanceId());
    MessageBus.GetInstance().Subscribe<ModelUnloadedMessage>(new System.Action<ModelUnloadedMessage>(this.OnModelUnloaded), this.GetInstanceId());
    // An area added or removed (its editor publishes ChangeEvent) is listed again.
    MessageBus.GetInstance().Subscribe<ChangeEvent>(new System.Action<ChangeEvent>(this.OnAreasChanged), this.GetInstanceId());
    // The view's refresh saves the default area first, so the list starts with it.
    this.RefreshView();
    this.RefreshAreaList();
  }

  /// <summary>
  /// The settings group (margin, border, algorithm, origin, part order, rotations and the part
  /// options) above the area group (list, edit fields and the area tools), then the run buttons.
  /// </summary>
  protected override void BuildLayout()
  {
    // The sliders take a name, a default, a minimum, a maximum, a step and a unit. For example,
    // margin and border default to 2 mm within 0 to 100 mm in 0.1 steps, and the rotation count
    // defaults to 4 within 1 to 360.
    this.InitializeControls(true);
    ControlFactory f = AppStartup.Controls;
    this.marginInput = f.CreateSlider("NestMargin", 2f, 0f, 100f, 0.1f, "mm");
    this.borderInput = f.CreateSlider("NestBorder", 2f, 0f, 100f, 0.1f, "mm");
    this.algorithmSelector = f.CreateEnumSelector<FCore.pelleria.NestAlgoritm>("NestAlgorithm", string.Empty);
    this.originSelector = f.CreateEnumSelector<FCore.pelleria.NestOrigin>("NestOrigin", string.Empty);
    this.partOrderSelector = f.CreateEnumSelector<FCore.pelleria.NestingPartOrder>("NestPartOrder", string.Empty);
    this.rotationCountInput = f.CreateSlider("NestRotationCount", 4f, 1f, 360f, 1f, "-");
    this.customAnglesCheck = f.CreateCheckBox("NestUseCustomAngles", "Custom angles");
    this.customAnglesInput = f.CreateNamedItem("NestCustomAngles", "0,90,180,270");
    this.overlapBasePlatesCheck = f.CreateCheckBox("NestOverlapBasePlates", "Overlap base plates");
    this.partInPartCheck = f.CreateCheckBox("NestPartInPart", "Part in part");
    this.nestAroundHolesCheck = f.CreateCheckBox("NestAroundHoles", "Nest around holes in the platform");
    // Each frame is given a single 100 column, and each ApplyValues call adds one control to it.
    this.generalFrame = f.CreateFrame(null);
    this.generalFrame.SetValues(new float[] { 100f });
    this.generalFrame.ApplyValues(new object[] { this.marginInput });
    this.generalFrame.ApplyValues(new object[] { this.borderInput });
    this.generalFrame.ApplyValues(new object[] { this.algorithmSelector });
    this.generalFrame.ApplyValues(new object[] { this.originSelector });
    this.generalFrame.ApplyValues(new object[] { this.partOrderSelector });
    this.generalFrame.ApplyValues(new object[] { this.rotationCountInput });
    this.generalFrame.ApplyValues(new object[] { this.customAnglesCheck });
    this.generalFrame.ApplyValues(new object[] { this.customAnglesInput });
    this.optionsFrame = f.CreateFrame(null);
    this.optionsFrame.SetValues(new float[] { 100f });
    this.optionsFrame.ApplyValues(new object[] { this.overlapBasePlatesCheck });
    this.optionsFrame.ApplyValues(new object[] { this.partInPartCheck });
    this.optionsFrame.ApplyValues(new object[] { this.nestAroundHolesCheck });

    this.areaList = f.CreateList<FCore.pelleria.public_objects.NestArea>(18);
    this.areaNameInput = f.CreateNamedItem("NestAreaName", string.Empty);
    this.areaColorPicker = f.CreateColorItem("NestAreaColor", SkiaSharp.SKColors.Gray);
    this.areaEnabledCheck = f.CreateCheckBox("NestAreaEnabled", "Enabled");
    this.applyAreaButton = f.CreateButton(null, "Apply");
    this.addDefaultAreaButton = f.CreateButton(null, "Add area");
    this.drawPolygonButton = f.CreateButton(null, "Draw polygon");
    this.drawRectangleButton = f.CreateButton(null, "Draw rectangle");
    this.deleteAreasButton = f.CreateButton(null, "Delete");
    this.selectedAreaLabel = f.CreateGroup(LocalizedStrings.LocalizedText2032523580());
    IFrameSettings selectedFrame = f.CreateFrame(null);
    selectedFrame.SetValues(new float[] { 100f });
    selectedFrame.ApplyValues(new object[] { this.areaNameInput });
    selectedFrame.ApplyValues(new object[] { this.areaColorPicker });
    selectedFrame.ApplyValues(new object[] { this.areaEnabledCheck });
    selectedFrame.ApplyValues(new object[] { this.applyAreaButton });
    this.selectedAreaLabel.SetContent(selectedFrame);
    this.areasFrame = f.CreateFrame(null);
    // Four equal 25 shares, one for each of the four area tool buttons passed together on the next
    // line.
    this.areasFrame.SetValues(new float[] { 25f, 25f, 25f, 25f });
    this.areasFrame.ApplyValues(new object[] { this.addDefaultAreaButton, this.drawRectangleButton, this.drawPolygonButton, this.deleteAreasButton });

    this.documentView = f.CreateDefaultItem();
    this.documentView.SaveNode("Settings", "Settings", this.generalFrame, true, null);
    this.documentView.SaveNode("Options", "Options", this.optionsFrame, false, null);
    // The area page is only built in multiple-area mode, so single-area mode never shows the list,
    // the edit fields or the area tools.
    if (this.useMultipleAreas)
    {
      IFrameSettings areaPage = f.CreateFrame(null);
      areaPage.SetValues(new float[] { 100f });
      areaPage.ApplyValues(new object[] { this.areaList });
      areaPage.ApplyValues(new object[] { this.areasFrame });
      areaPage.ApplyValues(new object[] { this.selectedAreaLabel });
      this.documentView.SaveNode("Areas", "Areas", areaPage, false, null);
    }
    this.Owner.AddItems(new IPersistable[] { this.documentView, this.tableLayout });
  }

  protected override void OnInitializeLayout()
  {
    this.borderInput.AddChanged(new System.EventHandler(this.OnBorderChanged));
    // Toggling custom angles only needs a refresh, because RefreshView decides whether the angle
    // text or the rotation count slider is shown.
    this.customAnglesCheck.AddCheckedChanged(new System.EventHandler((sender, e) => this.RefreshView()));
    this.algorithmSelector.AddSelectionChanged(new System.EventHandler(this.OnAlgorithmChanged));
    // Expanding a list entry passes that entry as the sender, and OnAreaOpened casts it to a
    // NestArea. A change of selection in the list refreshes the edit fields and the delete button.
    this.areaList.AddExpanded(new System.EventHandler(this.OnAreaOpened));
    this.areaList.AddStarted((System.EventHandler) ((sender, e) => this.UpdateSelectionDetails()));
    this.deleteAreasButton.AddClick(new System.EventHandler(this.OnDeleteClicked));
    this.drawRectangleButton.AddClick((System.EventHandler) ((sender, e) => this.AddPartFromSelection()));
    this.drawPolygonButton.AddClick((System.EventHandler) ((sender, e) => this.DrawBoundary()));
    this.addDefaultAreaButton.AddClick(new System.EventHandler(this.OnAddAreaClicked));
    this.applyAreaButton.AddClick((System.EventHandler) ((sender, e) => this.ApplyAreaEdits()));
  }

  private void OnAreaOpened(object sender, System.EventArgs e)
  {
    // A null sender has no area to open, so the handler returns.
    if (sender == null)
      return;
    this.OpenAreaEditor((FCore.pelleria.public_objects.NestArea) sender);
  }

  private void OnSettingChanged(object sender, System.EventArgs e) => this.RefreshView();

  public bool ParseRotationAngles(string text)
  {
    // Empty or null text counts as success and leaves the current list untouched.
    if (string.IsNullOrEmpty(text))
      return true;
    string[] parts = text.Split(',');
    // A non-empty text always starts a new list. Each comma-separated part is parsed with
    // float.TryParse in the current culture. On the first part that fails it returns false and
    // keeps the values parsed so far, so "0,90,x" leaves [0, 90] and returns false.
    this.rotationAngles = new System.Collections.Generic.List<float>();
    foreach (string part in parts)
    {
      float result;
      if (!float.TryParse(part, out result))
        return false;
      this.rotationAngles.Add(result);
    }
    return true;
  }

  protected override void OnSaveRequested(object sender, System.EventArgs e)
  {
    // Emptied first because empty text parses as success without touching the list, so custom
    // angles then go out empty rather than as the previous values. A new list, so a running job
    // keeps the one it was handed.
    this.rotationAngles = new System.Collections.Generic.List<float>();
    // The run is refused with an error when the angle text does not parse, even if custom angles
    // are switched off.
    if (!this.ParseRotationAngles(this.customAnglesInput.GetTitle()))
    {
      AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032498746() + EncodedStringTable.LookupString(-2032513792) + this.customAnglesInput.GetTitle());
    }
    else
    {
      // Without at least one nest area in SceneState there is nowhere to place parts, so the run
      // stops with an error.
      if (SceneState.GetNestAreas() == null || SceneState.GetNestAreas().Count <= 0)
      {
        AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText243() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText200());
      }
      else
      {
        // When a job is already running, no new one starts and only the status is refreshed.
        if (!this.isBusy)
        {
          // The slider value is truncated to an int, so 4.0 gives 4 tries. With custom angles
          // switched on, the count is forced to 1.
          int rotationCount = (int) this.rotationCountInput.GetWidth();
          if (this.customAnglesCheck.IsChecked())
            rotationCount = 1;
          NestingSettings settings = new NestingSettings();
          settings.UseCustomAngles = this.customAnglesCheck.IsChecked();
          settings.RotationTryCount = rotationCount;
          settings.Origin = this.originSelector.GetSelectedValue();
          settings.Margin = this.marginInput.GetWidth();
          settings.OverlapBasePlates = this.overlapBasePlatesCheck.IsChecked();
          // Each area is converted to a point outline by NestAreaBuilder.ToPoints, in the order
          // SceneState returns them.
          foreach (FCore.pelleria.public_objects.NestArea nestArea in SceneState.GetNestAreas())
            settings.NestAreas.Add(NestAreaBuilder.ToPoints(nestArea));
          // The algorithm sets two flags. Rectangular gives irregular false and convex false.
          // Convex gives irregular true and convex true. Any other value gives irregular true and
          // convex false.
          settings.IrregularShapeNesting = this.algorithmSelector.GetSelectedValue() != FCore.pelleria.NestAlgoritm.Rectangular;
          settings.ConvexShapesOnly = this.algorithmSelector.GetSelectedValue() == FCore.pelleria.NestAlgoritm.Convex;
          settings.PartOrder = this.partOrderSelector.GetSelectedValue();
          settings.PlacePartInPart = this.partInPartCheck.IsChecked();
          settings.CustomRotationAngles = this.rotationAngles;
          settings.NestAroundHolesInPlatform = this.nestAroundHolesCheck.IsChecked();
          // Active objects and linked copies take priority. Only when there are none does the run
          // use the current selection, copied into new lists.
          if (SceneState.CountActiveLinkedCopies() + SceneState.CountActiveObjects() > 0)
          {
            settings.selectedParts = SceneState.GetActiveObjects();
            settings.linkedCopies = SceneState.GetActiveLinkedCopies();
          }
          else
          {
            settings.selectedParts = System.Linq.Enumerable.ToList<FCore.objects.ObjectGroup>((System.Collections.Generic.IEnumerable<FCore.objects.ObjectGroup>) SceneState.GetSelectedObjects());
            settings.linkedCopies = System.Linq.Enumerable.ToList<FCore.fobject.FLinkedCopy>((System.Collections.Generic.IEnumerable<FCore.fobject.FLinkedCopy>) SceneState.GetSelectedLinkedCopies());
          }
          // Progress begins before Run. If the runner reports BackgroundWorkStarted,
          // OnNestingFinished closes progress later; any other result clears the status at once.
          this.BeginProgress();
          if (AppHost.NestingRunner.Run(new LogCallback(this.ReportProgress), new ExportContext2(this.OnNestingFinished), settings, false) == CommandResult.BackgroundWorkStarted)
            return;
          this.SetStatus(null);
          return;
        }
        this.RefreshStatus();
      }
    }
  }

  private void OnNestingFinished(bool success, string name)
  {
    // The result message and this panel are packed into a PendingNameUpdate. ApplyPendingName then
    // runs through SelectionHelper.InvokeOnUiThread instead of directly in the callback.
    NestingPanel2.PendingNameUpdate update = new NestingPanel2.PendingNameUpdate();
    update.pendingName = name;
    update.Owner = this;
    SelectionHelper.InvokeOnUiThread(new System.Action(update.ApplyPendingName));
  }

  private void OnChanged(ChangedMessage2 message) => this.RefreshView();

  private void OnModelUnloaded(ModelUnloadedMessage message)
  {
    // After a model unload, the area list is rebuilt as well as the view, because the machine's
    // areas may have changed.
    this.RefreshView();
    this.RefreshAreaList();
  }

  public int CountSelectableObjects()
  {
    // Active objects plus active linked copies are counted first. Only when that sum is 0 does it
    // count the selected objects whose alignment is DisplayLayer.None, plus every selected linked
    // copy. For example, no active items, three selected objects of which two are None, and one
    // selected copy give 3.
    int num = SceneState.CountActiveObjects() + SceneState.CountActiveLinkedCopies();
    return num <= 0 ? System.Linq.Enumerable.Count<FCore.objects.ObjectGroup>((System.Collections.Generic.IEnumerable<FCore.objects.ObjectGroup>) SceneState.GetSelectedObjects(), NestingPanel2.PredicateCache.unassignedFilter ?? (NestingPanel2.PredicateCache.unassignedFilter = new System.Func<FCore.objects.ObjectGroup, bool>(NestingPanel2.PredicateCache.Instance.IsUnassigned))) + SceneState.GetSelectedLinkedCopies().Count : num;
  }

  protected void SaveNestAreas()
  {
    // In single-area mode the builder gets one area, made from the machine and the current border
    // width, so a border change takes effect on the next refresh.
    if (!this.useMultipleAreas)
    {
      NestAreaBuilder.SaveNestArea(NestAreaBuilder.CreateNestArea(SceneState.GetMachine(), this.borderInput.GetWidth()));
    }
    else
    {
      // In multiple-area mode the machine's list is created if it is null and seeded with one
      // default area if it is empty, so there is always at least one area to nest on.
      if (SceneState.GetMachine().nestareas == null)
        SceneState.GetMachine().nestareas = new System.Collections.Generic.List<FCore.pelleria.public_objects.NestArea>();
      if (SceneState.GetMachine().nestareas.Count == 0)
        SceneState.GetMachine().nestareas.Add(NestAreaBuilder.CreateNestArea(SceneState.GetMachine(), this.borderInput.GetWidth()));
      // The builder is cleared and then refilled with only the enabled areas. Disabled areas stay
      // on the machine but are not nested on.
      NestAreaBuilder.ClearNestAreas();
      foreach (FCore.pelleria.public_objects.NestArea nestArea in System.Linq.Enumerable.Where<FCore.pelleria.public_objects.NestArea>((System.Collections.Generic.IEnumerable<FCore.pelleria.public_objects.NestArea>) SceneState.GetMachine().nestareas, NestingPanel2.PredicateCache.enabledFilter ?? (NestingPanel2.PredicateCache.enabledFilter = new System.Func<FCore.pelleria.public_objects.NestArea, bool>(NestingPanel2.PredicateCache.Instance.IsEnabledArea))))
        NestAreaBuilder.AddNestArea(nestArea);
      MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, true, false, true));
    }
  }

  protected void RefreshAreaList()
  {
    if (!this.useMultipleAreas)
      return;
    // Reset empties the list, and it is then refilled from the machine. Each entry shows an 18 by
    // 18 icon in the area's color, the area's name and its Enabled value as text.
    this.areaList.Reset();
    foreach (FCore.pelleria.public_objects.NestArea nestArea in SceneState.GetMachine().nestareas)
    {
      SkiaSharp.SKBitmap skBitmap = DrawingHelpers.CreateShapeIcon(DrawingHelpers.ParseColor(nestArea.Color), 18, 18, false);
      this.areaList.Apply(nestArea, skBitmap, nestArea.Name, new string[] { nestArea.Enabled.ToString() });
    }
    this.UpdateSelectionDetails();
  }

  protected void UpdateSelectionDetails()
  {
    // Delete is active only when at least one area is selected and at least one area would be
    // left. For example, selecting 2 of 3 enables it, while selecting all 3 disables it.
    this.deleteAreasButton.SetActive(this.areaList.GetList().Count > 0 && this.areaList.GetList().Count < SceneState.GetMachine().nestareas.Count);
    // Each machine area's Selected flag is set to match the list selection, and an OptionFlags
    // message is then published.
    foreach (FCore.pelleria.public_objects.NestArea nestArea in SceneState.GetMachine().nestareas)
      nestArea.Selected = this.areaList.GetList().Contains(nestArea);
    MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, true, false, true));
    this.isUpdatingSelection = true;
    // The edit fields load from the selection only when exactly one area is selected. Otherwise
    // the group is hidden and the fields are reset to a placeholder name, unchecked and gray.
    if (this.areaList.GetList().Count == 1)
    {
      this.selectedAreaLabel.SetActive(true);
      this.areaNameInput.SetTitle(this.areaList.GetList()[0].Name);
      this.selectedAreaLabel.SetTitle(LocalizedStrings.LocalizedText2032523580() + EncodedStringTable.LookupString(-2032513257) + this.areaNameInput.GetTitle());
      this.areaEnabledCheck.SetChecked(this.areaList.GetList()[0].Enabled);
      this.areaColorPicker.SetColor(DrawingHelpers.ParseColor(this.areaList.GetList()[0].Color));
    }
    else
    {
      this.selectedAreaLabel.SetTitle(LocalizedStrings.LocalizedText2032523580());
      this.selectedAreaLabel.SetActive(false);
      this.areaNameInput.SetTitle(LocalizedStrings.LocalizedText0652());
      this.areaEnabledCheck.SetChecked(false);
      this.areaColorPicker.SetColor(SkiaSharp.SKColors.Gray);
    }
    this.isUpdatingSelection = false;
  }

  protected void ApplyAreaEdits()
  {
    // Edits apply only to a single selected area, and never while UpdateSelectionDetails is
    // filling the fields.
    if (this.isUpdatingSelection || this.areaList.GetList().Count != 1)
      return;
    // The area's position on the machine is taken before the list is rebuilt, because
    // RefreshAreaList resets the list. That position is then passed to SetCount.
    int index = SceneState.GetMachine().nestareas.IndexOf(this.areaList.GetList()[0]);
    this.areaList.GetList()[0].Name = this.areaNameInput.GetTitle();
    this.areaList.GetList()[0].Enabled = this.areaEnabledCheck.IsChecked();
    // The color is stored as the text form of the picker's color.
    this.areaList.GetList()[0].Color = this.areaColorPicker.GetColor().ToString();
    this.RefreshAreaList();
    this.RefreshView();
    this.areaList.SetCount(index);
  }

  protected void DeleteSelectedAreas()
  {
    if (!AppStartup.GetErrorLogger().Confirm(LocalizedStrings.DeleteAreasQuestion(), LocalizedStrings.DeleteAreasTitle()))
      return;
    // All selected areas are wrapped as NestAreaEditor children of one CompositeGroup, so they are
    // deleted in a single undo step. Nothing is executed when nothing was selected.
    CompositeGroup group = new CompositeGroup();
    foreach (FCore.pelleria.public_objects.NestArea area in this.areaList.GetList())
      group.AddChild(new NestAreaEditor(area, SceneState.GetMachine()));
    if (!group.HasChildren())
      return;
    SceneState.undoHistory.Execute(group, false);
  }

  protected void OpenAreaEditor(FCore.pelleria.public_objects.NestArea area) => AppHost.AreaDialog.Show();

  protected void AddPartFromSelection()
  {
    ConfirmDialog dialog = new ConfirmDialog(LocalizedStrings.DrawRectangleHint(), (System.Action) (() =>
    {
      // The first tip is one corner and the second tip the opposite corner. The other two corners
      // mix their X and Y at the first tip's Z. For example, tips (0,0) and (10,5) give (0,0),
      // (10,0), (10,5), (0,5).
      Vector33 corner1 = AppStartup.GetMainWindow().SceneView.grid3D.Tips[0].Position;
      Vector33 corner3 = AppStartup.GetMainWindow().SceneView.grid3D.Tips[1].Position;
      Vector33 corner2 = new Vector33(corner3.X, corner1.Y, corner1.Z);
      Vector33 corner4 = new Vector33(corner1.X, corner3.Y, corner1.Z);
      System.Collections.Generic.List<Vector22> outline = new System.Collections.Generic.List<Vector22>()
      {
        corner1.ToVector2(),
        corner2.ToVector2(),
        corner3.ToVector2(),
        corner4.ToVector2()
      };
      // The outline is reversed when needed, so the area is always stored counterclockwise
      // whichever way the rectangle was dragged.
      if (!GeometryHelpers2.IsCounterClockwise(outline))
        outline.Reverse();
      FCore.pelleria.public_objects.NestArea area = NestAreaBuilder.CreatePolygonArea(LocalizedStrings.LocalizedText1452(), true, outline);
      area.Color = DrawingHelpers.ToHexString(this.areaColor);
      // The area is added through the undo history, and the tool is then reset and the panel
      // enabled again.
      SceneState.undoHistory.Execute(new NestAreaItem(area, SceneState.GetMachine()), false);
      SceneState.ResetTool();
      this.SetControlsEnabled(true);
    }), new System.Action(this.CancelAndRefresh), true, 2);
    // The color is chosen after the dialog is built but before it confirms. The confirm lambda
    // reads the field, so the saved area matches the preview color.
    this.areaColor = DrawingHelpers.RandomDarkColor();
    // The rectangle preview is combined with the dialog's existing update action rather than
    // replacing it, so both run on each update.
    dialog.SetUpdateAction((System.Action<UpdateArgs>) System.Delegate.Combine((System.Delegate) dialog.GetUpdateAction(), (System.Delegate) new System.Action<UpdateArgs>(this.DrawRectanglePreview)));
    SceneState.SetTool(dialog, false);
    // The panel stays disabled until the dialog confirms or CancelAndRefresh runs.
    this.SetControlsEnabled(false);
  }

  public void AddRedArea()
  {
    // The new area is built the same way as the single-area default, from the machine and the
    // border width, but colored red. It is added as one undo step.
    FCore.pelleria.public_objects.NestArea nestArea = NestAreaBuilder.CreateNestArea(SceneState.GetMachine(), this.borderInput.GetWidth());
    nestArea.Color = DrawingHelpers.ToHexString(SkiaSharp.SKColors.Red);
    SceneState.undoHistory.Execute(new NestAreaItem(nestArea, SceneState.GetMachine()), false);
  }

  public void AddAreaFromAllParts()
  {
    // Every grid tip becomes a 2D outline point in the order the tips were placed.
    System.Collections.Generic.List<Vector22> outline = System.Linq.Enumerable.ToList<Vector22>(System.Linq.Enumerable.Select<HelperTip, Vector22>((System.Collections.Generic.IEnumerable<HelperTip>) AppStartup.GetMainWindow().SceneView.grid3D.Tips, NestingPanel2.PredicateCache.tipToPoint ?? (NestingPanel2.PredicateCache.tipToPoint = (System.Func<HelperTip, Vector22>) (tip => tip.Position.ToVector2()))));
    if (!GeometryHelpers2.IsCounterClockwise(outline))
      outline.Reverse();
    FCore.pelleria.public_objects.NestArea area = NestAreaBuilder.CreatePolygonArea(LocalizedStrings.LocalizedText0872(), true, outline);
    area.Color = DrawingHelpers.ToHexString(this.areaColor);
    SceneState.undoHistory.Execute(new NestAreaItem(area, SceneState.GetMachine()), false);
    SceneState.ResetTool();
    this.SetControlsEnabled(true);
  }

  public void CancelAndRefresh()
  {
    // Clearing the overlay removes any preview lines left from the cancelled drawing.
    AppStartup.GetMainWindow().Viewport.ClearOverlay();
    this.SetControlsEnabled(true);
    MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, true, false, true));
  }

  protected void DrawBoundary()
  {
    ConfirmDialog dialog = new ConfirmDialog(LocalizedStrings.DrawPolygonHint(), new System.Action(this.AddAreaFromAllParts), new System.Action(this.CancelAndRefresh), true, 0);
    this.areaColor = DrawingHelpers.RandomDarkColor();
    dialog.SetUpdateAction((System.Action<UpdateArgs>) System.Delegate.Combine((System.Delegate) dialog.GetUpdateAction(), (System.Delegate) new System.Action<UpdateArgs>((System.Action<UpdateArgs>) (args =>
    {
      // With no tips placed yet there is nothing to draw from, so the preview stays empty.
      if (AppStartup.GetMainWindow().SceneView.grid3D.TipCount() > 0)
      {
        // Every preview point is raised by 0.1 along Z.
        float lift = 0.1f;
        // Consecutive tips are joined. For example, three tips give the segments 0 to 1 and 1 to
        // 2.
        for (int index = 0; index < AppStartup.GetMainWindow().SceneView.grid3D.TipCount() - 1; ++index)
        {
          Vector33 start = AppStartup.GetMainWindow().SceneView.grid3D.Tips[index].Position + new Vector33(0.0f, 0.0f, lift);
          int nextIndex = index + 1;
          Vector33 end = AppStartup.GetMainWindow().SceneView.grid3D.Tips[nextIndex].Position + new Vector33(0.0f, 0.0f, lift);
          AppStartup.GetMainWindow().Viewport.DrawLine(start, end, this.areaColor, 2f);
        }
        Vector33 last = AppStartup.GetMainWindow().SceneView.grid3D.Tips[AppStartup.GetMainWindow().SceneView.grid3D.Tips.Count - 1].Position + new Vector33(0.0f, 0.0f, lift);
        // The cursor point is what GeometryHelper.IntersectLines returns for the pointer ray with
        // Vector33.Zero and Vector33.UnitZ.
        Vector33 cursor = GeometryHelper.IntersectLines(args.Ray, Vector33.Zero, Vector33.UnitZ) + new Vector33(0.0f, 0.0f, lift);
        AppStartup.GetMainWindow().Viewport.DrawLine(last, cursor, this.areaColor, 2f);
        // From two tips on, a line from the first tip to the cursor closes the outline, so the
        // preview shows the polygon as it would be if confirmed now.
        if (AppStartup.GetMainWindow().SceneView.grid3D.TipCount() > 1)
        {
          Vector33 first = AppStartup.GetMainWindow().SceneView.grid3D.Tips[0].Position + new Vector33(0.0f, 0.0f, lift);
          AppStartup.GetMainWindow().Viewport.DrawLine(first, cursor, this.areaColor, 2f);
        }
      }
    }))));
    SceneState.SetTool(dialog, false);
    this.SetControlsEnabled(false);
  }

  private void OnAreasChanged(ChangeEvent change)
  {
    this.RefreshAreaList();
    this.RefreshView();
  }

  protected void ToggleAreasEnabled()
  {
    // Each selected area's flag is flipped on its own, so a mixed selection swaps states rather
    // than all becoming the same. SaveNestAreas then puts the enabled set into the builder.
    foreach (FCore.pelleria.public_objects.NestArea nestArea in this.areaList.GetList())
      nestArea.Enabled = !nestArea.Enabled;
    this.RefreshAreaList();
    this.SaveNestAreas();
  }

  protected override void RefreshView()
  {
    // While a workspace is active the whole refresh is skipped, including the SaveNestAreas step.
    if (SceneState.GetActiveWorkspace() != null)
      return;
    this.isCollapsed = true;
    int num = this.CountSelectableObjects();
    this.SaveNestAreas();
    // The secondary action is shown only when CountSelectableObjects finds something, and its
    // title then includes that count.
    this.secondaryAction.SetActive(num > 0);
    if (num > 0)
      this.secondaryAction.SetTitle(LocalizedStrings.LocalizedText1823() + EncodedStringTable.LookupString(-2032513257) + num.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText0162());
    else
      this.secondaryAction.SetTitle(LocalizedStrings.LocalizedText1823());
    this.originSelector.SetActive(true);
    this.rotationCountInput.SetActive(this.algorithmSelector.GetSelectedValue() != FCore.pelleria.NestAlgoritm.Rectangular);
    this.customAnglesInput.SetActive(this.rotationCountInput.IsActive());
    this.customAnglesCheck.SetActive(this.rotationCountInput.IsActive());
    // In the end the angle text is shown only with custom angles checked and a non-rectangular
    // algorithm, and the rotation count is shown only while custom angles are unchecked.
    this.customAnglesInput.SetActive(this.customAnglesCheck.IsChecked() && this.algorithmSelector.GetSelectedValue() != FCore.pelleria.NestAlgoritm.Rectangular);
    this.rotationCountInput.SetActive(!this.customAnglesCheck.IsChecked());
    // Part in part is offered only for Irregular, while nesting around holes is offered for every
    // algorithm except Rectangular.
    this.partInPartCheck.SetActive(this.algorithmSelector.GetSelectedValue() == FCore.pelleria.NestAlgoritm.Irregular);
    this.nestAroundHolesCheck.SetActive(this.algorithmSelector.GetSelectedValue() != FCore.pelleria.NestAlgoritm.Rectangular);
    this.isCollapsed = false;
    MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags());
  }

  public override void Dispose()
  {
    base.Dispose();
    // The builder's areas are cleared and the settings saved when the panel closes. A failed save
    // is shown as an error and not thrown out of Dispose.
    NestAreaBuilder.ClearNestAreas();
    try
    {
      SettingsManager.SaveSettings(SceneState.GetSettings(), string.Empty);
    }
    catch (System.Exception ex)
    {
      AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032498936() + EncodedStringTable.LookupString(-2032513792) + ex.Message);
    }
    MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags());
  }

  protected override void SetControlsEnabled(bool enabled)
  {
    base.SetControlsEnabled(enabled);
    // The settings tree is enabled or disabled together with the base controls while a draw tool
    // is open.
    this.documentView.SetActive(enabled);
  }

  private void OnBorderChanged(object sender, System.EventArgs e) => this.RefreshView();

  private void OnAlgorithmChanged(object sender, System.EventArgs e) => this.RefreshView();

  private void OnDeleteClicked(object sender, System.EventArgs e) => this.DeleteSelectedAreas();

  private void OnAddAreaClicked(object sender, System.EventArgs e) => this.AddRedArea();

  [System.Diagnostics.DebuggerHidden]
  private void FinishNesting(string message) => base.CompleteProgress(message);

  private void DrawRectanglePreview(UpdateArgs args)
  {
    // The rectangle preview is drawn only after the first corner is placed and before the second.
    if (AppStartup.GetMainWindow().SceneView.grid3D.TipCount() != 1)
      return;
    float lift = 0.1f;
    Vector33 start = AppStartup.GetMainWindow().SceneView.grid3D.Tips[0].Position + new Vector33(0.0f, 0.0f, lift);
    Vector33 cursor = GeometryHelper.IntersectLines(args.Ray, Vector33.Zero, Vector33.UnitZ) + new Vector33(0.0f, 0.0f, lift);
    // Both side corners take Z equal to the lift value, not the first tip's Z plus the lift.
    Vector33 cornerA = new Vector33(cursor.X, start.Y, lift);
    Vector33 cornerB = new Vector33(start.X, cursor.Y, lift);
    AppStartup.GetMainWindow().Viewport.DrawLine(start, cornerA, this.areaColor, 2f);
    AppStartup.GetMainWindow().Viewport.DrawLine(cursor, cornerA, this.areaColor, 2f);
    AppStartup.GetMainWindow().Viewport.DrawLine(cornerB, cursor, this.areaColor, 2f);
    AppStartup.GetMainWindow().Viewport.DrawLine(cornerB, start, this.areaColor, 2f);
  }

  [System.Serializable]
  private sealed class PredicateCache
  {
    /// <summary>
    /// The delegates below are created on first use and stored in these static fields. Later calls
    /// reuse the same instances.
    /// </summary>
    public static readonly NestingPanel2.PredicateCache Instance = new NestingPanel2.PredicateCache();
    public static System.Func<FCore.objects.ObjectGroup, bool> unassignedFilter;
    public static System.Func<FCore.pelleria.public_objects.NestArea, bool> enabledFilter;
    public static System.Func<HelperTip, Vector22> tipToPoint;

    /// <summary>
    /// An object counts as unassigned when its alignment is DisplayLayer.None.
    /// </summary>
    internal bool IsUnassigned(FCore.objects.ObjectGroup item) => item.GetAlignment() == DisplayLayer.None;

    internal bool IsEnabledArea(FCore.pelleria.public_objects.NestArea area) => area.Enabled;
  }

  private sealed class PendingNameUpdate
  {
    /// <summary>
    /// The message from the finished run, which ApplyPendingName writes to the active workspace's
    /// log.
    /// </summary>
    public string pendingName;
    public NestingPanel2 Owner;

    /// <summary>
    /// Runs on the UI thread. It logs the result message on the active workspace, clears the nest
    /// areas and closes progress.
    /// </summary>
    internal void ApplyPendingName()
    {
      SceneState.GetActiveWorkspace().WriteLog(this.pendingName);
      NestAreaBuilder.ClearNestAreas();
      this.Owner.FinishNesting(null);
    }
  }
}

/// <summary>
/// A SettingBindingAttribute whose extra argument sets IsHidden. When the argument is omitted it is
/// false, so the setting stays visible.
/// </summary>
internal sealed class ExtraFlagItem : SettingBindingAttribute
{
  public ExtraFlagItem(string title, string description, SettingPage page, SettingKey key, bool hidden = false)
    : base(title, description, page, key)
  {
    this.IsHidden = hidden;
  }
}
