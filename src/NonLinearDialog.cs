/*
 * Dialog that edits a profile's non-linear grayscale filter. The constructor creates the controls
 * and InitializeGuiElements nests them in tables under the model. Editing the levels text,
 * clicking load, a primary change or a finished browse each call UpdatePreview. UpdatePreview asks
 * ProfileStore to parse the levels text, renders two strip images and a curve, copies 256 values
 * into the lookup table and marks the dialog ready. A failed parse only shows an error, and the
 * images and the ready flag keep their earlier state.
 */
using FCore.pelleria;
using System;
using System.Collections.Generic;

internal sealed class NonLinearDialog : ChartViewBase
{
  private Machine currentMachine;
  private ProfileStore profileStore;
  private IDisplaySettings rootTable;
  private INamedItem pathGroup;
  private IDisplaySettings pathTable;
  private IValueEditor pathEditor;
  private INamedItem inputGroup;
  private IDisplaySettings inputTable;
  private IToggleItem inputField;
  private IImageItem loadButton;
  private IDisplaySettings previewTable;
  private INamedItem previewGroup;
  private IImageStyle intensityImage;
  private IImageStyle previewImage;
  private IDisplaySettings imageTable;
  private LookupTable lookupTable;
  private IImageStyle curveImage;
  private bool ready;
  /// <summary>
  /// Shows the profile's filter: the file (or formula) line with a browse step, the 256 levels
  /// as text with a load button, and the ramp previews beside the curve. The filter starts from
  /// the profile's stored values.
  /// </summary>
  public NonLinearDialog(ItemEventArgs model, PrintProfile profile, Machine machine)
    : base(model, "Non-linear grayscale filter", true, true, false)
  {
    currentMachine = machine;
    // The store is bound to the profile and machine and later parses the levels text and resolves
    // browsed paths.
    profileStore = new ProfileStore(profile, machine);
    lookupTable = new LookupTable();
    ToolkitFactory f = AppHost.ControlToolkit;
    rootTable = f.CreateSelectableItem(null);
    pathGroup = f.CreateContainer(ResourceStrings2.FileText());
    pathTable = f.CreateSelectableItem(null);
    // With no profile, both the formula line and the levels text start empty.
    pathEditor = f.CreateTextInput(ResourceStrings2.FileText(), profile?.NonLinearGrayScaleFilterFormula ?? string.Empty);
    inputGroup = f.CreateContainer(ResourceStrings2.IntensityText());
    inputTable = f.CreateSelectableItem(null);
    inputField = f.CreateKeyValue(ResourceStrings2.IntensityText(), profile?.NonLinearGrayScaleFilter ?? string.Empty);
    loadButton = f.CreateImageButton(new EventHandler(OnLoadClicked), ResourceStrings2.OpenText());
    previewTable = f.CreateSelectableItem(null);
    previewGroup = f.CreateContainer(ResourceStrings2.PreviewText());
    intensityImage = f.CreatePictureBox(256, 32);
    previewImage = f.CreatePictureBox(256, 32);
    imageTable = f.CreateSelectableItem(null);
    curveImage = f.CreatePictureBox(256, 256);
    // Must run after every control above exists, because it places those fields in the tables.
    InitializeGuiElements();
    inputField.AddChangedHandler(new EventHandler(OnInputChanged));
    // Helper object for the browse button, which passes this dialog and a type list holding only
    // NonLinearFilter to the file window.
    ExportCommandHandler browse = new ExportCommandHandler();
    browse.Owner = this;
    browse.Types = new List<Type> { typeof(NonLinearFilter) };
    // The browse button sits in the narrow column under the file line.
    pathTable.SetOptions(new object[] { string.Empty, f.CreateImageButton(new EventHandler(browse.OnExport), ResourceStrings2.OpenText()) });
    // Skipped when the text is empty, so a dialog opened without a stored filter shows no parse
    // error.
    if (!string.IsNullOrEmpty(inputField.Heading()))
    {
      UpdatePreview();
    }
  }

  /// <summary>True once a valid filter was loaded (the dialog can be accepted).</summary>
  public bool IsAccepted() => ready;

  /// <summary>The filter text: the 256 levels or the file they are read from.</summary>
  public string GetFilter() => GetPathInput();

  /// <summary>The text of the file/formula line.</summary>
  public string GetFormula() => GetPath();

