/*
 * Builds per-layer printer command text from a template: parenthesized expressions are found and
 * compiled, then evaluated against profile and machine values before fixed tokens are swapped for
 * formatted numbers and names. GcodeTemplate must be constructed first, because the constructor
 * runs ParseCommands and then, only if brackets balance, EvaluateCommands; ReplacePlaceholders and
 * ParseCommandValue depend on the blocks and flags that leaves. ParseCommandValue also reads a
 * repeat count from an expanded template. Two icon drawers paint shapes from coordinates between 0
 * and 1. IntSettingItem is an integer-valued Expression. MachineViewModel binds a property grid to
 * the first ready print job and publishes flags when the user edits it.
 */
using FCore.pelleria;
using FCore.objects;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using static SceneState;

/// <summary>
/// Keeps two independent status results: valid reflects only bracket balance from ParseCommands,
/// while ExpressionsOk reflects whether every block compiled in EvaluateCommands.
/// </summary>
internal sealed class GcodeTemplate
{
    private string template;
    private List<CommandBlock> commands;
    private bool valid;
    private string error;
    /// <summary>
    /// Starts true and only EvaluateCommands clears it; when false, ReplacePlaceholders skips all
    /// expression blocks but still performs the fixed token replacements.
    /// </summary>
    public bool ExpressionsOk = true;
    public string ExpressionErrors = string.Empty;

    /// <summary>
    /// Names handed to ConditionExpression for validation and compilation; the parameters array
    /// built in ReplacePlaceholders has the same count of entries (43).
    /// </summary>
    public static string[] ReservedNames = new string[]
    {
        "pi", "e", "π", "t_resin",
        "h_vol",
        "l_height_mm", "l_height", "i_height",
        "z_up_bot_lift_d", "z_down_bot_lift_d", "z_up_lift_d", "z_down_lift_d",
        "z_base_lift_d",
        "z_base_lift",
        "z_bot_lift_d", "z_lift_d",
        "z_up_bot_lift_h", "z_down_bot_lift_h", "z_up_lift_h", "z_down_lift_h",
        "z_base_lift_h",
        "z_base_lift_h",
        "z_bot_lift_h", "z_lift_h",
        "z_up_bot_lift_s", "z_down_bot_lift_s", "z_up_lift_s", "z_down_lift_s",
        "z_base_lift_s",
        "z_base_lift_s",
        "z_bot_lift_s", "z_lift_s",
        "e_off_delay_bot", "e_off_delay",
        "e_on_delay_bot", "e_on_delay",
        "e_bot", "e_normal",
        "px", "py", "wx", "wy",
        "wz"
    };

    /// <summary>
    /// Empty text, or text beginning with ";(", is accepted as valid with no blocks, so neither
    /// parsing nor evaluation runs; for example ";(x)" yields zero commands.
    /// </summary>
    public GcodeTemplate(string t)
    {
        SetText(t);
        SetCommands(new List<CommandBlock>());
        if (t.Length == 0)
        {
            SetValid(true);
            SetError(string.Empty);
            return;
        }

        if (t.Length > 1 && t[0] == ';' && t[1] == '(')
        {
            SetValid(true);
            SetError(string.Empty);
            return;
        }

        ParseCommands();
        if (!IsValid())
        {
            return;
        }

        EvaluateCommands();
    }

    public string GetText() => template;

    public void SetText(string t)
    {
        template = t;
    }

    public List<CommandBlock> GetCommands() => commands;

    public void SetCommands(List<CommandBlock> t)
    {
        commands = t;
    }

    public bool IsValid() => valid;

    public void SetValid(bool t)
    {
        valid = t;
    }

    public string GetError() => error;

    public void SetError(string t)
    {
        error = t;
    }

