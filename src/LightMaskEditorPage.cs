/*
 * Provides an editor page for a machine's light mask, made of two grids sized by the X and Y point
 * counts. One grid holds per-point values in millimetres and the other holds byte intensities.
 * Each grid is rebuilt from delimited text by ApplyMmValues or ApplyByteValues and turned back
 * into text by GetMmValuesText or GetByteValuesText, in row-major order. The constructor loads the
 * machine's saved counts and texts and wires the buttons: reset, copy, convert millimetres to
 * bytes, preview, apply point counts, and build calibration or test geometry into the scene.
 * OnPrimaryChanged writes the grid texts back to the machine and exports the rendered mask as a
 * PNG, then stores its path on the machine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SkiaSharp;

internal sealed partial class LightMaskEditorPage : ChartViewBase
{
    /// <summary>
    /// The machine being edited. Its point counts and value texts are read here and written back by
    /// OnApplyPointsClicked and OnPrimaryChanged.
    /// </summary>
    private FCore.pelleria.Machine machine;
    private IDocumentNode documentNode = AppHost.ItemFactory.CreateDocumentNode();
    private IDisplaySettings sectionSettings1 = AppHost.ItemFactory.CreateDisplaySettings(null);
    private IDisplaySettings sectionSettings2 = AppHost.ItemFactory.CreateDisplaySettings(null);
    private IDisplaySettings sectionSettings3 = AppHost.ItemFactory.CreateDisplaySettings(null);
    private IDisplaySettings sectionSettings4 = AppHost.ItemFactory.CreateDisplaySettings(null);
    /// <summary>
    /// The minimum of 1 keeps both grids at least one cell wide and tall. The levels of this item
    /// and pointsYItem, not the machine's saved counts, decide the grid size whenever a grid is
    /// rebuilt.
    /// </summary>
    private IScalableItem pointsXItem = AppHost.ItemFactory.CreateScalableItem(
        key: ResourceStrings.GetString(1582382965),
        value: 8,
        valueMinimum: 1,
        valueMaximum: 50,
        valueIncrement: 1,
        text: ResourceStrings.GetString(1582484053)
    );
    private IScalableItem pointsYItem = AppHost.ItemFactory.CreateScalableItem(
        key: ResourceStrings.GetString(1582382958),
        value: 8,
        valueMinimum: 1,
        valueMaximum: 50,
        valueIncrement: 1,
        text: ResourceStrings.GetString(1582373883)
    );
    private IImageItem applyPointsButton = AppHost.ItemFactory.CreateImageItem(
        key: null,
        text: ResourceStrings2.ApplyPointsText(),
        image: null
    );
    private IImageItem generateCalibrationModelButton = AppHost.ItemFactory.CreateImageItem(
        key: null,
        text: ResourceStrings2.GenerateCalibrationModelText(),
        image: null
    );
    private IImageItem resetMmButton = AppHost.ItemFactory.CreateImageItem(
        key: null,
        text: ResourceStrings2.ResetValuesText(),
        image: null
    );
    private IImageItem copyMmButton = AppHost.ItemFactory.CreateImageItem(
        key: null,
        text: ResourceStrings2.CopyValuesText(),
        image: null
    );
    private IImageItem convertMmToBytesButton = AppHost.ItemFactory.CreateImageItem(
        key: null,
        text: ResourceStrings2.ConvertToBytesText(),
        image: null
    );
    /// <summary>
    /// Holds the current millimetre grid; each ApplyMmValues clears it and adds a newly built grid.
    /// </summary>
    private IImageNode mmContainer = AppHost.ItemFactory.CreateImageNode();
    private IDisplaySettings mmValuesGrid = AppHost.ItemFactory.CreateDisplaySettings(null);
    private IImageItem resetBytesButton = AppHost.ItemFactory.CreateImageItem(
        key: null,
        text: ResourceStrings2.ResetValuesText(),
        image: null
    );
    private IImageItem copyBytesButton = AppHost.ItemFactory.CreateImageItem(
        key: null,
        text: ResourceStrings2.CopyValuesText(),
        image: null
    );
    private IImageItem previewMaskButton = AppHost.ItemFactory.CreateImageItem(
        key: null,
        text: ResourceStrings2.PreviewMaskText(),
        image: null
    );
    /// <summary>
    /// Holds the current byte grid; each ApplyByteValues clears it and adds a newly built grid.
    /// </summary>
    private IImageNode bytesContainer = AppHost.ItemFactory.CreateImageNode();
    private IDisplaySettings bytesValuesGrid = AppHost.ItemFactory.CreateDisplaySettings(null);
    private IImageItem generateTestModelButton = AppHost.ItemFactory.CreateImageItem(
        key: null,
        text: ResourceStrings2.GenerateTestModelText(),
        image: null
    );

    public LightMaskEditorPage(
        ItemEventArgs args,
        FCore.pelleria.Machine machineSettings
    )
        : base(
            args,
            ResourceStrings2.LightMaskTitle(),
            true,
            true,
            false
        )
    {
        machine = machineSettings;
        InitializeItems();
        // The point levels must be set before the two Apply calls below, because those calls size
        // the grids from these levels.
        pointsXItem.Level(
            machineSettings.LightMaskPointsX
        );
        pointsYItem.Level(
            machineSettings.LightMaskPointsY
        );
        ApplyMmValues(
            machineSettings.LightMaskValuesMm
        );
        ApplyByteValues(
            machineSettings.LightMaskValuesBytes
        );
        copyBytesButton.AddClickedHandler(
            new EventHandler(
                OnCopyBytesClicked
            )
        );
        copyMmButton.AddClickedHandler(
            new EventHandler(
                OnCopyMmClicked
            )
        );
        resetBytesButton.AddClickedHandler(
            new EventHandler(
                delegate
                {
                    ApplyByteValues(
                        string.Empty
                    );
                }
            )
        );
        resetMmButton.AddClickedHandler(
            new EventHandler(
                delegate
                {
                    ApplyMmValues(
                        string.Empty
                    );
                }
            )
        );
        applyPointsButton.AddClickedHandler(
            new EventHandler(
                OnApplyPointsClicked
            )
        );
        generateCalibrationModelButton.AddClickedHandler(
            new EventHandler(
                OnGenerateCalibrationModelClicked
            )
        );
        convertMmToBytesButton.AddClickedHandler(
            new EventHandler(
                delegate
                {
                    // The converted bytes reach only the byte grid here; the machine's byte text
                    // stays empty until OnPrimaryChanged saves the grid.
                    machine.LightMaskValuesBytes = string.Empty;
                    // The millimetre grid's text is parsed back into numbers, so the grid's
                    // current values are used even if they were never saved.
                    float range = AppSettings.MaximumHeight - AppSettings.BaseHeight;
                    List<float> weights = new List<float>();
                    foreach (string part in GetMmValuesText().Split(new string[1] { ResourceStrings.GetString(1582500785) }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        // Maps a height onto 128 to 256: with a range of 10, a value of 0 gives
                        // 256, 5 gives 192, and 10 gives 128.
                        float weight = (range - float.Parse(part)) / range * 128f + 128f;
                        weights.Add(weight);
                    }

                    float maxWeight = weights.Max();
                    List<int> byteValues = new List<int>();
                    foreach (float weight in weights)
                    {
                        // Scales so the largest weight becomes 255, and the cast truncates. With a
                        // maximum of 256, the weight 192 gives 191.25, stored as 191, and 128
                        // gives 127.5, stored as 127.
                        int byteValue = (int)(255f * weight / maxWeight);
                        if (byteValue > 255)
                        {
                            byteValue = 255;
                        }

                        byteValues.Add(byteValue);
                    }

                    string text = string.Empty;
                    foreach (int byteValue in byteValues)
                    {
                        text = text + byteValue.ToString() + ResourceStrings.GetString(1582500785);
                    }

                    ApplyByteValues(text);
                    AppHost.GetLogger().Warn(ResourceStrings2.ValuesConvertedText());
                }
            )
        );
        previewMaskButton.AddClickedHandler(
            new EventHandler(
                delegate
                {
                    try
                    {
                        // Renders from the byte grid's current text and the current point levels,
                        // so unsaved edits are previewed.
                        LightMaskImage maskImage = new LightMaskImage(machine.PixelsX, machine.PixelsY, pointsXItem.Level(), pointsYItem.Level(), machine.SizeX, machine.SizeY, GetByteValuesText());
                        SKBitmap image = maskImage.Render();
                        using MaskPreviewView previewView = new MaskPreviewView(AppHost.MainWindow.GetControlHandle(ResourceStrings.GetString(1582382862), addIcons: true), image, ResourceStrings2.MaskPreviewTitle());
                        previewView.Refresh();
                    }
                    catch (Exception ex)
                    {
                        AppHost.GetLogger().LogException(ex, ResourceStrings2.ErrorCaption(), string.Empty);
                    }
                }
            )
        );
        generateTestModelButton.AddClickedHandler(
            new EventHandler(
                OnGenerateTestModelClicked
            )
        );
    }

    /// <summary>
    /// Each cell's value is written with a format from the resources and followed by the separator,
    /// so the text ends with a separator. The Apply methods drop that trailing separator through
    /// RemoveEmptyEntries.
    /// </summary>
    public string GetMmValuesText()
    {
        string text = string.Empty;
        foreach (IPropertyBag item in mmValuesGrid.Items())
        {
            text = text + ((IFloatItem)item).Ratio().ToString(ResourceStrings.GetString(1582503786)) + ResourceStrings.GetString(1582500785);
        }

        return text;
    }

    /// <summary>
    /// Throws away the old grid and builds a new one of columns × rows cells, each starting at 6
    /// within 0 to 100 with two decimals.
    /// </summary>
    public void ApplyMmValues(
        string values
    )
    {
        mmValuesGrid = AppHost.ItemFactory.CreateDisplaySettings(null);
        mmContainer.Clear2();
        int columns = pointsXItem.Level();
        int rows = pointsYItem.Level();
        for (int i = 0; i < columns; i++)
        {
            // Called once per column, each with a width share of 100 / columns, for example 12.5
            // for 8 columns.
            mmValuesGrid.ConfigureLight(columns, false, 100f / columns);
        }

        for (int row = 0; row < rows; row++)
        {
            List<IPropertyBag> rowItems = new List<IPropertyBag>();
            for (int column = 0; column < columns; column++)
            {
                IFloatItem item = AppHost.ItemFactory.CreateFloatItem(row.ToString() + ResourceStrings.GetString(1582508459) + column.ToString(), 6f, 0f, 100f, 1f, ResourceStrings.GetString(1582502986));
                item.Precision(2);
                item.Ratio(6f);
                rowItems.Add((IPropertyBag)item);
            }

            object[] rowArray = rowItems.ToArray();
            // Each call adds one row of cells, so items end up in row-major order, matching the
            // order the text is read and written.
            mmValuesGrid.SetOptions(rowArray);
        }

        // Values fill cells by index in that row-major order. Extra values beyond the cell count
        // are ignored, and missing ones leave the default: three values for a 2×2 grid set the
        // first three cells, and the fourth stays 6.
        string[] parts = values.Split(new string[1] { ResourceStrings.GetString(1582500785) }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length != 0)
        {
            for (int i = 0; i < parts.Length; i++)
            {
                if (mmValuesGrid.Items().Count > i)
                {
                    ((IFloatItem)mmValuesGrid.Items()[i]).Ratio(float.Parse(parts[i]));
                }
            }
        }

        mmContainer.AddChild((IPropertyBag)mmValuesGrid);
    }

    public string GetByteValuesText()
    {
        string text = string.Empty;
        foreach (IPropertyBag item in bytesValuesGrid.Items())
        {
            text = text + ((IScalableItem)item).Level().ToString() + ResourceStrings.GetString(1582500785);
        }

        return text;
    }

    /// <summary>
    /// Works like ApplyMmValues, but each cell is an integer from 0 to 255 that starts at 255, and
    /// values are parsed as integers.
    /// </summary>
    public void ApplyByteValues(
        string values
    )
    {
        bytesValuesGrid = AppHost.ItemFactory.CreateDisplaySettings(null);
        bytesContainer.Clear2();
        int columns = pointsXItem.Level();
        int rows = pointsYItem.Level();
        for (int i = 0; i < columns; i++)
        {
            bytesValuesGrid.ConfigureLight(columns, false, 100f / columns);
        }

        for (int row = 0; row < rows; row++)
        {
            List<IPropertyBag> rowItems = new List<IPropertyBag>();
            for (int column = 0; column < columns; column++)
            {
                IScalableItem item = AppHost.ItemFactory.CreateScalableItem(row.ToString() + ResourceStrings.GetString(1582505319) + column.ToString(), 255, 0, 255, 1, ResourceStrings.GetString(1582502986));
                rowItems.Add((IPropertyBag)item);
            }

            object[] rowArray = rowItems.ToArray();
            bytesValuesGrid.SetOptions(rowArray);
        }

        // Extra values are ignored and missing ones keep 255, as in the millimetre grid.
        string[] parts = values.Split(new string[1] { ResourceStrings.GetString(1582500785) }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length != 0)
        {
            for (int i = 0; i < parts.Length; i++)
            {
                if (bytesValuesGrid.Items().Count > i)
                {
                    ((IScalableItem)bytesValuesGrid.Items()[i]).Level(int.Parse(parts[i]));
                }
            }
        }

        bytesContainer.AddChild((IPropertyBag)bytesValuesGrid);
    }

    /// <summary>
    /// Uses the machine's saved point counts, not the spinner levels, so the geometry matches the
    /// last applied counts. Boxes 8 wide and 2.5 deep are spaced so the outer boxes touch the
    /// build-area edges.
    /// </summary>
    private void OnGenerateCalibrationModelClicked(
        object sender,
        EventArgs e
    )
    {
        float boxWidth = 8f;
        float boxDepth = 2.5f;
        // With SizeX 120 and 8 points, the step is 112 / 7 = 16. Centres then run from -56 to 56,
        // so the boxes span -60 to 60. With one point the step is infinite, but it is only added
        // after the last column, so it is never used.
        float stepX = (machine.SizeX - boxWidth) / (machine.LightMaskPointsX - 1);
        float stepY = (machine.SizeY - boxDepth) / (machine.LightMaskPointsY - 1);
        float x = machine.SizeX / -2f + boxWidth / 2f;
        float y = machine.SizeY / -2f + boxDepth / 2f;
        RenderContext model = new RenderContext(ResourceStrings2.CalibrationModelName());
        for (int column = 0; column < machine.LightMaskPointsX; column++)
        {
            for (int row = 0; row < machine.LightMaskPointsY; row++)
            {
                WireBox baseBox = new WireBox(AppSettings.Current().NodeLineColor, new Vector3(x, y, 0f), new Vector3(x, y, AppSettings.BaseHeight + 0.01f), boxWidth, boxDepth, false, false);
                // Only the first cell's base and pillar are turned by -20 degrees around a point
                // near that corner and drawn in the node colour, which sets this cell apart from
                // the others.
                if (column == 0 && row == 0)
                {
                    baseBox.Rotate(0f, 0f, -20f, new Vector3(machine.SizeX / -2f + boxWidth, machine.SizeY / -2f, 0f), false);
                    baseBox.SetColor(AppSettings.Current().NodeColor);
                }

                model.Meshes().Add((Mesh)baseBox);
                // Because the box width is 8, x + boxWidth / 4 equals x + 2, so the pillar is
                // vertical from BaseHeight to MaximumHeight.
                WireBox pillarBox = new WireBox(AppSettings.Current().NodeLineColor, new Vector3(x + boxWidth / 4f, y, AppSettings.BaseHeight), new Vector3(x + 2f, y, AppSettings.MaximumHeight), boxWidth / 2f, boxDepth, false, false);
                if (column == 0 && row == 0)
                {
                    pillarBox.Rotate(0f, 0f, -20f, new Vector3(machine.SizeX / -2f + boxWidth, machine.SizeY / -2f, 0f), false);
                    pillarBox.SetColor(AppSettings.Current().NodeColor);
                }

                model.Meshes().Add((Mesh)pillarBox);
                // One bar per row, spanning the inner width below the base, is added only during
                // the first column.
                if (column == 0)
                {
                    WireBox rowBar = new WireBox(AppSettings.Current().NodeLineColor, new Vector3(0f, y, 0f), new Vector3(0f, y, AppSettings.BaseHeight - 1f), machine.SizeX - boxWidth, boxDepth, false, false);
                    model.Meshes().Add((Mesh)rowBar);
                }

                y += stepY;
            }

            // One bar per column, below the base, then x advances and y restarts at the first
            // row's centre.
            WireBox columnBar = new WireBox(AppSettings.Current().NodeLineColor, new Vector3(x, 0f, 0f), new Vector3(x, 0f, AppSettings.BaseHeight - 1f), boxWidth / 2f, machine.SizeY - boxDepth, false, false);
            model.Meshes().Add((Mesh)columnBar);
            x += stepX;
            y = machine.SizeY / -2f + boxDepth / 2f;
        }

        // All boxes are merged into a single mesh, which replaces the separate boxes in the model.
        FaceMesh mergedMesh = FaceMesh.MergeMeshes(model.Meshes(), AppSettings.Current().NodeLineColor);
        model.Meshes().Clear();
        model.Meshes().Add((Mesh)mergedMesh);
        // Other models are unmarked before the new one is added.
        foreach (RenderContext existingModel in AppSettings.Models)
        {
            existingModel.SetMarked(false);
        }

        AppSettings.Scene.AddItem(new StlItemHolder(model), false);
        AppSettings.RefreshView(inEditor: true);
        AppHost.GetLogger().Warn(ResourceStrings2.CalibrationModelAddedText());
        CommandRegistry.RaiseCommandsChanged();
    }

    /// <summary>
    /// Only after confirmation, the spinner levels become the machine's counts and both grids are
    /// rebuilt empty, so every value entered before is lost.
    /// </summary>
    private void OnApplyPointsClicked(
        object sender,
        EventArgs e
    )
    {
        if (AppHost.GetLogger().TryLog(ResourceStrings2.ApplyPointsQuestion(), ResourceStrings2.ConfirmCaption()))
        {
            machine.LightMaskPointsX = pointsXItem.Level();
            machine.LightMaskPointsY = pointsYItem.Level();
            ApplyByteValues(
                string.Empty
            );
            ApplyMmValues(
                string.Empty
            );
        }
    }

    /// <summary>
    /// Builds the same geometry as the calibration model, but the boxes are not merged, other
    /// models are not unmarked, and no view refresh or message follows.
    /// </summary>
    private void OnGenerateTestModelClicked(
        object sender,
        EventArgs e
    )
    {
        float boxWidth = 8f;
        float boxDepth = 2.5f;
        float stepX = (machine.SizeX - boxWidth) / (machine.LightMaskPointsX - 1);
        float stepY = (machine.SizeY - boxDepth) / (machine.LightMaskPointsY - 1);
        float x = machine.SizeX / -2f + boxWidth / 2f;
        float y = machine.SizeY / -2f + boxDepth / 2f;
        RenderContext model = new RenderContext(ResourceStrings2.CalibrationModelName());
        for (int column = 0; column < machine.LightMaskPointsX; column++)
        {
            for (int row = 0; row < machine.LightMaskPointsY; row++)
            {
                WireBox baseBox = new WireBox(AppSettings.Current().NodeLineColor, new Vector3(x, y, 0f), new Vector3(x, y, AppSettings.BaseHeight + 0.01f), boxWidth, boxDepth, false, false);
                if (column == 0 && row == 0)
                {
                    baseBox.Rotate(0f, 0f, -20f, new Vector3(machine.SizeX / -2f + boxWidth, machine.SizeY / -2f, 0f), false);
                    baseBox.SetColor(AppSettings.Current().NodeColor);
                }

                model.Meshes().Add((Mesh)baseBox);
                WireBox pillarBox = new WireBox(AppSettings.Current().NodeLineColor, new Vector3(x + 2f, y, AppSettings.BaseHeight), new Vector3(x + 2f, y, AppSettings.MaximumHeight), boxWidth / 2f, boxDepth, false, false);
                if (column == 0 && row == 0)
                {
                    pillarBox.Rotate(0f, 0f, -20f, new Vector3(machine.SizeX / -2f + boxWidth, machine.SizeY / -2f, 0f), false);
                    pillarBox.SetColor(AppSettings.Current().NodeColor);
                }

                model.Meshes().Add((Mesh)pillarBox);
                if (column == 0)
                {
                    WireBox rowBar = new WireBox(AppSettings.Current().NodeLineColor, new Vector3(0f, y, 0f), new Vector3(0f, y, AppSettings.BaseHeight - 1f), machine.SizeX - boxWidth, boxDepth, false, false);
                    model.Meshes().Add((Mesh)rowBar);
                }

                y += stepY;
            }

            WireBox columnBar = new WireBox(AppSettings.Current().NodeLineColor, new Vector3(x, 0f, 0f), new Vector3(x, 0f, AppSettings.BaseHeight - 1f), boxWidth / 2f, machine.SizeY - boxDepth, false, false);
            model.Meshes().Add((Mesh)columnBar);
            x += stepX;
            y = machine.SizeY / -2f + boxDepth / 2f;
        }

        AppSettings.Scene.AddItem(new StlItemHolder(model), false);
    }

    protected override void OnSecondaryChanged(
        object sender,
        EventArgs e
    )
    {
    }

    /// <summary>
    /// Saving starts by putting the spinners back to the machine's saved counts, so unapplied count
    /// changes are dropped. Both grid texts are then stored on the machine.
    /// </summary>
    protected override void OnPrimaryChanged(
        object sender,
        EventArgs e
    )
    {
        pointsXItem.Level(machine.LightMaskPointsX);
        pointsYItem.Level(machine.LightMaskPointsY);
        machine.LightMaskValuesBytes = GetByteValuesText();
        machine.LightMaskValuesMm = GetMmValuesText();
        // The mask is rendered from the byte grid and written as a PNG to an export path built
        // from the machine's Id. On success, that path is stored as the machine's custom mask
        // path.
        LightMaskImage maskImage = new LightMaskImage(machine.PixelsX, machine.PixelsY, pointsXItem.Level(), pointsYItem.Level(), machine.SizeX, machine.SizeY, GetByteValuesText());
        try
        {
            using SKBitmap image = maskImage.Render();
            string exportedFilePath = LightMaskImage.GetExportPath(ResourceStrings.GetString(1582483915), machine.Id);
            using (FileStream fileStream = new FileStream(exportedFilePath, FileMode.Create))
            {
                image.Encode(SKEncodedImageFormat.Png, 100).SaveTo(fileStream);
            }

            machine.LightMaskCustomPath = exportedFilePath;
        }
        catch (Exception ex)
        {
            AppHost.GetLogger().LogException(ex, ResourceStrings2.ErrorCaption(), string.Empty);
        }
    }

    /// <summary>
    /// Passes the byte grid's text, in the same format ApplyByteValues reads, to the logger with
    /// the flag set to true.
    /// </summary>
    private void OnCopyBytesClicked(
        object sender,
        EventArgs e
    )
    {
        ILogger logger = AppHost.GetLogger();
        logger.LogWithFlag(GetByteValuesText(), true);
    }

    /// <summary>
    /// Passes the millimetre grid's text, in the same format ApplyMmValues reads, to the logger
    /// with the flag set to true.
    /// </summary>
    private void OnCopyMmClicked(
        object sender,
        EventArgs e
    )
    {
        ILogger logger = AppHost.GetLogger();
        logger.LogWithFlag(GetMmValuesText(), true);
    }
}
