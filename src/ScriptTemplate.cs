/*
 * Parses a text template that mixes literal text, named tokens and parenthesized formula groups,
 * then renders it for one layer at a time. The constructor stores the source and splits out each
 * outermost parenthesized group as a JobStatus. When the brackets balance, it compiles each group
 * against knownNames. ExpandPlaceholders then evaluates the compiled groups with the current
 * layer's values and replaces each group's text with its result. It then replaces fixed tokens
 * with profile, machine, model and layer values. ParseTagValue builds on ExpandPlaceholders to
 * pull one integer out of text that begins with one of two tags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using FCore.pelleria;

internal sealed class ScriptTemplate
{

    /// <summary>
    /// Starts true and is cleared by EvaluateEntries when any group fails validation or throws.
    /// While it is false, ExpandPlaceholders skips all formula replacement, and group text is left
    /// to the plain token pass.
    /// </summary>
    public bool allSucceeded = true;
    /// <summary>
    /// Collects failure text. ParseEntries overwrites it when brackets are unbalanced, while
    /// EvaluateEntries appends to it, so messages from several failing groups run together with no
    /// separator.
    /// </summary>
    public string messages = string.Empty;

    /// <summary>
    /// Static list of 43 variable names, shared by all instances and handed to FormulaEvaluator for
    /// both validation and construction. ExpandPlaceholders builds a value array with the same
    /// count, so change the two lists together. Several of these names are also replaced directly
    /// as plain tokens.
    /// </summary>
    public static string[] knownNames = [
       ResourceStrings.GetString(1582400325),
       ResourceStrings.GetString(1582486771),
       ResourceStrings.GetString(1582400370),
       ResourceStrings.GetString(1582400286),
       ResourceStrings.GetString(1582400268),
       ResourceStrings.GetString(1582400317),
       ResourceStrings.GetString(1582400305),
       ResourceStrings.GetString(1582400467),
       ResourceStrings.GetString(1582400503),
       ResourceStrings.GetString(1582400484),
       ResourceStrings.GetString(1582400406),
       ResourceStrings.GetString(1582400385),
       ResourceStrings.GetString(1582400433),
       ResourceStrings.GetString(1582402655),
       ResourceStrings.GetString(1582402632),
       ResourceStrings.GetString(1582402676),
       ResourceStrings.GetString(1582402661),
       ResourceStrings.GetString(1582402578),
       ResourceStrings.GetString(1582402600),
       ResourceStrings.GetString(1582402758),
       ResourceStrings.GetString(1582402790),
       ResourceStrings.GetString(1582402694),
       ResourceStrings.GetString(1582402727),
       ResourceStrings.GetString(1582487063),
       ResourceStrings.GetString(1582487096),
       ResourceStrings.GetString(1582402894),
       ResourceStrings.GetString(1582402923),
       ResourceStrings.GetString(1582402830),
       ResourceStrings.GetString(1582402866),
       ResourceStrings.GetString(1582487247),
       ResourceStrings.GetString(1582487276),
       ResourceStrings.GetString(1582487079),
       ResourceStrings.GetString(1582487191),
       ResourceStrings.GetString(1582403032),
       ResourceStrings.GetString(1582403012),
       ResourceStrings.GetString(1582489179),
       ResourceStrings.GetString(1582403049),
       ResourceStrings.GetString(1582402955),
       ResourceStrings.GetString(1582402991),
       ResourceStrings.GetString(1582403151),
       ResourceStrings.GetString(1582403185),
       ResourceStrings.GetString(1582403094),
       ResourceStrings.GetString(1582403129),
      ];

    /// <summary>
    /// Order matters: entries must be an empty list before ParseEntries adds to it, and evaluation
    /// runs only after parsing has set the bracket state. An empty source, or one beginning with
    /// ";(", is marked balanced with no entries and is never parsed or compiled. When brackets
    /// don't balance, no group is compiled and allSucceeded stays true.
    /// </summary>
    public ScriptTemplate(string a)
    {
        SetSource(a);
        SetEntries([]);
        if (a.Length is 0)
        {
            SetIsBalanced(true);
            SetErrorMessage(string.Empty);
            return;
        }
        if (a.Length > 1 && a[0] == ';' && a[1] == '(')
        {
            SetIsBalanced(true);
            SetErrorMessage(string.Empty);
            return;
        }
        ParseEntries();
        if (HasBalancedBrackets())
        {
            EvaluateEntries();
            return;
        }
    }
    public string GetSource() => source;

    public void SetSource(string a) => source = a;

    public List<JobStatus> GetEntries() => entries;

    public void SetEntries(List<JobStatus> a) => entries = a;

    public bool HasBalancedBrackets() => isBalanced;

    public void SetIsBalanced(bool a) => isBalanced = a;

    public string GetErrorMessage() => errorMessage;

    public void SetErrorMessage(string a) => errorMessage = a;

    /// <summary>
    /// Scans the source once with a depth counter and records only outermost groups. A '(' at depth
    /// 0 starts a new JobStatus at that index, and the ')' that brings depth back to 0 closes it.
    /// For "a(b(c))d" the group starts at 1, the inner pair moves depth to 2 and back to 1, and the
    /// ')' at 6 closes it.
    /// </summary>
    public void ParseEntries()
    {
        var current = new JobStatus();
        var depth = 0;
        for (var i = 0; i < GetSource().Length; i++)
        {
            var t = GetSource()[i];

            if (t == '(')
            {
                if (depth == 0)
                {
                    JobStatus code = new()
                    {

                    }; code.SetLayerIndex(i);
                    // Only a depth-0 '(' replaces current, so inner parentheses stay part of the
                    // enclosing group's text and never become separate entries.
                    current = code;
                }
                depth++;
                continue;
            }
            if (t != ')') continue;

            depth--;

            if (depth != 0) continue;

            current.SetTotalLayers(i);
            // The length is end - start + 1, so both parentheses are included; for the example
            // above that is Substring(1, 6) = "(b(c))". ExpandPlaceholders later replaces exactly
            // this text.
            current.SetName(GetSource().Substring(current.GetLayerIndex(), current.GetTotalLayers() - current.GetLayerIndex() + 1));
            GetEntries().Add(current);
        }
        // A final depth other than zero, such as 1 for "(a" or -1 for "a)", marks the source
        // unbalanced. Groups already closed stay in the list, but the constructor will not
        // evaluate them.
        if (depth == 0)
        {
            SetIsBalanced(true);
            SetErrorMessage(string.Empty);
            return;
        }
        SetIsBalanced(false);
        SetErrorMessage(ResourceStrings2.ldo());
        messages = ResourceStrings2.ldc();

    }

    /// <summary>
    /// Compiles each group independently. A group that fails validation or throws adds a message
    /// and clears allSucceeded, but the loop still goes on to the remaining groups. Such a group's
    /// profile is never set, and ExpandPlaceholders calls GetProfile only while allSucceeded is
    /// still true.
    /// </summary>
    public void EvaluateEntries()
    {
        foreach (JobStatus entry in GetEntries())
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            try
            {

                if (FormulaEvaluator.Validate(entry.GetName(), knownNames, null))
                    entry.SetProfile(new FormulaEvaluator(entry.GetName(), knownNames, null));
                else
                {
                    messages += ResourceStrings2.ldc();
                    allSucceeded = false;
                }
            }
            catch (Exception exception)
            {
                messages += exception.Message;
                allSucceeded = false;
            }

            // Timing is taken whether compilation succeeded or failed, and the value stored
            // through SetElapsedTicks is elapsed milliseconds.
            stopwatch.Stop();
            entry.SetElapsedTicks(stopwatch.ElapsedMilliseconds);
        }
    }
    /// <summary>
    /// Returns a copy of the source with groups and tokens replaced for one layer. Source and
    /// entries are left unchanged, so it can be called for each layer in turn. extraValue fills the
    /// first formula value and one token, and extraIndex fills another token.
    /// </summary>
    public string ExpandPlaceholders(int layer, int layerCount, PrintProfile profile, Machine machine, int extraIndex, int extraValue)
    {
        var text = string.Copy(GetSource());
        var bottomLayers = profile.GetBottomLayerCount(machine.Type);
        // Lift time in milliseconds: distance over speed/60 gives seconds for a per-minute speed,
        // times 1000. With distance 5 and speed 60 that is 5000; a retract speed of 150 adds
        // 1000*5/2.5 = 2000, for 7000 in total. Layers below bottomLayers use the bottom lift
        // speed for the first leg only, while the retract leg always uses ZLiftSpeedRetract.
        var liftTime = (int)(1000f * profile.ZLiftDistance / (profile.ZLiftSpeed / 60.0));

        if (layer < bottomLayers)
        {
            liftTime = (int)(1000f * profile.ZLiftDistance / (profile.ZLiftSpeedBottom / 60.0));
        }

        liftTime += (int)(1000f * profile.ZLiftDistance / (profile.ZLiftSpeedRetract / 60.0));

        var layerHeight = AppSettings.GetSliceEngine().GetLayer(layer).Thickness;
        var layerExposure = AppSettings.GetSliceEngine().GetLayerExposure(layer, profile, machine);

        // Fixed at -1 here; the same value feeds both the formula values and its own token further
        // down.
        int bottomTransitionLayer = -1;
        // Formulas are applied only when the source balanced and every group compiled. Otherwise
        // the groups' text stays in place, and the token pass below replaces any tokens inside it
        // one by one.
        if (HasBalancedBrackets())
        {
            if (allSucceeded)
            {
                foreach (JobStatus entry in GetEntries())
                {
                    // 43 values, the same count as knownNames, so keep the two lists aligned when
                    // changing either. layer and layerCount each appear twice, and three slots
                    // hold 0.
                    var values = new double[]
                    {
                       extraValue, layerHeight, profile.ExposureTimeBottom, layerExposure, profile.ExposureNrOfBottomLayers, bottomTransitionLayer, profile.ExposureOffTimeBetweenLayersBottom,
                        profile.ExposureOffTimeBetweenLayers, layer, layerCount, liftTime, layer,  0,
                        layerCount, 0,0, layerHeight, profile.ZLiftDistanceRetractSlowBottom,
                        profile.ZLiftDistanceRetractFastBottom, profile.ZLiftDistanceRetractFast, profile.ZLiftDistanceRetractSlow,
                        profile.ZLiftDistanceFastBottom, profile.ZLiftDistanceFast, profile.ZLiftDistanceBottom,
                        profile.ZLiftDistance, profile.ZLiftSpeedRetractFastBottom, profile.ZLiftSpeedRetractFast, profile.ZLiftSpeedFastBottom,
                        profile.ZLiftSpeedFast, profile.ZLiftSpeedRetractBottom, profile.ZLiftSpeedRetract, profile.ZLiftSpeedBottom,
                       profile.ZLiftSpeed, profile.ZLiftSpeedBottom, profile.ZLiftSpeedRetractBottom, profile.ZLiftSpeedRetract, profile.ExposureOffTimeBetweenLayersBottom,
                        profile.ExposureOffTimeBetweenLayers, profile.RestTimeBeforeLiftBottom, profile.RestTimeBeforeLift,
                        profile.RestTimeAfterLiftBottom, profile.RestTimeAfterLift, profile.TransitionLayers
                    };
                    var result = entry.GetProfile().Evaluate(values);

                    // The fraction test uses Math.Abs, so -12.5 (remainder -0.5) counts as
                    // fractional like 12.5 and takes the first format. A value such as 12.0000004
                    // is within 1e-6 and takes the second. Replace hits every occurrence, so
                    // identical groups get the same text.
                    if (Math.Abs((result % 1.0)) > 1E-06)
                    {
                        text = text.Replace(entry.GetName(), result.ToString(ResourceStrings.GetString(1582530249)));
                    }
                    else
                    {
                        text = text.Replace(entry.GetName(), result.ToString(ResourceStrings.GetString(1582506547)));
                    }
                }
            }
        }

        // Token pass: each resource-string token is swapped for one value in sequence on the
        // running text, so a token that contains another token as a substring must be replaced
        // before it. Float-cast profile values share one format, and the timing and count values
        // share another.
        text = text.Replace(ResourceStrings.GetString(1582486771), layerHeight.ToString(ResourceStrings.GetString(1582530249)));
        text = text.Replace(ResourceStrings.GetString(1582403032), ((float)profile.ZLiftSpeedBottom).ToString(ResourceStrings.GetString(1582530249)));
        text = text.Replace(ResourceStrings.GetString(1582489179), ((float)profile.ZLiftSpeedRetract).ToString(ResourceStrings.GetString(1582530249)));
        text = text.Replace(ResourceStrings.GetString(1582403012), ((float)profile.ZLiftSpeedRetractBottom).ToString(ResourceStrings.GetString(1582530249)));
        text = text.Replace(ResourceStrings.GetString(1582402894), ((float)profile.ZLiftSpeedRetractFastBottom).ToString(ResourceStrings.GetString(1582530249)));
        text = text.Replace(ResourceStrings.GetString(1582487247), ((float)profile.ZLiftSpeedRetractBottom).ToString(ResourceStrings.GetString(1582530249)));
        text = text.Replace(ResourceStrings.GetString(1582402830), ((float)profile.ZLiftSpeedFastBottom).ToString(ResourceStrings.GetString(1582530249)));
        text = text.Replace(ResourceStrings.GetString(1582487079), ((float)profile.ZLiftSpeedBottom).ToString(ResourceStrings.GetString(1582530249)));


        text = text.Replace(ResourceStrings.GetString(1582402923), ((float)profile.ZLiftSpeedRetractFast).ToString(ResourceStrings.GetString(1582530249)));
        text = text.Replace(ResourceStrings.GetString(1582487276), ((float)profile.ZLiftSpeedRetract).ToString(ResourceStrings.GetString(1582530249)));
        text = text.Replace(ResourceStrings.GetString(1582402866), ((float)profile.ZLiftSpeedFast).ToString(ResourceStrings.GetString(1582530249)));
        text = text.Replace(ResourceStrings.GetString(1582487191), ((float)profile.ZLiftSpeed).ToString(ResourceStrings.GetString(1582530249)));
        text = text.Replace(ResourceStrings.GetString(1582402600), ((float)profile.ZLiftDistanceRetractFastBottom).ToString(ResourceStrings.GetString(1582530249)));
        text = text.Replace(ResourceStrings.GetString(1582402578), ((float)profile.ZLiftDistanceRetractSlowBottom).ToString(ResourceStrings.GetString(1582530249)));
        text = text.Replace(ResourceStrings.GetString(1582402694), ((float)profile.ZLiftDistanceFastBottom).ToString(ResourceStrings.GetString(1582530249)));
        text = text.Replace(ResourceStrings.GetString(1582487063), ((float)profile.ZLiftDistanceBottom).ToString(ResourceStrings.GetString(1582530249)));
        text = text.Replace(ResourceStrings.GetString(1582402758), ((float)profile.ZLiftDistanceRetractFast).ToString(ResourceStrings.GetString(1582530249)));
        text = text.Replace(ResourceStrings.GetString(1582402790), ((float)profile.ZLiftDistanceRetractSlow).ToString(ResourceStrings.GetString(1582530249)));
        text = text.Replace(ResourceStrings.GetString(1582402727), ((float)profile.ZLiftDistanceFast).ToString(ResourceStrings.GetString(1582530249)));
        text = text.Replace(ResourceStrings.GetString(1582487096), ((float)profile.ZLiftDistance).ToString(ResourceStrings.GetString(1582530249)));
        text = text.Replace(ResourceStrings.GetString(1582403049), profile.ExposureOffTimeBetweenLayersBottom.ToString(ResourceStrings.GetString(1582506547)));
        text = text.Replace(ResourceStrings.GetString(1582402991), profile.RestTimeBeforeLiftBottom.ToString(ResourceStrings.GetString(1582506547)));
        text = text.Replace(ResourceStrings.GetString(1582403185), profile.RestTimeAfterLiftBottom.ToString(ResourceStrings.GetString(1582506547)));
        text = text.Replace(ResourceStrings.GetString(1582402955), profile.ExposureOffTimeBetweenLayers.ToString(ResourceStrings.GetString(1582506547)));
        text = text.Replace(ResourceStrings.GetString(1582403151), profile.RestTimeBeforeLift.ToString(ResourceStrings.GetString(1582506547)));
        text = text.Replace(ResourceStrings.GetString(1582403094), profile.RestTimeAfterLift.ToString(ResourceStrings.GetString(1582506547)));
        text = text.Replace(ResourceStrings.GetString(1582403129), profile.TransitionLayers.ToString(ResourceStrings.GetString(1582506547)));
        text = text.Replace(ResourceStrings.GetString(1582400370), profile.ExposureTimeBottom.ToString(ResourceStrings.GetString(1582506547)));
        text = text.Replace(ResourceStrings.GetString(1582400286), layerExposure.ToString(ResourceStrings.GetString(1582506547)));
        text = text.Replace(ResourceStrings.GetString(1582400268), profile.ExposureNrOfBottomLayers.ToString(ResourceStrings.GetString(1582506547)));
        text = text.Replace(ResourceStrings.GetString(1582400317), bottomTransitionLayer.ToString(ResourceStrings.GetString(1582506547)));
        text = text.Replace(ResourceStrings.GetString(1582400503), layer.ToString());
        text = text.Replace(ResourceStrings.GetString(1582400484), layerCount.ToString());
        text = text.Replace(ResourceStrings.GetString(1582400406), liftTime.ToString());
        text = text.Replace(ResourceStrings.GetString(1582400325), extraValue.ToString());
        // Uses the first loaded model whose mode is 0 and that is shown. If there is none, a fixed
        // resource string stands in as the file name.
        var material = AppSettings.LoadedModels.Where(model => (int)model.GetMode() is 0 && model.IsShown).FirstOrDefault();
        string filename = material is null ? ResourceStrings.GetString(1582403289) : material.ModelName;
        text = text.Replace(ResourceStrings.GetString(1582403272), filename);
        text = text.Replace(ResourceStrings.GetString(1582403319), extraIndex.ToString());
        // The total volume and the exposure tokens below are divided by 1000 before formatting.
        // Their undivided exposure-off counterparts keep the raw value with the other format.
        text = text.Replace(ResourceStrings.GetString(1582403230), (AppSettings.GetTotalVolume() / 1000f).ToString(ResourceStrings.GetString(1582503692)));
        text = text.Replace(ResourceStrings.GetString(1582403214), profile.PName);
        text = text.Replace(ResourceStrings.GetString(1582403259), (AppSettings.GetTotalWeight()).ToString(ResourceStrings.GetString(1582530249)));
        text = text.Replace(ResourceStrings.GetString(1582403241), (AppSettings.GetTotalCost()).ToString(ResourceStrings.GetString(1582530249)));
        text = text.Replace(ResourceStrings.GetString(1582403420), (machine.PixelsX).ToString());
        text = text.Replace(ResourceStrings.GetString(1582403405), (machine.PixelsY).ToString());
        text = text.Replace(ResourceStrings.GetString(1582403394), (machine.SizeX).ToString(ResourceStrings.GetString(1582503692)));
        text = text.Replace(ResourceStrings.GetString(1582403438), (machine.SizeY).ToString(ResourceStrings.GetString(1582503692)));
        text = text.Replace(ResourceStrings.GetString(1582489335), (machine.SizeZ).ToString(ResourceStrings.GetString(1582503692)));
        text = text.Replace(ResourceStrings.GetString(1582403354), (layerExposure / 1000f).ToString(ResourceStrings.GetString(1582503692)));
        text = text.Replace(ResourceStrings.GetString(1582403328), (profile.ExposureTimeBottom / 1000f).ToString(ResourceStrings.GetString(1582503692)));
        text = text.Replace(ResourceStrings.GetString(1582403364), (profile.ExposureOffTimeBetweenLayersBottom / 1000f).ToString(ResourceStrings.GetString(1582503692)));
        text = text.Replace(ResourceStrings.GetString(1582400305), (profile.ExposureOffTimeBetweenLayersBottom).ToString(ResourceStrings.GetString(1582506547)));
        text = text.Replace(ResourceStrings.GetString(1582403583), (profile.ExposureOffTimeBetweenLayers / 1000f).ToString(ResourceStrings.GetString(1582503692)));
        text = text.Replace(ResourceStrings.GetString(1582400467), (profile.ExposureOffTimeBetweenLayers).ToString(ResourceStrings.GetString(1582506547)));
        text = text.Replace(ResourceStrings.GetString(1582403480), machine.Name);
        {

            // Layer tokens come in four forms, the layer as is and layer + 1, each plain and with
            // a format, so layer 0 renders as 0 and 1.
            text = text.Replace(ResourceStrings.GetString(1582403461), layer.ToString()).Replace(ResourceStrings.GetString(1582403491), layer.ToString(ResourceStrings.GetString(1582537842)))
        .Replace(ResourceStrings.GetString(1582401601), (layer + 1).ToString()).Replace(ResourceStrings.GetString(1582401642), (layer + 1).ToString(ResourceStrings.GetString(1582537842)));

            // A custom setting is substituted only when its key is non-empty, and its token is a
            // fixed prefix followed by that key. With an empty key the step is skipped and any
            // such token stays in the text.
            if (!string.IsNullOrEmpty(profile.CustomSetting1Key))
            {
                text = text.Replace(ResourceStrings.GetString(1582536906) + profile.CustomSetting1Key, profile.CustomSetting1.ToString(ResourceStrings.GetString(1582504100)));
            }

            if (!string.IsNullOrEmpty(profile.CustomSetting2Key))
            {
                text = text.Replace(ResourceStrings.GetString(1582536906) + profile.CustomSetting2Key, profile.CustomSetting2.ToString(ResourceStrings.GetString(1582504100)));
            }

            if (!string.IsNullOrEmpty(profile.CustomSetting3Key))
            {
                text = text.Replace(ResourceStrings.GetString(1582536906) + profile.CustomSetting3Key, profile.CustomSetting3.ToString(ResourceStrings.GetString(1582504100)));
            }

            if (!string.IsNullOrEmpty(profile.CustomSetting4Key))
            {
                text = text.Replace(ResourceStrings.GetString(1582536906) + profile.CustomSetting4Key, profile.CustomSetting4.ToString(ResourceStrings.GetString(1582504100)));
            }

            if (!string.IsNullOrEmpty(profile.CustomSetting5Key))
            {
                text = text.Replace(ResourceStrings.GetString(1582536906) + profile.CustomSetting5Key, profile.CustomSetting5.ToString(ResourceStrings.GetString(1582504100)));
            }
        }

        return text;
    }
    /// <summary>
    /// Reads an integer that follows one of two tags, after placeholder expansion with extraIndex
    /// and extraValue both 0. Every path that does not find a leading tag followed by a valid
    /// integer returns 0, so 0 also means no value.
    /// </summary>
    public int ParseTagValue(int layer, int layerCount, PrintProfile profile, Machine machine)
    {
        if (GetSource().Length == 0)
        {
            return 0;
        }
        // A source that starts with ';' is skipped unless it contains either tag.
        if (GetSource()[0] == ';' && !GetSource().Contains(ResourceStrings.GetString(1582401559)) && !GetSource().Contains(ResourceStrings.GetString(1582401546)))
        {
            return 0;
        }
        var str = ExpandPlaceholders(layer, layerCount, profile, machine, 0, 0);
        var text = string.Copy(str).Trim();
        // When the source contains this marker string but neither tag, only the first non-empty
        // ';'-separated segment of the expanded text is kept, trimmed.
        if (GetSource().Contains(ResourceStrings.GetString(1582500785)))
        {
            if (!GetSource().Contains(ResourceStrings.GetString(1582401559)) && !GetSource().Contains(ResourceStrings.GetString(1582401546)))
            {
                text = str.Split([';'], StringSplitOptions.RemoveEmptyEntries)[0].Trim();
            }
        }
        // The first tag is checked before the second. The text's first six characters must equal
        // the tag, and then every occurrence of the tag is removed before parsing. A tag followed
        // by 250 leaves "250", which parses to 250; "250 x" fails TryParse and gives 0.
        if (text.Contains(ResourceStrings.GetString(1582401559)))
        {
            if (text[..6].Equals(ResourceStrings.GetString(1582401559)))
            {
                int value = 0;
                if (int.TryParse(text.Replace(ResourceStrings.GetString(1582401559), string.Empty), out value))
                {
                    return value;
                }
                return 0;
            }
            return 0;
        }
        // Same test for the second tag over eight characters; it is reached only when the first
        // tag appears nowhere in the text.
        if (text.Contains(ResourceStrings.GetString(1582401546)))
        {
            if (text[..8].Equals(ResourceStrings.GetString(1582401546)))
            {
                int value = 0;
                if (int.TryParse(text.Replace(ResourceStrings.GetString(1582401546), string.Empty), out value))
                {
                    return value;
                }
                return 0;
            }
            return 0;
        }
        return 0;
    }

    /// <summary>
    /// Set only through the setters. source is the raw template that ExpandPlaceholders copies and
    /// ParseTagValue inspects, and entries holds the outermost groups in source order.
    /// </summary>
    private string source;
    private List<JobStatus> entries;
    private bool isBalanced;
    private string errorMessage;
}