    /// <summary>
    /// Tracks parenthesis depth so that only outermost pairs become blocks; nested pairs stay
    /// inside their parent's label. Example: in "G1 Z(a+(b))" the '(' at index 4 starts a block,
    /// depth reaches 2 and returns to 0 at index 10, giving label Substring(4, 7) = "(a+(b))".
    /// </summary>
    public void ParseCommands()
    {
        CommandBlock block = new CommandBlock();
        int num = 0;
        for (int i = 0; i < GetText().Length; i++)
        {
            char c = GetText()[i];
            if (c == '(')
            {
                if (num == 0)
                {
                    CommandBlock newBlock = new CommandBlock();
                    newBlock.SetPriority(i);
                    block = newBlock;
                }

                num++;
            }
            else
            {
                if (c != ')')
                {
                    continue;
                }

                // A ')' before any '(' drives depth negative, so ")(" ends at depth 0 and counts
                // as valid with no block, whereas "(a" or "a)" ends non-zero and is marked
                // invalid.
                num--;
                if (num == 0)
                {
                    block.SetRetryCount(i);
                    block.SetLabel(GetText().Substring(block.GetPriority(), block.GetRetryCount() - block.GetPriority() + 1));
                    GetCommands().Add(block);
                }
            }
        }

        if (num == 0)
        {
            SetValid(true);
            SetError(string.Empty);
            return;
        }

        SetValid(false);
        SetError(LocalizedStrings.LocalizedText2032499080());
        ExpressionErrors = LocalizedStrings.LocalizedText2032498916();
    }

    /// <summary>
    /// Every block is tried even after one fails, so ExpressionErrors collects messages for all bad
    /// blocks; a failed block gets no parent expression. Each block's compile time in milliseconds
    /// is stored through SetTicks.
    /// </summary>
    public void EvaluateCommands()
    {
        Stopwatch stopwatch = default;
        foreach (CommandBlock item in GetCommands())
        {
            Stopwatch stopwatch2 = new Stopwatch();
            stopwatch = stopwatch2;
            stopwatch.Start();
            try
            {
                if (ConditionExpression.IsValid(item.GetLabel(), ReservedNames, null))
                {
                    item.SetParent(new ConditionExpression(item.GetLabel(), ReservedNames, null));
                }
                else
                {
                    ExpressionErrors = ExpressionErrors + LocalizedStrings.LocalizedText2032498916();
                    ExpressionsOk = false;
                }
            }
            catch (Exception ex)
            {
                ExpressionErrors += ex.Message;
                ExpressionsOk = false;
            }

            stopwatch.Stop();
            item.SetTicks(stopwatch.ElapsedMilliseconds);
        }
    }