  private void InitializeGuiElements()
  {
    BuildChart(true);
    pathTable.SetPalette(new float[] { 80f, 20f });
    pathTable.SetOptions(new object[] { pathEditor });
    pathGroup.AddChild(pathTable);
    inputTable.SetPalette(new float[] { 80f, 20f });
    inputField.SetRowAutosize(true);
    inputField.SetRowMinimalHeight(150);
    inputTable.SetOptions(new object[] { inputField });
    // A second row places the load button in the narrow column under the levels field.
    inputTable.SetOptions(new object[] { string.Empty, loadButton });
    inputGroup.AddChild(inputTable);
    imageTable.SetPalette(new float[] { 100f });
    imageTable.SetOptions(new object[] { ResourceStrings2.IntensityText() });
    imageTable.SetOptions(new object[] { intensityImage });
    imageTable.SetOptions(new object[] { ResourceStrings2.PreviewText() });
    imageTable.SetOptions(new object[] { previewImage });
    imageTable.SetOptions(new object[] { string.Empty });
    previewTable.SetPalette(new float[] { 50f, 50f });
    previewTable.SetOptions(new object[] { imageTable, curveImage });
    previewGroup.AddChild(previewTable);
    rootTable.SetPalette(new float[] { 100f });
    rootTable.SetOptions(new object[] { pathGroup });
    rootTable.SetOptions(new object[] { inputGroup });
    rootTable.SetOptions(new object[] { previewGroup });
    ((ISceneNode)Model).AddChildren(new IPropertyBag[] { rootTable, layout });
  }
  private void OnInputChanged(object sender, EventArgs e)
  {
    UpdatePreview();
  }
  private void OnLoadClicked(object sender, EventArgs e)
  {
    UpdatePreview();
  }
  private void OnPathChanged(object sender, EventArgs e)
  {
    UpdatePreview();
  }
  private void UpdatePreview()
  {
    // Parses the levels text, not the formula line.
    if (profileStore.TryLoad(inputField.Heading()))
    {
      profileStore.IsActive = true;
      intensityImage.Image(profileStore.RenderIntensity(intensityImage.Order(), intensityImage.Priority()));
      previewImage.Image(profileStore.RenderPreview(previewImage.Order(), previewImage.Priority()));
      // Copies exactly 256 entries, so both Values and the lookup table's array must hold at least
      // 256 values.
      for (int i = 0; i < 256; i++)
      {
        lookupTable.GetValues()[i] = profileStore.Values[i];
      }
      curveImage.Image(lookupTable.Render(curveImage.Order(), curveImage.Priority()));
      SetReady(true);
      return;
    }
    AppHost.GetNotifier().ShowError(ResourceStrings2.ErrorText() + ResourceStrings.GetString(1582503020) + ResourceStrings2.InvalidFileText());
  }
  protected override void OnSecondaryChanged(object sender, EventArgs e)
  {
  }
  protected override void OnPrimaryChanged(object sender, EventArgs e)
  {
    UpdatePreview();
  }
  public bool IsReady()
  {
    return ready;
  }
  public void SetReady(bool value)
  {
    ready = value;
  }
  public string GetPath()
  {
    return pathEditor.GetText();
  }
  public string GetPathInput()
  {
    return inputField.Heading();
  }
  private sealed class ExportCommandHandler
  {
    public NonLinearDialog Owner;
    public List<Type> Types;
    internal void OnExport(object sender, EventArgs e)
    {
      // The static flag is cleared before the window opens, so a true value left over from an
      // earlier window is not read as a new selection.
      SupportWindow.wasOpened = false;
      SupportWindow window = new SupportWindow(AppHost.Dialogs.LoadIcon(ResourceStrings.GetString(1582482421), true), string.Concat(ResourceStrings2.OpenText(), ResourceStrings.GetString(1582503020), ResourceStrings2.FileText()), Owner.pathEditor.GetText(), Types);
      window.Refresh();
      // Only a window that set the flag changes the dialog. The chosen text goes into the formula
      // line first, because ResolvePath reads it back from there to fill the levels text, which is
      // then parsed for the preview.
      if (SupportWindow.wasOpened)
      {
        Owner.pathEditor.SetText(window.GetSearchText());
        Owner.inputField.SetText(Owner.profileStore.ResolvePath(Owner.pathEditor.GetText()));
        Owner.UpdatePreview();
      }
    }
  }
}
