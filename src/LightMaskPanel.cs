/*
 * Lets a user edit a per-machine light mask held as two grids of per-point values, a millimetre
 * grid and a byte grid. Each grid is sized by the X and Y point boxes and stored on setMac as
 * ';'-separated text. ApplyMmValues and ApplyByteValues rebuild a grid from such text, and
 * BuildMmText and BuildByteText flatten it back, so each pair round-trips through setMac.
 * CalculateBytes derives the byte grid from the millimetre grid, and the preview and save paths
 * turn the byte text into a bitmap through HeatmapRenderer. The two grid buttons add geometry to
 * the scene and its undo history, sized from setMac rather than from the boxes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiteZa.objects;

internal sealed partial class LightMaskPanel : PanelBase
{
    /// <summary>
    /// Machine settings this panel reads on construction and writes back on save, on a point-count
    /// change and on byte calculation; the grid-adding handlers take bed size and point counts from
    /// it, not from the boxes.
    /// </summary>
    FCore.pelleria.Machine setMac;


    IDocumentStore documentStore = AppStartup.notifier.CreateDocumentStore();
    IFrameSettings layoutFrame1 = AppStartup.notifier.CreateFrame(null);
    IFrameSettings layoutFrame2 = AppStartup.notifier.CreateFrame(null);
    IFrameSettings layoutFrame3 = AppStartup.notifier.CreateFrame(null);
    IFrameSettings layoutFrame4 = AppStartup.notifier.CreateFrame(null);

    /// <summary>
    /// Column and row counts of both value grids, read and written through GetWidth and SetWidth;
    /// every Apply, preview and save reads them, so an edited count takes effect at the next
    /// rebuild or save even without the apply button.
    /// </summary>
    DecimalBox pointsXBox = AppStartup.notifier.CreateIntBox(EncodedStringTable.LookupString(-2032654485), 8, 1, 50, 1, EncodedStringTable.LookupString(-2032643107), string.Empty);
    DecimalBox pointsYBox = AppStartup.notifier.CreateIntBox(EncodedStringTable.LookupString(-2032654466), 8, 1, 50, 1, EncodedStringTable.LookupString(-2032664498), string.Empty);
    Button2 applyPointsButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.ResourceText0652(), null);
    Button2 addGridButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.ResourceText062(), null);
    Button2 resetMmButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.ButtonResetText(), null);
    Button2 showMmButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.ButtonShowText(), null);
    Button2 calculateBytesButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.ResourceText063(), null);
    /// <summary>
    /// Each chart hosts the current frame of its grid; the Apply methods reset the chart and add a
    /// newly created frame, so the frame fields are replaced rather than reused.
    /// </summary>
    ChartSeries mmChart = AppStartup.notifier.CreateChart();
    IFrameSettings mmFrame = AppStartup.notifier.CreateFrame(null);
    Button2 resetBytesButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.ButtonResetText(), null);
    Button2 showBytesButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.ButtonShowText(), null);
    Button2 previewButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.ResourceText061(), null);
    ChartSeries byteChart = AppStartup.notifier.CreateChart();
    IFrameSettings byteFrame = AppStartup.notifier.CreateFrame(null);
    Button2 addTestGridButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.ResourceText066(), null);

    public LightMaskPanel(IPrintMachine machine, FCore.pelleria.Machine setMac) :
           base(machine, LocalizedStrings.LocalizedText1143(), true, true, false)
    {
        // setMac is stored and the point boxes filled before the Apply calls, because those calls
        // size the grids from the boxes.
        this.setMac = setMac;
        BuildLayout();
        pointsXBox.SetWidth(setMac.LightMaskPointsX);
        pointsYBox.SetWidth(setMac.LightMaskPointsY);

        ApplyMmValues(setMac.LightMaskValuesMm);
        ApplyByteValues(setMac.LightMaskValuesBytes);

        #region Events

        showBytesButton.AddClickHandler(ShowByteText);
        showMmButton.AddClickHandler((object s, EventArgs e) =>
        {
            AppStartup.GetErrorLogger().ShowText(BuildMmText(), true);
        });

        resetBytesButton.AddClickHandler(ResetByteValues);
        resetMmButton.AddClickHandler(ResetMmValues);

        // After confirmation the new counts go to setMac and both grids are rebuilt from empty
        // text, so every existing value is dropped and each box keeps its creation default.
        applyPointsButton.AddClickHandler((object s, EventArgs e) =>
        {
            if (AppStartup.GetErrorLogger().Confirm(LocalizedStrings.ConfirmRebuildText(), LocalizedStrings.ConfirmRebuildTitle()))
            {
                this.setMac.LightMaskPointsX = pointsXBox.GetWidth();
                this.setMac.LightMaskPointsY = pointsYBox.GetWidth();
                ApplyByteValues(string.Empty);
                ApplyMmValues(string.Empty);
            }
        });
        addGridButton.AddClickHandler(AddCalibrationGrid);
        calculateBytesButton.AddClickHandler(CalculateBytes);
        previewButton.AddClickHandler(ShowPreview);
        addTestGridButton.AddClickHandler(AddTestGrid);

        #endregion Events
    }

    /// <summary>
    /// Joins every millimetre box value, formatted with the looked-up format string and followed by
    /// ';', in the order GetChildren returns them; an empty grid yields an empty string, and the
    /// output is the input of ApplyMmValues and CalculateBytes.
    /// </summary>
    public string BuildMmText()
    {
        string val = string.Empty;
        foreach (IPersistable i in mmFrame.GetChildren())
        {
            val += ((IFloatSettings)i).GetWidth().ToString(EncodedStringTable.LookupString(-2032643871)) + ";";
        }
        return val;
    }

    /// <summary>
    /// Must be in mm
    /// </summary>
    public void ApplyMmValues(string val)
    {
        // A new frame replaces the old one, so the previous grid's boxes and values are discarded.
        mmFrame = AppStartup.notifier.CreateFrame(null);
        mmChart.Reset();

        int num = pointsXBox.GetWidth();
        int num2 = pointsYBox.GetWidth();
        // One ConfigureFloat call per column, each passing the column count and an equal share of
        // 100, e.g. 8 columns give 12.5 apiece.
        for (int k = 0; k < num; k++)
        {
            mmFrame.ConfigureFloat(num, false, 100f / (float)num);
        }

        // Rows are added one at a time, each with one box per column labelled row then column, so
        // an 8 by 8 grid holds 64 boxes, each starting at 6.
        for (int j = 0; j < num2; j++)
        {
            List<IPersistable> l = new List<IPersistable>();
            for (int i = 0; i < num; i++)
            {
                IFloatSettings code = AppStartup.notifier.CreateFloatBox(j + " x " + i, 6f, 0f, 100f, 1f, EncodedStringTable.LookupString(-2032513267), string.Empty);
                code.SetLayer(2);
                code.SetWidth(6f);
                l.Add((IPersistable)code);
            }
            mmFrame.ApplyValues(l.ToArray());
        }

        // Stored values are applied by position: surplus entries are ignored, missing ones leave
        // boxes at 6, and an entry float.Parse cannot read throws before the frame is added to the
        // chart.
        string[] sp = val.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
        if (sp.Length != 0)
        {
            for (int k = 0; k < sp.Length; k++)
            {
                if (mmFrame.GetChildren().Count > k)
                {
                    ((IFloatSettings)mmFrame.GetChildren()[k]).SetWidth(float.Parse(sp[k]));
                }
            }
        }

        mmChart.AddNode((IPersistable)mmFrame);
    }

    /// <summary>
    /// Same flattening as BuildMmText for the byte grid, without a format string, e.g. two boxes at
    /// 255 give "255;255;".
    /// </summary>
    public string BuildByteText()
    {
        string val = string.Empty;
        foreach (IPersistable j in byteFrame.GetChildren())
        {
            val += ((DecimalBox)j).GetWidth().ToString() + ";";
        }
        return val;
    }

    public void ApplyByteValues(string val)
    {
        // Mirrors ApplyMmValues with integer boxes created at 255 and values read back with
        // int.Parse.
        byteFrame = AppStartup.notifier.CreateFrame(null);
        byteChart.Reset();

        int num = pointsXBox.GetWidth();
        int num2 = pointsYBox.GetWidth();
        for (int k = 0; k < num; k++)
        {
            byteFrame.ConfigureFloat(num, false, 100f / (float)num);
        }

        for (int j = 0; j < num2; j++)
        {
            List<IPersistable> l = new List<IPersistable>();
            for (int i = 0; i < num; i++)
            {
                DecimalBox code = AppStartup.notifier.CreateIntBox(j + " y " + i, 255, 0, 255, 1, EncodedStringTable.LookupString(-2032513267), string.Empty);
                l.Add((IPersistable)code);
            }
            byteFrame.ApplyValues(l.ToArray());
        }

        string[] sp = val.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
        if (sp.Length != 0)
        {
            for (int k = 0; k < sp.Length; k++)
            {
                if (byteFrame.GetChildren().Count > k)
                {
                    ((DecimalBox)byteFrame.GetChildren()[k]).SetWidth(int.Parse(sp[k]));
                }
            }
        }

        byteChart.AddNode((IPersistable)byteFrame);
    }

    /// <summary>
    /// Builds geometry for setMac's point grid: per point a base block and a narrower raised block,
    /// one horizontal bar per row and one vertical bar per column, all merged into one mesh.
    /// </summary>
    private void AddCalibrationGrid(object s, EventArgs e)
    {
        float toppad = 8f;

        // Spacing spreads the points over the bed minus a margin, e.g. SizeX 100 and 5 points give
        // (100 - 8) / 4 = 23, placing columns at -46, -23, 0, 23, 46. With one point the divisor
        // is zero and the spacing is not finite, but it is only added after that single column or
        // row is placed.
        float distX = (setMac.SizeX - toppad) / (setMac.LightMaskPointsX - 1);
        float y = 2.5f;
        float distY = (setMac.SizeY - y) / (setMac.LightMaskPointsY - 1);

        // Start coordinates centre the grid on the origin, inset by half the block size on each
        // axis.
        float x = setMac.SizeX / -2 + toppad / 2;
        float startY = setMac.SizeY / -2 + y / 2;

        ObjectGroup st = new ObjectGroup(LocalizedStrings.LocalizedText009());

        for (int i = 0; i < setMac.LightMaskPointsX; i++)
        {
            for (int j = 0; j < setMac.LightMaskPointsY; j++)
            {
                BoxShape nod = new BoxShape(SceneState.GetSettings().NodeLineColor,
                      new Vector33(x,
                      startY, 0),
                      new Vector33(x,
                      startY, SceneState.defaultLineWidth + 0.01f),
                      toppad, y, false, false);

                // Only the first point's blocks get the extra transform about the grid corner and
                // the node colour, which sets that point apart from the rest.
                if (i == 0 && j == 0)
                {
                    nod.ApplyTransform(0, 0, -20, new Vector33(setMac.SizeX / -2 + toppad, setMac.SizeY / -2, 0), false);
                    nod.SetVisibleColor(SceneState.GetSettings().NodeColor);
                }
                st.Children().Add(nod);

                // The raised block is half as wide and offset by toppad / 4, which is 2 and
                // matches its x + 2 end point; it spans heights from defaultLineWidth to
                // defaultSpacing.
                BoxShape eup = new BoxShape(SceneState.GetSettings().NodeLineColor,
                      new Vector33(x + toppad / 4,
                      startY, SceneState.defaultLineWidth),
                      new Vector33(x + 2,
                      startY, SceneState.defaultSpacing),
                      toppad / 2, y, false, false);

                if (i == 0 && j == 0)
                {
                    eup.ApplyTransform(0, 0, -20, new Vector33(setMac.SizeX / -2 + toppad, setMac.SizeY / -2, 0), false);
                    eup.SetVisibleColor(SceneState.GetSettings().NodeColor);
                }
                st.Children().Add(eup);

                // Horizontal bars are added only while walking the first column, giving exactly
                // one per row, centred at x = 0 across SizeX minus the margin.
                if (i == 0)
                {
                    BoxShape y1 = new BoxShape(SceneState.GetSettings().NodeLineColor,
                           new Vector33(0,
                           startY, 0),
                           new Vector33(0,
                           startY, SceneState.defaultLineWidth - 1),
                           setMac.SizeX - toppad, y, false, false);

                    st.Children().Add(y1);
                }

                startY += distY;
            }

            // One vertical bar per column, centred at y = 0; startY is then reset so the next
            // column starts again from the first row.
            BoxShape y2 = new BoxShape(SceneState.GetSettings().NodeLineColor,
                    new Vector33(x,
                    0, 0),
                    new Vector33(x,
                    0, SceneState.defaultLineWidth - 1),
                    toppad / 2, setMac.SizeY - y, false, false);

            st.Children().Add(y2);
            x += distX;
            startY = setMac.SizeY / -2 + y / 2;
        }

        #region combine

        // All parts are merged into one mesh model that replaces them, so the group ends up with a
        // single child.
        MeshModel combined = MeshModel.Combine(st.Children(), SceneState.GetSettings().NodeLineColor);
        st.Children().Clear();
        st.Children().Add(combined);

        #endregion combine

        // Every existing scene object is flagged NeedsIteration false before the new group is
        // pushed onto the undo history.
        foreach (ObjectGroup g in SceneState.stlObjects)
            g.NeedsIteration = false;
        SceneState.undoHistory.Push(new ModelRegistrar(st), false);
        SceneState.SetLicensed(true);

        AppStartup.GetErrorLogger().ShowMessage(LocalizedStrings.LocalizedText063());

        AppHost.Instance().RedrawView();
    }

    /// <summary>
    /// Each millimetre value v becomes (maxsplash - v) / maxsplash * 128 + 128, then all are scaled
    /// so the largest maps to 255. With maxsplash 4, values 1 and 3 give 224 and 160, which scale
    /// to 255 and 182. An empty millimetre grid makes Max throw.
    /// </summary>
    private void CalculateBytes(object s, EventArgs e)
    {
        // The saved byte text is cleared at once; new values reach setMac only when OnSave reads
        // the byte grid.
        setMac.LightMaskValuesBytes = string.Empty;
        List<float> radvals = new List<float>();

        float maxsplash = SceneState.defaultSpacing - SceneState.defaultLineWidth;
        foreach (string g in BuildMmText().Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
        {
            float rad = ((maxsplash - float.Parse(g)) / maxsplash) * 128 + 128;
            radvals.Add(rad);
        }

        float max = radvals.Max();

        List<int> bytes = new List<int>();
        int maxi;
        foreach (float g in radvals)
        {
            // The cast truncates; the cap matters when the ratio exceeds one, as when every value
            // and so max is negative, and no lower bound is applied.
            maxi = (int)((255 * g) / max);
            if (maxi > 255)
            {
                maxi = 255;
            }
            bytes.Add(maxi);
        }

        string str = string.Empty;

        foreach (int g in bytes)
        {
            str += g.ToString() + ";";
        }
        // The joined text rebuilds the byte grid through ApplyByteValues, which is what OnSave
        // later reads.
        ApplyByteValues(str);

        AppStartup.GetErrorLogger().ShowMessage(LocalizedStrings.LocalizedText211());
    }

    /// <summary>
    /// Renders the current byte grid with the box point counts and setMac's pixel and bed sizes and
    /// shows it in a dialog; any exception is logged instead of propagating.
    /// </summary>
    private void ShowPreview(object s, EventArgs e)
    {
        try
        {
            HeatmapRenderer tempMask = new HeatmapRenderer(setMac.PixelsX, setMac.PixelsY,
                                                                    pointsXBox.GetWidth(),
                                                                    pointsYBox.GetWidth(), setMac.SizeX, setMac.SizeY,
                                                                    BuildByteText());

            SkiaSharp.SKBitmap tex = tempMask.RenderBitmap();
            using BitmapPreview preview = new BitmapPreview(AppStartup.dialogFactory.CreateHost(EncodedStringTable.LookupString(-2032654511), true), tex, LocalizedStrings.LocalizedText008());
            // The preview is disposed by its using declaration when the try block ends, after
            // Refresh returns.
            preview.Refresh();
        }
        catch (Exception ex)
        {
            AppStartup.GetErrorLogger().LogException(ex, LocalizedStrings.ErrorTitleText(), string.Empty);
        }
    }

    /// <summary>
    /// Adds the same blocks and bars as AddCalibrationGrid but keeps them as separate children and
    /// only pushes the group onto the undo history, with no NeedsIteration reset, licensing call,
    /// message or redraw.
    /// </summary>
    private void AddTestGrid(object s, EventArgs e)
    {
        float toppad = 8f;

        float x = setMac.SizeX / -2 + toppad / 2;

        float y = 2.5f;
        float startY = setMac.SizeY / -2 + y / 2;

        float distX = (setMac.SizeX - toppad) / (setMac.LightMaskPointsX - 1);
        float distY = (setMac.SizeY - y) / (setMac.LightMaskPointsY - 1);

        ObjectGroup st = new ObjectGroup(LocalizedStrings.LocalizedText009());

        for (int i = 0; i < setMac.LightMaskPointsX; i++)
        {
            for (int j = 0; j < setMac.LightMaskPointsY; j++)
            {
                BoxShape nod = new BoxShape(SceneState.GetSettings().NodeLineColor,
                      new Vector33(x,
                      startY, 0),
                      new Vector33(x,
                      startY, SceneState.defaultLineWidth + 0.01f),
                      toppad, y, false, false);

                if (i == 0 && j == 0)
                {
                    nod.ApplyTransform(0, 0, -20, new Vector33(setMac.SizeX / -2 + toppad, setMac.SizeY / -2, 0), false);
                    nod.SetVisibleColor(SceneState.GetSettings().NodeColor);
                }
                st.Children().Add(nod);

                // The raised block starts at x + 2 directly, the same offset AddCalibrationGrid
                // gets from toppad / 4.
                BoxShape eup = new BoxShape(SceneState.GetSettings().NodeLineColor,
                      new Vector33(x + 2,
                      startY, SceneState.defaultLineWidth),
                      new Vector33(x + 2,
                      startY, SceneState.defaultSpacing),
                      toppad / 2, y, false, false);

                if (i == 0 && j == 0)
                {
                    eup.ApplyTransform(0, 0, -20, new Vector33(setMac.SizeX / -2 + toppad, setMac.SizeY / -2, 0), false);
                    eup.SetVisibleColor(SceneState.GetSettings().NodeColor);
                }
                st.Children().Add(eup);

                if (i == 0)
                {
                    BoxShape y1 = new BoxShape(SceneState.GetSettings().NodeLineColor,
                           new Vector33(0,
                           startY, 0),
                           new Vector33(0,
                           startY, SceneState.defaultLineWidth - 1),
                           setMac.SizeX - toppad, y, false, false);

                    st.Children().Add(y1);
                }

                startY += distY;
            }

            BoxShape y2 = new BoxShape(SceneState.GetSettings().NodeLineColor,
                    new Vector33(x,
                    0, 0),
                    new Vector33(x,
                    0, SceneState.defaultLineWidth - 1),
                    toppad / 2, setMac.SizeY - y, false, false);

            st.Children().Add(y2);
            x += distX;
            startY = setMac.SizeY / -2 + y / 2;
        }

        SceneState.undoHistory.Push(new ModelRegistrar(st), false);
    }

    protected override void OnLoaded(object s, EventArgs e)
    {
    }

    /// <summary>
    /// Writes counts and both texts to setMac, then renders the byte grid to a PNG at a path keyed
    /// by setMac.Id and records that path. The renderer is built outside the try, so its failures
    /// propagate; failures while rendering or writing are logged and leave LightMaskCustomPath
    /// unchanged.
    /// </summary>
    protected override void OnSave(object s, EventArgs e)
    {
        setMac.LightMaskPointsX = pointsXBox.GetWidth();
        setMac.LightMaskPointsY = pointsYBox.GetWidth();
        setMac.LightMaskValuesBytes = BuildByteText();
        setMac.LightMaskValuesMm = BuildMmText();
        HeatmapRenderer tempMask = new HeatmapRenderer(setMac.PixelsX, setMac.PixelsY,
                                                                    pointsXBox.GetWidth(),
                                                                    pointsYBox.GetWidth(), setMac.SizeX, setMac.SizeY,
                                                                    BuildByteText());

        try
        {
            using SkiaSharp.SKBitmap tex = tempMask.RenderBitmap();

            string path = HeatmapRenderer.CreateKey(EncodedStringTable.LookupString(-2032643245), setMac.Id);
            // FileMode.Create overwrites any earlier file at the same path.
            using (var imageStream = new FileStream(path, FileMode.Create))
                tex.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100).SaveTo(imageStream);

            setMac.LightMaskCustomPath = path;
        }
        catch (Exception ex)
        {
            AppStartup.GetErrorLogger().LogException(ex, LocalizedStrings.ErrorTitleText(), string.Empty);
        }
    }

    private void ShowByteText(object s, EventArgs e)
    {
        AppStartup.GetErrorLogger().ShowText(BuildByteText(), true);
    }

    /// <summary>
    /// Both reset handlers rebuild their grid from empty text at the current box counts, restoring
    /// every box to its creation default.
    /// </summary>
    private void ResetByteValues(object s, EventArgs e)
    {
        ApplyByteValues(string.Empty);
    }
    private void ResetMmValues(object s, EventArgs e)
    {
        ApplyMmValues(string.Empty);
    }
}