    /// <summary>
    /// Evaluates each compiled block, substitutes its result for every occurrence of the block's
    /// label, then replaces fixed tokens with profile, machine and scene values.
    /// </summary>
    public string ReplacePlaceholders(
        int l_height_i,
        int l_height_s,
        PrintProfile fP,
        Machine fM,
        int n,
        int i_height_u
    )
    {
        int bottomLayerCount = fP.GetBottomLayerCount(fM.Type);
        // Lift time in milliseconds: speed is per minute, so dividing by 60 gives per second.
        // Example: distance 5 at speed 60 gives 1000*5/1 = 5000; adding the retract term at speed
        // 120 (1000*5/2 = 2500) makes 7500. The cast truncates.
        int l_height_sb = (int)(1000f * fP.ZLiftDistance / (fP.ZLiftSpeed / 60.0));
        // Layers with index below the bottom layer count use the bottom lift speed for the first
        // term instead.
        if (l_height_i < bottomLayerCount)
        {
            l_height_sb = (int)(1000f * fP.ZLiftDistance / (fP.ZLiftSpeedBottom / 60.0));
        }

        l_height_sb += (int)(1000f * fP.ZLiftDistance / (fP.ZLiftSpeedRetract / 60.0));

        float layer_height = GetSlicer().GetLayerAt(l_height_i).LayerThickness;
        int e_on_delay_b = GetSlicer().GetLayerExposureTime(l_height_i, fP, fM);
        // Stays at -1; it is passed into the expression parameters and later written out as "-1"
        // for the n_layers token.
        int e_on_delay = -1;
        string text = this.template;
        if (IsValid())
        {
            if (ExpressionsOk)
            {
                foreach (CommandBlock item in GetCommands())
                {
                    // Values follow the order in which this array lists them, with the same count
                    // as ReservedNames.
                    double[] parameters = new double[]
                    {
                        i_height_u, layer_height, fP.ExposureTimeBottom, e_on_delay_b, fP.ExposureNrOfBottomLayers, e_on_delay, fP.ExposureOffTimeBetweenLayersBottom,
                        fP.ExposureOffTimeBetweenLayers, l_height_i, l_height_s, l_height_sb, l_height_i, 0.0, l_height_s, 0.0, 0.0,
                        layer_height, fP.ZLiftDistanceRetractSlowBottom, fP.ZLiftDistanceRetractFastBottom, fP.ZLiftDistanceRetractFast,
                        fP.ZLiftDistanceRetractSlow, fP.ZLiftDistanceFastBottom, fP.ZLiftDistanceFast, fP.ZLiftDistanceBottom, fP.ZLiftDistance,
                        fP.ZLiftSpeedRetractFastBottom, fP.ZLiftSpeedRetractFast, fP.ZLiftSpeedFastBottom, fP.ZLiftSpeedFast, fP.ZLiftSpeedRetractBottom,
                        fP.ZLiftSpeedRetract, fP.ZLiftSpeedBottom, fP.ZLiftSpeed, fP.ZLiftSpeedBottom, fP.ZLiftSpeedRetractBottom, fP.ZLiftSpeedRetract,
                        fP.ExposureOffTimeBetweenLayersBottom, fP.ExposureOffTimeBetweenLayers, fP.RestTimeBeforeLiftBottom, fP.RestTimeBeforeLift,
                        fP.RestTimeAfterLiftBottom, fP.RestTimeAfterLift, fP.TransitionLayers,
                    };
                    double num = item.GetParent().Evaluate(parameters);
                    // Whole-number results print without decimals, others with four. Example: 2.5
                    // gives "2.5000", 3.0000001 has fraction 1e-7 and gives "3", while 2.9999999
                    // has fraction 0.9999999 and gives "3.0000". Math.Abs covers negatives, where
                    // % returns a negative fraction.
                    if (Math.Abs(num % 1.0) > 1E-06)
                    {
                        // Replace swaps every occurrence of the label, so identical blocks all
                        // receive this one result.
                        text = text.Replace(item.GetLabel(), num.ToString("0.0000"));
                        continue;
                    }

                    text = text.Replace(item.GetLabel(), num.ToString("0"));
                }
            }
        }

        // Plain substring replacements run in sequence, so longer tokens must come before tokens
        // they contain: z_base_lift_h at 236 precedes z_base_lift at 238, which would otherwise
        // leave "<value>_h". A token already replaced is no longer present when it is replaced
        // again later. ToString without a culture follows the current culture's decimal separator.
        text = text.Replace("h_vol", layer_height.ToString("0.0000"));
        text = text.Replace("z_down_bot_lift_d", ((float)fP.ZLiftSpeedBottom).ToString("0.0000"));
        text = text.Replace("z_up_lift_d", ((float)fP.ZLiftSpeedRetract).ToString("0.0000"));
        text = text.Replace("z_up_bot_lift_d", ((float)fP.ZLiftSpeedRetractBottom).ToString("0.0000"));
        text = text.Replace("z_down_lift_d", ((float)fP.ZLiftSpeedRetractFastBottom).ToString("0.0000"));
        text = text.Replace("z_base_lift_d", ((float)fP.ZLiftSpeedRetractBottom).ToString("0.0000"));
        text = text.Replace("z_base_lift_h", fP.ExposureOffTimeBetweenLayers.ToString("0"));
        text = text.Replace("z_base_lift_s", ((float)fP.ZLiftDistanceBottom).ToString("0.0000"));
        text = text.Replace("z_base_lift", ((float)fP.ZLiftSpeedFastBottom).ToString("0.0000"));
        text = text.Replace("z_bot_lift_d", ((float)fP.ZLiftSpeedBottom).ToString("0.0000"));
        text = text.Replace("z_down_bot_lift_h", ((float)fP.ZLiftSpeedRetractFast).ToString("0.0000"));
        text = text.Replace("z_up_bot_lift_h", ((float)fP.ZLiftSpeedRetract).ToString("0.0000"));
        text = text.Replace("z_up_lift_h", ((float)fP.ZLiftSpeedFast).ToString("0.0000"));
        text = text.Replace("z_down_lift_h", ((float)fP.ZLiftSpeed).ToString("0.0000"));
        text = text.Replace("z_up_bot_lift_s", ((float)fP.ZLiftDistanceRetractFastBottom).ToString("0.0000"));
        text = text.Replace("z_down_bot_lift_s", ((float)fP.ZLiftDistanceRetractSlowBottom).ToString("0.0000"));
        text = text.Replace("z_up_lift_s", ((float)fP.ZLiftDistanceFastBottom).ToString("0.0000"));
        text = text.Replace("z_bot_lift_s", ((float)fP.ZLiftDistanceRetractFast).ToString("0.0000"));
        text = text.Replace("z_down_lift_s", ((float)fP.ZLiftDistanceRetractSlow).ToString("0.0000"));
        text = text.Replace("z_bot_lift_h", ((float)fP.ZLiftDistanceFast).ToString("0.0000"));
        text = text.Replace("z_lift_d", ((float)fP.ZLiftDistance).ToString("0.0000"));
        text = text.Replace("e_off_delay_bot", fP.ExposureOffTimeBetweenLayersBottom.ToString("0"));
        text = text.Replace("e_on_delay_bot", fP.RestTimeBeforeLiftBottom.ToString("0"));
        text = text.Replace("e_bot", fP.RestTimeAfterLiftBottom.ToString("0"));
        text = text.Replace("e_off_delay", fP.ExposureOffTimeBetweenLayers.ToString("0"));
        text = text.Replace("e_on_delay", fP.RestTimeBeforeLift.ToString("0"));
        text = text.Replace("e_normal", fP.RestTimeAfterLift.ToString("0"));
        text = text.Replace("i_height", fP.TransitionLayers.ToString("0"));
        text = text.Replace("t_resin", fP.ExposureTimeBottom.ToString("0"));
        text = text.Replace("z_lift_h", e_on_delay_b.ToString("0"));
        // One-based layer number; n_layers_pad pads to at least four digits, so index 6 gives
        // "0007" and index 12345 gives "12346".
        int num2 = l_height_i + 1;
        text = text.Replace("n_layers_inserted", num2.ToString()).Replace("n_layers_pad", num2.ToString("0000"));
        text = text.Replace("n_layers_bot", fP.ExposureNrOfBottomLayers.ToString("0"));
        text = text.Replace("n_layers", e_on_delay.ToString("0"));
        text = text.Replace("l_height_mm", l_height_i.ToString());
        text = text.Replace("l_height", l_height_s.ToString());
        text = text.Replace("z_lift_d", l_height_sb.ToString());
        text = text.Replace("e_bot", i_height_u.ToString());
        string value = "None";
        // Uses the label of the first shown object with Single alignment, or "None" when there is
        // none.
        ObjectGroup fStl = stlObjects.Where((ObjectGroup x) => x.GetAlignment() == DisplayLayer.Single && x.IsShown).FirstOrDefault();
        if (fStl != null)
        {
            value = fStl.Label;
        }

        text = text.Replace("m_types", value);
        text = text.Replace("m_bpps", n.ToString());
        // Two-letter tokens such as wz, px and py match anywhere in the text, including inside
        // longer words.
        text = text.Replace("wz", (previewBuilder.Volume / 1000f).ToString("0.00"));
        text = text.Replace("m_material", fP.PName);
        text = text.Replace("wx", previewBuilder.Weight.ToString("0.0000"));
        text = text.Replace("wy", previewBuilder.Price.ToString("0.0000"));
        text = text.Replace("px", fM.PixelsX.ToString());
        text = text.Replace("py", fM.PixelsY.ToString());
        text = text.Replace("$MachineSizeX", fM.SizeX.ToString("0.00"));
        text = text.Replace("$MachineSizeY", fM.SizeY.ToString("0.00"));
        text = text.Replace("$MachineSizeZ", fM.SizeZ.ToString("0.00"));
        text = text.Replace("e_normal", ((float)e_on_delay_b / 1000f).ToString("0.00"));
        text = text.Replace("e_bot", ((float)fP.ExposureTimeBottom / 1000f).ToString("0.00"));
        text = text.Replace("e_on_delay_bot", ((float)fP.ExposureOffTimeBetweenLayersBottom / 1000f).ToString("0.00"));
        text = text.Replace("z_bot_lift_d", fP.ExposureOffTimeBetweenLayersBottom.ToString("0"));
        text = text.Replace("e_off_delay", ((float)fP.ExposureOffTimeBetweenLayers / 1000f).ToString("0.00"));
        text = text.Replace("m_layer_height", fM.Name);
        text = text.Replace("n_layers_bot", l_height_i.ToString()).Replace("n_layers", l_height_i.ToString("0000"));
        // Custom tokens are "p_" plus the key and are replaced only when the key is non-empty.
        if (!string.IsNullOrEmpty(fP.CustomSetting1Key))
        {
            text = text.Replace("p_" + fP.CustomSetting1Key, fP.CustomSetting1.ToString("0.0000"));
        }

        if (!string.IsNullOrEmpty(fP.CustomSetting2Key))
        {
            text = text.Replace("p_" + fP.CustomSetting2Key, fP.CustomSetting2.ToString("0.0000"));
        }

        if (!string.IsNullOrEmpty(fP.CustomSetting3Key))
        {
            text = text.Replace("p_" + fP.CustomSetting3Key, fP.CustomSetting3.ToString("0.0000"));
        }

        if (!string.IsNullOrEmpty(fP.CustomSetting4Key))
        {
            text = text.Replace("p_" + fP.CustomSetting4Key, fP.CustomSetting4.ToString("0.0000"));
        }

        if (!string.IsNullOrEmpty(fP.CustomSetting5Key))
        {
            text = text.Replace("p_" + fP.CustomSetting5Key, fP.CustomSetting5.ToString("0.0000"));
        }

        return text;
    }

