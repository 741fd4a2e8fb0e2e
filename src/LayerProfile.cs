/*
 * Builds a per-layer list of thicknesses and exposure times from a profile's text table, up to the
 * tallest model height, and draws a preview of it. CreateStairs fills the inherited item list and
 * the exposureTimes list together, so index i in both refers to the same layer. GetLayerLimit
 * reads exposureTimes and RenderPreview reads the items.
 */
using FCore;
using FCore.pelleria;
using FCore.objects;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

internal sealed class LayerProfile : GridCellList, IProfileManager
{
    /// <summary>
    /// When this holds text equal to the profile's thickness data, CreateStairs returns without
    /// rebuilding.
    /// </summary>
    private string previousThickness = null;
    private List<float> exposureTimes = new List<float>();
    public LayerProfile() : base(true, false, false)
    {
    }

    public void CreateStairs(List<RenderContext> objects, PrintProfile profile)
    {
        float Zmax = LayerMath.GetMaxHeight(objects);

        if (!string.IsNullOrEmpty(previousThickness))
        {
            if (profile.LayerThicknessData.Equals(previousThickness))
            {
                return;
            }
        }

        String line;
        String[] chunks;
        int num = 0;
        float expPP = 0;
        float expTimePP = 0;
        float l = 0.0f;
        StringReader theReader = new StringReader(profile.LayerThicknessData);

        //While the string has not finished reading, check the new line for the seperator and store it into the list
        GetItems().Clear();
        exposureTimes.Clear();

        // Each line should read "count thickness exposure", separated by spaces. Lines with
        // another number of fields, or that fail to parse, are skipped, and commas become points
        // before parsing.
        while ((line = theReader.ReadLine()) != null)
        {
            chunks = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (chunks.Length == 3)//Correct
            {
                //Parse the chunks
                if (int.TryParse(chunks[0], out int lineNum) && float.TryParse(chunks[1].Replace(',', '.'), out float lineThk)
                    && float.TryParse(chunks[2].Replace(',', '.'), out float lineExp))
                {
                    num = lineNum;
                    expPP = lineThk;
                    expTimePP = lineExp;
                    // A first line of "3 50 8" adds three layers of 0.05, centred at 0.025, 0.075
                    // and 0.125, each with exposure 8. Adding stops as soon as l reaches Zmax.
                    for (int j = 0; j < num; j++)
                    {
                        var lt = expPP * 0.001f;
                        var th = new BatchItem(lt, l + 0.5f * lt, GetItems().Count);
                        l += lt;

                        GetItems().Add(th);
                        exposureTimes.Add(expTimePP);

                        if (l >= Zmax)
                        {
                            break;
                        }
                    }
                }

                if (l >= Zmax)
                {
                    break;
                }
            }
        }

        // If no line was usable, the list falls back to RebuildItems with thickness 0.05 and
        // returns without registering the LayerEvent.
        if (GetItems().Count == 0)
        {
            RebuildItems(profile, Zmax, 0.05f);
            return;
        }
        else
        {
            // Otherwise the last parsed thickness and exposure repeat until the stack reaches
            // Zmax; a last thickness of 0 or less adds nothing.
            while (l < Zmax && expPP > 0)
            {
                var lt = expPP * 0.001f;
                var th = new BatchItem(lt, l + 0.5f * lt, GetItems().Count);
                l += lt;

                GetItems().Add(th);
                exposureTimes.Add(expTimePP);
            }
        }

        EventBus.Instance().Register<LayerEvent>(new LayerEvent());
    }

    /// <summary>
    /// Returns the exposure of the given layer truncated to int; layers past the parsed list use
    /// profile.ExposureTime.
    /// </summary>
    public int GetLayerLimit(int Layer, PrintProfile profile, Machine machine)
    {
        if (Layer < exposureTimes.Count)
        {
            return (int)exposureTimes[Layer];
        }

        return profile.ExposureTime;
    }

    public SKBitmap RenderPreview(int w, int h, SKColor backColor)
    {
        int rulerInset = 16;
        SKBitmap bm = BitmapHelpers.CreateBitmap(w, h);
        using (SKCanvas cnvs = new SKCanvas(bm))
        {
            cnvs.Clear(backColor);

            if (GetCount() > 0)
            {
                // Layers stack upward from the bottom inside a 16 px margin at the top and bottom.
                // Each layer gets one band of equal height, at least 1 px tall.
                float stepHeight = (float)(h - 2 * rulerInset) / GetCount();

                float maxExposure = GetItems().Max(T => T.Thickness);
                float minExposure = GetItems().Min(T => T.Thickness);

                using (SKPaint p = new SKPaint())
                {
                    for (int i = 0; i < GetCount(); i++)
                    {
                        // The thinnest layers get fract near 0.99 and the thickest near 0.01. When
                        // all thicknesses match, the division is by zero and fract is then set to
                        // 1.
                        var fract = Math.Max(0.01f, Math.Min(0.99f,
                            (maxExposure - GetItems()[i].Thickness) / (maxExposure - minExposure)));

                        if (maxExposure - minExposure == 0)
                        {
                            fract = 1.0f;
                        }

                        float x = h - stepHeight * (1 + i) - rulerInset, thk = Math.Max(1f, stepHeight), wth = w;

                        p.Color = BitmapHelpers.BlendColors(fract, SKColors.Yellow, SKColors.GreenYellow);

                        cnvs.DrawRect(0, x, wth, thk, p);
                    }
                }
            }
        }

        return bm;
    }

    public void ApplyProfile(List<RenderContext> models, PrintProfile profile) => CreateStairs(models, profile);
}
