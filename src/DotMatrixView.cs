/*
 * Builds a settings panel for a rectangular grid of dots on the machine's plate, shows a scaled
 * preview, and hands the values to the machine for model generation. The constructor lays out the
 * controls, hooks the numeric inputs to OnValueChanged, and seeds them from the machine's SizeX
 * and SizeY. A change to a hooked input redraws the preview through UpdatePreview, which reads
 * every input afresh. OnPrimaryChanged reads the same inputs and passes them to
 * machine.GenerateBuildPlatformStl.
 */
using System;
using ast = SkiaSharp;

internal sealed class DotMatrixView : ChartViewBase {
 private FCore.pelleria.Machine machine; 
 private IDisplaySettings rootSettings = AppHost.ControlToolkit.CreateSelectableItem(null);
 private IImageStyle previewImage = AppHost.ControlToolkit.CreatePictureBox(250, 250, null, null, null);
 private INamedItem settingsGroup = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.kri(), null);
 private IDisplaySettings settings = AppHost.ControlToolkit.CreateSelectableItem(null);
 private IFloatItem heightItem = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582377815), 5f, 0.1f, 1000f, 1f, ResourceStrings.GetString(1582504287));
 private IImageToggle dotsToggle = AppHost.ControlToolkit.CreateTextItem(ResourceStrings.GetString(1582377799), ResourceStrings2.klf(), true);
 private IFloatItem dotDiameterItem = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582377851), 8f, 0.1f, 1000f, 1f, ResourceStrings.GetString(1582504287));
 private IFloatItem columnCountItem = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582377832), 8f, 1f, 1000f, 1f, ResourceStrings.GetString(1582502986));
 private IFloatItem rowCountItem = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582377753), 5f, 1f, 1000f, 1f, ResourceStrings.GetString(1582502986));
 private IFloatItem columnSpacingItem = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582377742), 10f, 1f, 1000f, 1f, ResourceStrings.GetString(1582504287));
 private IFloatItem rowSpacingItem = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582377790), 10f, 1f, 1000f, 1f, ResourceStrings.GetString(1582504287));
 public DotMatrixView(ItemEventArgs args, FCore.pelleria.Machine machine)
  : base(args, ResourceStrings2.kwc(), true, true, false) {
  this.machine = machine;
  BuildLayout();
  // The handlers are attached before the defaults below are assigned. The dots toggle gets no
  // handler, so only the numeric inputs trigger a preview redraw.
  columnCountItem.AddScaleChangedHandler(new System.EventHandler(OnValueChanged));
  rowCountItem.AddScaleChangedHandler(new System.EventHandler(OnValueChanged));
  rowSpacingItem.AddScaleChangedHandler(new System.EventHandler(OnValueChanged));
  columnSpacingItem.AddScaleChangedHandler(new System.EventHandler(OnValueChanged));
  dotDiameterItem.AddScaleChangedHandler(new System.EventHandler(OnValueChanged));
  heightItem.AddScaleChangedHandler(new System.EventHandler(OnValueChanged));
  // Defaults are derived from the plate size. For SizeX 200 and SizeY 150, the diameter is about
  // 13.3 and the 10 columns are spaced 200 / 10 = 20 apart. Rows become (int)(150 / 200 * 10) = 7,
  // and the row spacing copies the 20.
  dotDiameterItem.Ratio(machine.SizeX / 15f);
  columnCountItem.Ratio(10f);
  columnSpacingItem.Ratio(machine.SizeX / columnCountItem.Ratio());
  // The row count follows the plate's aspect ratio, and the int cast truncates it toward zero.
  rowCountItem.Ratio((int)((float)machine.SizeY / (float)machine.SizeX * (float)columnCountItem.Ratio()));
  rowSpacingItem.Ratio(columnSpacingItem.Ratio());
 }
 private void BuildLayout() {
  BuildChart(true);
  settings.SetPalette(new float[] {         
   60f,
   40f
  });
  // Each SetOptions call passes a label together with the control it names.
  settings.SetOptions(new object[] {         
   ResourceStrings2.ndp(),
   heightItem
  });
  settings.SetOptions(new object[] { dotsToggle });
  settings.SetOptions(new object[] {         
   ResourceStrings2.lma(),
   dotDiameterItem
  });
  settings.SetOptions(new object[] {         
   ResourceStrings2.llt() + ResourceStrings.GetString(1582377774),
   columnCountItem
  });
  settings.SetOptions(new object[] {         
   ResourceStrings2.llt() + ResourceStrings.GetString(1582377761),
   rowCountItem
  });
  settings.SetOptions(new object[] {         
   ResourceStrings2.llv() + ResourceStrings.GetString(1582377774),
   columnSpacingItem
  });
  settings.SetOptions(new object[] {         
   ResourceStrings2.llv() + ResourceStrings.GetString(1582377761),
   rowSpacingItem
  });
  // The count inputs get precision 0, and their values are still cast to int wherever they are
  // read.
  columnCountItem.Precision(0);
  rowCountItem.Precision(0);
  settingsGroup.AddChild(settings);
  rootSettings.SetPalette(new float[] {         
   60f,
   40f
  });
  // The root panel holds the settings group and the preview image. It is then added to Model
  // together with the base layout.
  rootSettings.SetOptions(new object[] {      
   settingsGroup,
   previewImage
  });
  ((ISceneNode) Model).AddChildren(new IPropertyBag[] { rootSettings,
  layout });
 }
 private void OnValueChanged(object sender, System.EventArgs e) {
  UpdatePreview();
 }
 private void UpdatePreview() {
  bool dotsEnabled = dotsToggle.IsChecked();
  int columns = (int) columnCountItem.Ratio();
  int rows = (int) rowCountItem.Ratio();
  float diameter = dotDiameterItem.Ratio();
  float columnSpacing = columnSpacingItem.Ratio();
  float rowSpacing = rowSpacingItem.Ratio();
  float height = heightItem.Ratio();
  // The scale maps plate units to pixels so the preview is 244 pixels wide. For SizeX 200 and
  // SizeY 150 the scale is 1.22 and the bitmap is 244 by 183.
  float scale = 244f / machine.SizeX;
  SkiaSharp.SKBitmap plate = new SkiaSharp.SKBitmap((int)(machine.SizeX * scale), (int)(machine.SizeY * scale), false);
  using (SkiaSharp.SKCanvas canvas = new SkiaSharp.SKCanvas(plate)) {
   canvas.Clear(SkiaSharp.SKColors.Gray);
   if (dotsEnabled && columns > 0 && rows > 0) {
    // The grid is centred on the plate. Half the width left over after the spacings gives the
    // first dot's centre, and subtracting the radius gives its box corner. With SizeX 200, 10
    // columns at spacing 20 and diameter 13.3, that is 10 - 6.67 = 3.33.
    float startX = (machine.SizeX - (columns - 1) * columnSpacing) / 2f - diameter / 2f;
    float startY = (machine.SizeY - (rows - 1) * rowSpacing) / 2f - diameter / 2f;
    using (SkiaSharp.SKPaint fillPaint = new SkiaSharp.SKPaint()) {
     fillPaint.Style = SkiaSharp.SKPaintStyle.Fill;
     fillPaint.Color = SkiaSharp.SKColors.White;
     fillPaint.IsAntialias = true;
     using (SkiaSharp.SKPaint strokePaint = new SkiaSharp.SKPaint()) {
      strokePaint.Style = SkiaSharp.SKPaintStyle.Stroke;
      strokePaint.Color = SkiaSharp.SKColors.Black;
      strokePaint.IsAntialias = true;
      for (int column = 0; column < columns; column++) {
       for (int row = 0; row < rows; row++) {
        float x = startX + column * columnSpacing;
        float y = startY + row * rowSpacing;
        float radius = 0.5f * diameter * scale;
        // The scaled radius is added back to the scaled corner to reach the centre. The fill is
        // drawn before the stroke so the black outline stays on top.
        canvas.DrawCircle(x * scale + radius, y * scale + radius, radius, fillPaint);
        canvas.DrawCircle(x * scale + radius, y * scale + radius, radius, strokePaint);
       }
      }
     }
    }
   }
  }
  // The framed bitmap is 5 percent larger, and the plate is offset by 2.5 percent on each axis so
  // the margin is even. The rectangle then outlines the plate.
  SkiaSharp.SKBitmap framed = new SkiaSharp.SKBitmap((int)(machine.SizeX * scale * 1.05f), (int)(machine.SizeY * scale * 1.05f), false);
  using (SkiaSharp.SKCanvas frameCanvas = new SkiaSharp.SKCanvas(framed)) {
   using (SkiaSharp.SKPaint paint = new SkiaSharp.SKPaint()) {
    paint.FilterQuality = SkiaSharp.SKFilterQuality.High;
    paint.IsAntialias = true;
    frameCanvas.DrawBitmap(plate, new ast.SKPoint(machine.SizeX * 0.025f * scale, machine.SizeY * 0.025f * scale), paint);
    paint.Style = SkiaSharp.SKPaintStyle.Stroke;
    paint.Color = SkiaSharp.SKColors.Black;
    frameCanvas.DrawRect(machine.SizeX * 0.025f * scale, machine.SizeY * 0.025f * scale, machine.SizeX * scale, machine.SizeY * scale, paint);
   }
  }
  // Only the plate is disposed here, because the framed bitmap is handed to the preview image.
  plate.Dispose();
  previewImage.Image(framed);
 }
 protected override void OnSecondaryChanged(object sender, System.EventArgs e) {
 }
 protected override void OnPrimaryChanged(object sender, System.EventArgs e) {
  bool dotsEnabled = dotsToggle.IsChecked();
  int columns = (int) columnCountItem.Ratio();
  int rows = (int) rowCountItem.Ratio();
  float diameter = dotDiameterItem.Ratio();
  float columnSpacing = columnSpacingItem.Ratio();
  float rowSpacing = rowSpacingItem.Ratio();
  float height = heightItem.Ratio();
  // The counts are truncated to int before the call, and a non-empty returned string is passed to
  // the error logger.
  string model = machine.GenerateBuildPlatformStl(dotsEnabled, height, columns, rows, diameter, columnSpacing, rowSpacing);
  if (!string.IsNullOrEmpty(model)) {
   AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(model);
  }
 }
}