    /// <summary>
    /// Returns 0 for empty text, or for text beginning with ';' that lacks a repeat marker;
    /// otherwise expands the template with n and i_height_u set to 0 and reads the marker.
    /// </summary>
    public int ParseCommandValue(int l_height_i, int l_height_s, PrintProfile fP, Machine fM)
    {
        if (GetText().Length == 0 || (GetText()[0] == ';' && !GetText().Contains("//repeat=") && !GetText().Contains(";repeat=")))
        {
            return 0;
        }

        string text = ReplacePlaceholders(l_height_i, l_height_s, fP, fM, 0, 0);
        string text2 = string.Copy(text).Trim();
        // Without a repeat marker, only the text before the first ';' is kept for this template.
        if (GetText().Contains("RANDOM_PERIMETER_EXPOSURE_OFFSET"))
        {
            if (!GetText().Contains("//repeat=") && !GetText().Contains(";repeat="))
            {
                text2 = text.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries)[0].Trim();
            }
        }

        if (text2.Contains("//repeat="))
        {
            // The marker must start the trimmed text: "//repeat=3" yields 3, "G1 //repeat=3"
            // yields 0, and an unparsable rest such as "//repeat=3 G1" leaves TryParse at 0. The
            // Contains check ensures the text has at least nine characters for Substring.
            if (text2.Substring(0, 9).Equals("//repeat="))
            {
                int.TryParse(text2.Replace("//repeat=", string.Empty), out var result);
                return result;
            }

            return 0;
        }

        if (text2.Contains(";repeat="))
        {
            if (text2.Substring(0, 8).Equals(";repeat="))
            {
                int.TryParse(text2.Replace(";repeat=", string.Empty), out var result2);
                return result2;
            }

            return 0;
        }

        return 0;
    }
}

/// <summary>
/// Draws two overlapping quadrilaterals with accent and shade colors, the second painted after the
/// first, followed by two plus marks.
/// </summary>
internal sealed class PolygonDrawer : IconDrawer
{
    protected override void OnPaintContent()
    {
        SKPoint[] origin_pts = new SKPoint[4]
        {
            new SKPoint(0.0f, 0.2f),
            new SKPoint(0.0f, 1f),
            new SKPoint(0.8f, 1f),
            new SKPoint(0.8f, 0.2f)
        };
        SKPoint[] right_pts = new SKPoint[4]
        {
            new SKPoint(0f, 1f),
            new SKPoint(0.8f, 1f),
            new SKPoint(1f, 0.6f),
            new SKPoint(0.2f, 0.6f)
        };
        DrawPolygon(origin_pts, GetAccentColor(), false, "BolderNorm", 1f);
        DrawPolygon(right_pts, GetShadeColor(), false, "BolderNorm", 1f);
        DrawPlus(0.75f, 0.25f, GetContrastColor(), 3f);
        DrawPlus(0.5f, 0.5f, SKColors.ForestGreen, 3f);
    }
}

/// <summary>
/// Paints a gray oval, then a larger dot in the inverse contrast color and a smaller gray dot on
/// top of it, both centred at the same point.
/// </summary>
internal sealed class CircleDrawer : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawFilledOval(SKColors.Gray, 0f, 0.15f, 1f, 0.7f);
        DrawDot(new SKPoint(0.5f, 0.5f), 0.55f, GetInverseContrastColor(), false);
        DrawDot(new SKPoint(0.5f, 0.5f), 0.35f, SKColors.Gray, false);
    }
}

/// <summary>
/// Expression carrying one integer value, with its label set by the constructor.
/// </summary>
internal sealed class IntSettingItem : Expression
{
    private int value;

    public IntSettingItem(string step, int val)
        : base(step)
    {
        SetValue(val);
        SetLabel("Exposure type: ");
    }

    public int GetValue() => value;

    public void SetValue(int t)
    {
        value = t;
    }

    /// <summary>
    /// An unsupported format returns an error text instead of throwing, so callers always receive a
    /// string.
    /// </summary>
    public override string Format(string format, CultureInfo culture)
    {
        if (StringUtil.SupportsFormat<int>(GetValue(), format))
        {
            return GetValue().ToString(format, culture.NumberFormat);
        }

        return "error " + format + " is not supported.";
    }

    /// <summary>
    /// Identical to BuildDescription apart from the trailing newline.
    /// </summary>
    public override string Describe()
    {
        return GetSource() + " - " + Format("0", CultureInfo.InvariantCulture) + " " + GetLabel() + EncodedStringTable.LookupString(-2032504274) + Environment.NewLine;
    }

    public override string BuildDescription()
    {
        return GetSource() + " - " + Format("0", CultureInfo.InvariantCulture) + " " + GetLabel() + EncodedStringTable.LookupString(-2032504274);
    }

    /// <summary>
    /// Appends the name and the value together so the two lists stay index-aligned.
    /// </summary>
    public override void AddVariables(List<string> ids, List<double> vals)
    {
        ids.Add(GetSource());
        vals.Add(GetValue());
    }

    /// <summary>
    /// Requires both the same source and the same runtime type, which makes the cast safe; on a
    /// match it copies the other item's value into this one, so a match also changes this item's
    /// value.
    /// </summary>
    public override bool MatchesExpression(Expression setting)
    {
        if (!setting.GetSource().Equals(GetSource()))
        {
            return false;
        }

        if (!setting.GetType().Equals(GetType()))
        {
            return false;
        }

        SetValue(((IntSettingItem)setting).GetValue());
        return true;
    }
}

/// <summary>
/// Refreshes the grid whenever ChangedMessage2 is published and publishes OptionFlags after user
/// edits.
/// </summary>
internal sealed class MachineViewModel : PersistentControl
{
    private IEventSource m_u_board;

    public MachineViewModel(IToolItem p) : base(p, AppHost.MachineViewElement)
    {
        InitializeUI();
        MessageBus.GetInstance().Subscribe<ChangedMessage2>(delegate
        {
            RefreshView();
        }, GetInstanceId());
        RefreshView();
    }

    protected override void BuildLayout()
    {
        m_u_board = AppStartup.Controls.CreatePropertyGrid();
        BuildShortLayout();
        Owner.AddItems(new IPersistable[] { m_u_board, tableLayout });
    }

    protected override void OnInitializeLayout()
    {
        // Uses m_u_board, so BuildLayout must already have created the grid.
        m_u_board.AddChanged(m_u_board_ValueChanged);
    }

    private void m_u_board_ValueChanged(object sender, EventArgs e)
    {
        // Set during RefreshView so that any change event raised while SetData loads the job is
        // not republished as a user edit.
        if (isCollapsed)
        {
            return;
        }

        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, true, false, false, false, true));
    }

    protected override void RefreshView()
    {
        isCollapsed = true;
        // When no print job is ready, the grid keeps whatever data it last held.
        PrintJob printJob = extraObjects.FirstOrDefault((PrintJob x) => x.IsReady());
        if (printJob != null)
        {
            m_u_board.SetData(printJob);
        }

        isCollapsed = false;
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    protected override void OnSaveRequested(object sender, EventArgs e)
    {
    }
}
