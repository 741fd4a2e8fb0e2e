/*
 * Holds the controls of a support-generation settings panel and moves a SupportProfile into and
 * out of them. The constructor creates every control and six section groups. BuildParameterTree
 * lays them out under RootGroup and a section store. SubscribeEvents links toggles to
 * RefreshDependentStates and forwards four kinds of value change to handlers registered through
 * the Add/Remove methods. The controls are the only place the settings live, so a profile and the
 * panel agree only after ApplyProfile (profile to controls) or ReadProfile (controls to profile).
 */
using System;

using FCore.pelleria;

internal sealed class SupportSettingsModel : IDisposable
{
    /// <summary>
    /// Raised only from the handlers that SubscribeEvents attaches. They are private, so outside
    /// code joins them through the Add/Remove methods, and the ?.Invoke calls make an event with no
    /// handlers a no-op.
    /// </summary>
    private event EventHandler densityChanged;
    private event EventHandler structureChanged;
    private event EventHandler footChanged;
    /// <summary>
    /// Shared by both angle sliders, so a handler learns which angle moved only from the sender it
    /// receives.
    /// </summary>
    private event EventHandler angleChanged;

    /// <summary>
    /// The one group handed out. BuildParameterTree fills it with the top-level rows and then the
    /// section store.
    /// </summary>
    public IFrameSettings RootGroup;
    private ComboControl densityInput;
    private EnumSelector<SupportStructureType> structureTypeSelector;
    private EnumSelector<SupportFootType> footTypeSelector;
    /// <summary>
    /// Receives the six section groups as nodes in BuildParameterTree, and is then itself added to
    /// RootGroup.
    /// </summary>
    private IDocumentStore sectionStore;
    private IFrameSettings criticalGroup;
    private IFrameSettings creaseGroup;
    private IFrameSettings nonCriticalGroup;
    private IFrameSettings zMinimaGroup;
    private IFrameSettings internalGroup;
    private IFrameSettings structureGroup;
    /// <summary>
    /// Each control below is named in the constructor after the SupportProfile member it carries.
    /// Field names don't always match that member: lowerBorderPropsInput carries
    /// InternalSupportsLowerBorder, and lowerBorderToggle carries InternalSupportsLowerBorderProps.
    /// </summary>
    private CheckBoxInput criticalSurfaceToggle;
    private IFloatSettings criticalDensityInput;
    private ComboControl criticalAngleInput;
    private EnumSelector<PointSampling> criticalSamplingSelector;
    private CheckBoxInput ignoreSmallSurfacesToggle;
    private IFloatSettings ignoreSmallSurfacesAmountInput;
    private CheckBoxInput criticalSampleBorderToggle;
    private IFloatSettings criticalOffsetInput;
    private CheckBoxInput nonCriticalSurfaceToggle;
    private IFloatSettings nonCriticalDensityInput;
    private ComboControl nonCriticalAngleInput;
    private EnumSelector<PointSampling> nonCriticalSamplingSelector;
    private CheckBoxInput nonCriticalIgnoreSmallToggle;
    private IFloatSettings nonCriticalMinSizeInput;
    private CheckBoxInput nonCriticalSampleBorderToggle;
    private IFloatSettings nonCriticalOffsetInput;
    private CheckBoxInput creaseToggle;
    private IFloatSettings creaseDensityInput;
    private CheckBoxInput creaseOffsetToggle;
    private IFloatSettings creaseOffsetAmountInput;
    private CheckBoxInput ignoreSmallCreasesToggle;
    private IFloatSettings ignoreSmallCreasesAmountInput;
    private CheckBoxInput zMinimaToggle;
    private IFloatSettings tipMultiplierInput;
    private CheckBoxInput internalSupportsToggle;
    private DecimalBox feetCountInput;
    private IFloatSettings lowerBorderPropsInput;
    private CheckBoxInput lowerBorderToggle;
    private CheckBoxInput placeAboveBaseToggle;
    private IFloatSettings placeAboveBaseAmountInput;
    private CheckBoxInput structureSegmentsToggle;
    private IFloatSettings segmentsXInput;
    private IFloatSettings segmentsYInput;

    /// <summary>
    /// Makes the groups and inputs BuildParameterTree lays out, each named after the SupportProfile value ApplyProfile and
    /// ReadProfile copy through it; ranges start at 0 so no stored value is clamped on its way through the panel.
    /// </summary>
    public SupportSettingsModel()
    {
        // Every control and group is made by this one factory.
        ControlFactory f = AppStartup.Controls;
        // Toggle creates an unchecked check box, passing the profile name as both of its first two
        // arguments.
        CheckBoxInput Toggle(string name) => f.CreateCheckBox(name, name, false);
        // Amount creates a float input that starts at 0 with minimum 0 and the given maximum. It
        // uses a 0.1 step and "mm" unless the caller passes others.
        IFloatSettings Amount(string name, float maximum, string unit = "mm", float step = 0.1f) => f.CreateFloatInput(name, 0f, 0f, maximum, step, unit);
        RootGroup = f.CreateRuleSet(null);
        (criticalGroup, creaseGroup, nonCriticalGroup, zMinimaGroup, internalGroup, structureGroup) = (f.CreateRuleSet(null), f.CreateRuleSet(null), f.CreateRuleSet(null), f.CreateRuleSet(null), f.CreateRuleSet(null), f.CreateRuleSet(null));
        sectionStore = f.CreateDocumentStore();
        // The overall density slider starts at 100 and runs from 1 to 200 in steps of 1.
        // SetDensity divides by this value over 100.
        densityInput = f.CreatePercentSlider(nameof(SupportProfile.Density), 100, 1, 200, 1, "%");
        structureTypeSelector = f.CreateEnumSelector<SupportStructureType>(nameof(SupportProfile.SupportStructureType), string.Empty);
        footTypeSelector = f.CreateEnumSelector<SupportFootType>(nameof(SupportProfile.SupportFootType), string.Empty);
        criticalSurfaceToggle = Toggle(nameof(SupportProfile.CriticalSurface));
        criticalDensityInput = Amount(nameof(SupportProfile.CriticalSurfaceDensity), 100f);
        // The critical angle starts at 30 and the non-critical angle (further down) at 60; both
        // sliders run from 0 to 90 in whole steps.
        criticalAngleInput = f.CreatePercentSlider(nameof(SupportProfile.CriticalAngle), 30, 0, 90, 1, "°");
        criticalSamplingSelector = f.CreateEnumSelector<PointSampling>(nameof(SupportProfile.PointSampling), string.Empty);
        ignoreSmallSurfacesToggle = Toggle(nameof(SupportProfile.IgnoreSmallSurfaces));
        // Area thresholds use mm² with a 1000 ceiling, while densities and offsets stop at 100 mm.
        ignoreSmallSurfacesAmountInput = Amount(nameof(SupportProfile.IgnoreSmallSurfacesAmount), 1000f, "mm²");
        criticalSampleBorderToggle = Toggle(nameof(SupportProfile.CriticalSurfaceSampleBorder));
        criticalOffsetInput = Amount(nameof(SupportProfile.CriticalSurfaceOffset), 100f);
        nonCriticalSurfaceToggle = Toggle(nameof(SupportProfile.NonCriticalSurface));
        nonCriticalDensityInput = Amount(nameof(SupportProfile.NonCriticalSurfaceDensity), 100f);
        nonCriticalAngleInput = f.CreatePercentSlider(nameof(SupportProfile.NonCriticalAngle), 60, 0, 90, 1, "°");
        nonCriticalSamplingSelector = f.CreateEnumSelector<PointSampling>(nameof(SupportProfile.NonCriticalSurfacePointSampling), string.Empty);
        nonCriticalIgnoreSmallToggle = Toggle(nameof(SupportProfile.NonCriticalSurfaceIgnoreSmall));
        nonCriticalMinSizeInput = Amount(nameof(SupportProfile.NonCriticalSurfaceMinSize), 1000f, "mm²");
        nonCriticalSampleBorderToggle = Toggle(nameof(SupportProfile.NonCriticalSurfaceSampleBorder));
        nonCriticalOffsetInput = Amount(nameof(SupportProfile.NonCriticalSurfaceOffset), 100f);
        creaseToggle = Toggle(nameof(SupportProfile.Crease));
        creaseDensityInput = Amount(nameof(SupportProfile.CreaseDensity), 100f);
        creaseOffsetToggle = Toggle(nameof(SupportProfile.CreaseOffset));
        creaseOffsetAmountInput = Amount(nameof(SupportProfile.CreaseOffsetAmount), 100f);
        ignoreSmallCreasesToggle = Toggle(nameof(SupportProfile.IgnoreSmallCreases));
        ignoreSmallCreasesAmountInput = Amount(nameof(SupportProfile.IgnoreSmallCreasesAmount), 1000f);
        zMinimaToggle = Toggle(nameof(SupportProfile.ZMinima));
        // The tip multiplier is a plain factor capped at 10, shown with the unit "x".
        tipMultiplierInput = Amount(nameof(SupportProfile.ZMinimaTipMultiplier), 10f, "x");
        internalSupportsToggle = Toggle(nameof(SupportProfile.InternalSupports));
        // The only integer slider, starting at 0 within 0 to 100. ApplyProfile and ReadProfile
        // reach it through SetValue/GetValue, not SetWidth/GetWidth.
        feetCountInput = f.CreateIntSlider(nameof(SupportProfile.InternalSupportFeetCount), 0, 0, 100, 1, "-");
        lowerBorderPropsInput = Amount(nameof(SupportProfile.InternalSupportsLowerBorder), 1000f);
        lowerBorderToggle = Toggle(nameof(SupportProfile.InternalSupportsLowerBorderProps));
        placeAboveBaseToggle = Toggle(nameof(SupportProfile.PlaceAboveBase));
        placeAboveBaseAmountInput = Amount(nameof(SupportProfile.PlaceAboveBaseAmount), 1000f);
        structureSegmentsToggle = Toggle(nameof(SupportProfile.StructureSegments));
        // Segment counts step by 1 with a "-" unit, yet they are float inputs, so ReadProfile
        // truncates them with an int cast.
        segmentsXInput = Amount(nameof(SupportProfile.StructureSegmentsX), 100f, "-", 1f);
        segmentsYInput = Amount(nameof(SupportProfile.StructureSegmentsY), 100f, "-", 1f);
    }

    /// <summary>
    /// Lays out rows in the order of the calls. Each ApplyValues passes a label with its control, a
    /// toggle paired with its amount input, or a single item.
    /// </summary>
    public void BuildParameterTree()
    {
        // Every group, root and sections alike, gets the same two-element float array before its
        // rows are added.
        RootGroup.SetValues(new float[] { 40f, 60f });
        RootGroup.ApplyValues(new object[] { LocalizedStrings.LocalizedText2032496177(), densityInput });
        RootGroup.ApplyValues(new object[] { LocalizedStrings.LocalizedText2013(), structureTypeSelector });
        // The structure-type hint joins two string-table entries around the accent colour name, so
        // it follows the current palette.
        structureTypeSelector.SetHint(EncodedStringTable.LookupString(-2032514448) + ColorPalette.AccentColorName() + EncodedStringTable.LookupString(-2032504274));
        RootGroup.ApplyValues(new object[] { LocalizedStrings.FootTypeText(), footTypeSelector });
        // A row holding only a text entry, after the three top-level controls.
        RootGroup.ApplyValues(new object[] { EncodedStringTable.LookupString(-2032513257) });

        criticalGroup.SetValues(new float[] { 40f, 60f });
        criticalGroup.ApplyValues(new object[] { LocalizedStrings.LocalizedText2032498586(), criticalSurfaceToggle });
        criticalGroup.ApplyValues(new object[] { LocalizedStrings.LocalizedText2032496177(), criticalDensityInput });
        criticalGroup.ApplyValues(new object[] { LocalizedStrings.LocalizedText2032494768(), criticalAngleInput });
        criticalGroup.ApplyValues(new object[] { LocalizedStrings.LocalizedText2923(), criticalSamplingSelector });
        criticalGroup.ApplyValues(new object[] { LocalizedStrings.LocalizedText2142(), criticalSampleBorderToggle });
        criticalGroup.ApplyValues(new object[] { LocalizedStrings.LocalizedText276(), criticalOffsetInput });
        // Here the toggle takes the label's place and its amount input sits beside it. The same
        // pairing is used for crease offset, small-crease filtering, the non-critical minimum size
        // and place-above-base.
        criticalGroup.ApplyValues(new object[] { ignoreSmallSurfacesToggle, ignoreSmallSurfacesAmountInput });

        creaseGroup.SetValues(new float[] { 40f, 60f });
        creaseGroup.ApplyValues(new object[] { LocalizedStrings.LocalizedText2032498586(), creaseToggle });
        creaseGroup.ApplyValues(new object[] { LocalizedStrings.LocalizedText2032496177(), creaseDensityInput });
        creaseGroup.ApplyValues(new object[] { creaseOffsetToggle, creaseOffsetAmountInput });
        creaseGroup.ApplyValues(new object[] { ignoreSmallCreasesToggle, ignoreSmallCreasesAmountInput });

        nonCriticalGroup.SetValues(new float[] { 40f, 60f });
        nonCriticalGroup.ApplyValues(new object[] { LocalizedStrings.LocalizedText2032498586(), nonCriticalSurfaceToggle });
        nonCriticalGroup.ApplyValues(new object[] { LocalizedStrings.LocalizedText2032496177(), nonCriticalDensityInput });
        nonCriticalGroup.ApplyValues(new object[] { LocalizedStrings.LocalizedText223(), nonCriticalAngleInput });
        nonCriticalGroup.ApplyValues(new object[] { LocalizedStrings.LocalizedText2923(), nonCriticalSamplingSelector });
        nonCriticalGroup.ApplyValues(new object[] { LocalizedStrings.LocalizedText2142(), nonCriticalSampleBorderToggle });
        nonCriticalGroup.ApplyValues(new object[] { LocalizedStrings.LocalizedText276(), nonCriticalOffsetInput });
        nonCriticalGroup.ApplyValues(new object[] { nonCriticalIgnoreSmallToggle, nonCriticalMinSizeInput });

        zMinimaGroup.SetValues(new float[] { 40f, 60f });
        zMinimaGroup.ApplyValues(new object[] { LocalizedStrings.LocalizedText2032498586(), zMinimaToggle });
        zMinimaGroup.ApplyValues(new object[] { LocalizedStrings.ResourceText2032(), tipMultiplierInput });

        internalGroup.SetValues(new float[] { 40f, 60f });
        // The internal-supports toggle is a row on its own, and so is lowerBorderPropsInput after
        // the lower-border toggle row.
        internalGroup.ApplyValues(new object[] { internalSupportsToggle });
        internalGroup.ApplyValues(new object[] { LocalizedStrings.ResourceText212(), feetCountInput });
        internalGroup.ApplyValues(new object[] { LocalizedStrings.LowerBorderText(), lowerBorderToggle });
        internalGroup.ApplyValues(new object[] { lowerBorderPropsInput });

        structureGroup.SetValues(new float[] { 40f, 60f });
        structureGroup.ApplyValues(new object[] { placeAboveBaseToggle, placeAboveBaseAmountInput });
        structureGroup.ApplyValues(new object[] { structureSegmentsToggle });
        // Both segment inputs are set to layer 0 before being added to the structure group.
        segmentsYInput.SetLayer(0);
        segmentsXInput.SetLayer(0);
        structureGroup.ApplyValues(new object[] { LocalizedStrings.ResourceText1612(), segmentsXInput });
        structureGroup.ApplyValues(new object[] { LocalizedStrings.ResourceText1782(), segmentsYInput });

        // Each section group becomes a node in the store with a key from the string table, a
        // localized title, true as the fourth argument and an icon. The internal and structure
        // nodes pass null for the icon.
        sectionStore.SaveNode(EncodedStringTable.LookupString(-2032450851), LocalizedStrings.LocalizedText2032494624(), criticalGroup, true, IconCache.GetIcon(typeof(ArcDemoPanel), null));
        sectionStore.SaveNode(EncodedStringTable.LookupString(-2032448922), LocalizedStrings.LocalizedText225(), nonCriticalGroup, true, IconCache.GetIcon(typeof(OrangeCircleIcon), null));
        sectionStore.SaveNode(EncodedStringTable.LookupString(-2032494475), LocalizedStrings.LocalizedText2032494475(), creaseGroup, true, IconCache.GetIcon(typeof(CreaseIconDrawing), null));
        sectionStore.SaveNode(EncodedStringTable.LookupString(-2032454114), LocalizedStrings.ResourceText2002(), zMinimaGroup, true, IconCache.GetIcon(typeof(PointCurveLayout), null));
        sectionStore.SaveNode(EncodedStringTable.LookupString(-2032601769), LocalizedStrings.ResourceText214(), internalGroup, true, null);
        sectionStore.SaveNode(EncodedStringTable.LookupString(-2032451382), LocalizedStrings.LocalizedText0132(), structureGroup, true, null);
        // The store is added only after all six nodes exist, and as RootGroup's last row, so the
        // sections follow density, structure type, foot type and the text row.
        RootGroup.ApplyValues(new object[] { sectionStore });

        // Outside GUI mode the store's height is fixed at 260.
        if (!AppStartup.guiMode)
        {
            sectionStore.SetHeight(260);
        }

        // Without a licence from PowerLatticeCommand, structure-type option index 4 is disabled
        // while the other options stay selectable.
        if (!PowerLatticeCommand.HasLicense())
        {
            structureTypeSelector.DisableOption(4);
        }
    }

    /// <summary>
    /// Links controls in two ways. Eleven toggles just rerun RefreshDependentStates, so dependent
    /// inputs switch at once. Density, structure type, foot type and both angle sliders re-raise
    /// the private events with their original sender and args. It doesn't call
    /// RefreshDependentStates itself. The sample-border and lower-border toggles are not linked,
    /// and no control's state depends on them.
    /// </summary>
    public void SubscribeEvents()
    {
        criticalSurfaceToggle.AddCheckedChanged(delegate
        {
            RefreshDependentStates();
        });

        ignoreSmallSurfacesToggle.AddCheckedChanged(delegate
        {
            RefreshDependentStates();
        });

        nonCriticalSurfaceToggle.AddCheckedChanged(delegate
        {
            RefreshDependentStates();
        });

        nonCriticalIgnoreSmallToggle.AddCheckedChanged(delegate
        {
            RefreshDependentStates();
        });

        creaseToggle.AddCheckedChanged(delegate
        {
            RefreshDependentStates();
        });

        ignoreSmallCreasesToggle.AddCheckedChanged(delegate
        {
            RefreshDependentStates();
        });

        creaseOffsetToggle.AddCheckedChanged(delegate
        {
            RefreshDependentStates();
        });

        zMinimaToggle.AddCheckedChanged(delegate
        {
            RefreshDependentStates();
        });

        internalSupportsToggle.AddCheckedChanged(delegate
        {
            RefreshDependentStates();
        });

        structureSegmentsToggle.AddCheckedChanged(delegate
        {
            RefreshDependentStates();
        });

        placeAboveBaseToggle.AddCheckedChanged(delegate
        {
            RefreshDependentStates();
        });

        // Density changes are only forwarded here; SetDensity is not called, so applying a new
        // percentage to the surface densities is left to subscribers.
        densityInput.AddChanged(delegate (object sender, EventArgs e)
        {
            densityChanged?.Invoke(sender, e);
        });

        structureTypeSelector.AddSelectionChanged(delegate (object sender, EventArgs e)
        {
            structureChanged?.Invoke(sender, e);
        });

        footTypeSelector.AddSelectionChanged(delegate (object sender, EventArgs e)
        {
            footChanged?.Invoke(sender, e);
        });

        // Both angle sliders feed the same angleChanged event.
        criticalAngleInput.AddChanged(delegate (object sender, EventArgs e)
        {
            angleChanged?.Invoke(sender, e);
        });

        nonCriticalAngleInput.AddChanged(delegate (object sender, EventArgs e)
        {
            angleChanged?.Invoke(sender, e);
        });
    }

    /// <summary>
    /// Handlers added here run from the densityInput handler attached in SubscribeEvents, so they
    /// never fire if that method hasn't been called.
    /// </summary>
    public void AddDensityChanged(EventHandler handler)
    {
        densityChanged += handler;
    }

    /// <summary>
    /// Removing a handler that was never added leaves the event unchanged, as with any C# event.
    /// </summary>
    public void RemoveDensityChanged(EventHandler handler)
    {
        densityChanged -= handler;
    }

    public void AddStructureChanged(EventHandler handler)
    {
        structureChanged += handler;
    }

    public void RemoveStructureChanged(EventHandler handler)
    {
        structureChanged -= handler;
    }

    public void AddFootChanged(EventHandler handler)
    {
        footChanged += handler;
    }

    public void RemoveFootChanged(EventHandler handler)
    {
        footChanged -= handler;
    }

    /// <summary>
    /// A handler added once is called for changes on either angle slider.
    /// </summary>
    public void AddAngleChanged(EventHandler handler)
    {
        angleChanged += handler;
    }

    public void RemoveAngleChanged(EventHandler handler)
    {
        angleChanged -= handler;
    }

    /// <summary>
    /// Recomputes every dependent control's active state from the current toggles alone, so
    /// repeated calls in any order give the same result. Nested settings need both switches: with
    /// CriticalSurface on and IgnoreSmallSurfaces off, the area input is inactive while the ignore
    /// toggle stays active. Turning CriticalSurface off disables both.
    /// </summary>
    public void RefreshDependentStates()
    {
        criticalDensityInput.SetActive(criticalSurfaceToggle.IsChecked());
        criticalAngleInput.SetActive(criticalSurfaceToggle.IsChecked());
        criticalSamplingSelector.SetActive(criticalSurfaceToggle.IsChecked());
        criticalSampleBorderToggle.SetActive(criticalSurfaceToggle.IsChecked());
        criticalOffsetInput.SetActive(criticalSurfaceToggle.IsChecked());
        ignoreSmallSurfacesToggle.SetActive(criticalSurfaceToggle.IsChecked());
        ignoreSmallSurfacesAmountInput.SetActive(criticalSurfaceToggle.IsChecked() && ignoreSmallSurfacesToggle.IsChecked());

        // The non-critical block mirrors the critical one, with its minimum-size input gated by
        // both toggles.
        nonCriticalDensityInput.SetActive(nonCriticalSurfaceToggle.IsChecked());
        nonCriticalAngleInput.SetActive(nonCriticalSurfaceToggle.IsChecked());
        nonCriticalSamplingSelector.SetActive(nonCriticalSurfaceToggle.IsChecked());
        nonCriticalSampleBorderToggle.SetActive(nonCriticalSurfaceToggle.IsChecked());
        nonCriticalOffsetInput.SetActive(nonCriticalSurfaceToggle.IsChecked());
        nonCriticalIgnoreSmallToggle.SetActive(nonCriticalSurfaceToggle.IsChecked());
        nonCriticalMinSizeInput.SetActive(nonCriticalSurfaceToggle.IsChecked() && nonCriticalIgnoreSmallToggle.IsChecked());

        creaseOffsetToggle.SetActive(creaseToggle.IsChecked());
        creaseDensityInput.SetActive(creaseToggle.IsChecked());
        // Crease offset and small-crease amounts likewise need creaseToggle and their own toggle
        // to be checked.
        creaseOffsetAmountInput.SetActive(creaseOffsetToggle.IsChecked() && creaseToggle.IsChecked());
        ignoreSmallCreasesToggle.SetActive(creaseToggle.IsChecked());
        ignoreSmallCreasesAmountInput.SetActive(ignoreSmallCreasesToggle.IsChecked() && creaseToggle.IsChecked());

        // The Z-minima tip multiplier is active only while zMinimaToggle is checked.
        tipMultiplierInput.SetActive(zMinimaToggle.IsChecked());

        // All three internal-support controls follow only internalSupportsToggle.
        // lowerBorderToggle doesn't affect lowerBorderPropsInput.
        feetCountInput.SetActive(internalSupportsToggle.IsChecked());
        lowerBorderToggle.SetActive(internalSupportsToggle.IsChecked());
        lowerBorderPropsInput.SetActive(internalSupportsToggle.IsChecked());

        // Segment counts follow structureSegmentsToggle, and the place-above-base amount follows
        // its own toggle.
        segmentsXInput.SetActive(structureSegmentsToggle.IsChecked());
        segmentsYInput.SetActive(structureSegmentsToggle.IsChecked());
        placeAboveBaseAmountInput.SetActive(placeAboveBaseToggle.IsChecked());
    }

    /// <summary>
    /// Reads the selector directly, so the result reflects the panel at call time rather than any
    /// stored profile.
    /// </summary>
    public SupportStructureType GetStructureType()
    {
        return structureTypeSelector.GetSelected();
    }

    public SupportFootType GetFootType()
    {
        return footTypeSelector.GetSelected();
    }

    /// <summary>
    /// Only moves the selection; whether structureChanged fires depends on whether SetSelected
    /// raises the selection-changed handler.
    /// </summary>
    public void SetStructureType(SupportStructureType a)
    {
        structureTypeSelector.SetSelected(a);
    }

    public void SetFootType(SupportFootType a)
    {
        footTypeSelector.SetSelected(a);
    }

    /// <summary>
    /// Scales three surface densities from a base value a by the overall density percentage.
    /// Critical and crease get 4×a and non-critical 12×a, each divided by slider/100. With a = 1
    /// and the slider at 200, critical and crease get 4/2 = 2 and non-critical 12/2 = 6; at 50 they
    /// become 8 and 24.
    /// </summary>
    public void SetDensity(float a)
    {
        criticalDensityInput.SetWidth(4f * a / (densityInput.GetWidth() / 100f));
        creaseDensityInput.SetWidth(4f * a / (densityInput.GetWidth() / 100f));
        nonCriticalDensityInput.SetWidth(12f * a / (densityInput.GetWidth() / 100f));
    }

    /// <summary>
    /// The sliders were created with a 0 to 90 range in steps of 1, and the value is returned as a
    /// float.
    /// </summary>
    public float GetCriticalAngle()
    {
        return criticalAngleInput.GetWidth();
    }

    public float GetNonCriticalAngle()
    {
        return nonCriticalAngleInput.GetWidth();
    }

    /// <summary>
    /// Writes every profile field into its control. RefreshDependentStates runs last, so active
    /// states match the new toggles whether or not SetChecked raises the toggle handlers. Density
    /// and both angles are cast to int first, so 45.7 becomes 45, and a later ReadProfile returns
    /// 45.
    /// </summary>
    public void ApplyProfile(SupportProfile p)
    {
        densityInput.SetWidth((int)p.Density);
        structureTypeSelector.SetSelected(p.SupportStructureType);
        footTypeSelector.SetSelected(p.SupportFootType);

        criticalSurfaceToggle.SetChecked(p.CriticalSurface);
        criticalDensityInput.SetWidth(p.CriticalSurfaceDensity);
        criticalSamplingSelector.SetSelected(p.PointSampling);
        criticalOffsetInput.SetWidth(p.CriticalSurfaceOffset);
        // The critical angle is written after the critical toggle and other inputs, but the order
        // within a block doesn't matter because active states are only settled by the final
        // refresh.
        criticalAngleInput.SetWidth((int)p.CriticalAngle);
        ignoreSmallSurfacesToggle.SetChecked(p.IgnoreSmallSurfaces);
        ignoreSmallSurfacesAmountInput.SetWidth(p.IgnoreSmallSurfacesAmount);
        criticalSampleBorderToggle.SetChecked(p.CriticalSurfaceSampleBorder);

        nonCriticalSurfaceToggle.SetChecked(p.NonCriticalSurface);
        nonCriticalDensityInput.SetWidth(p.NonCriticalSurfaceDensity);
        nonCriticalSamplingSelector.SetSelected(p.NonCriticalSurfacePointSampling);
        nonCriticalOffsetInput.SetWidth(p.NonCriticalSurfaceOffset);
        nonCriticalAngleInput.SetWidth((int)p.NonCriticalAngle);
        nonCriticalIgnoreSmallToggle.SetChecked(p.NonCriticalSurfaceIgnoreSmall);
        nonCriticalMinSizeInput.SetWidth(p.NonCriticalSurfaceMinSize);
        nonCriticalSampleBorderToggle.SetChecked(p.NonCriticalSurfaceSampleBorder);

        creaseToggle.SetChecked(p.Crease);
        creaseDensityInput.SetWidth(p.CreaseDensity);
        creaseOffsetToggle.SetChecked(p.CreaseOffset);
        creaseOffsetAmountInput.SetWidth(p.CreaseOffsetAmount);
        ignoreSmallCreasesToggle.SetChecked(p.IgnoreSmallCreases);
        ignoreSmallCreasesAmountInput.SetWidth(p.IgnoreSmallCreasesAmount);

        zMinimaToggle.SetChecked(p.ZMinima);
        tipMultiplierInput.SetWidth(p.ZMinimaTipMultiplier);
        internalSupportsToggle.SetChecked(p.InternalSupports);
        lowerBorderToggle.SetChecked(p.InternalSupportsLowerBorderProps);
        lowerBorderPropsInput.SetWidth(p.InternalSupportsLowerBorder);
        // The feet count goes through SetValue because it is the one integer slider.
        feetCountInput.SetValue(p.InternalSupportFeetCount);

        structureSegmentsToggle.SetChecked(p.StructureSegments);
        segmentsXInput.SetWidth(p.StructureSegmentsX);
        segmentsYInput.SetWidth(p.StructureSegmentsY);

        placeAboveBaseToggle.SetChecked(p.PlaceAboveBase);
        placeAboveBaseAmountInput.SetWidth(p.PlaceAboveBaseAmount);

        // Without this call, inputs would keep the enabled state from before the profile was
        // applied.
        RefreshDependentStates();
    }

    /// <summary>
    /// Overwrites each field of the given profile from the controls, as the inverse of
    /// ApplyProfile. Inactive controls are still read, so a disabled amount keeps its last value in
    /// the profile instead of being cleared.
    /// </summary>
    public void ReadProfile(SupportProfile p)
    {
        p.Density = densityInput.GetWidth();
        p.SupportStructureType = structureTypeSelector.GetSelected();
        p.SupportFootType = footTypeSelector.GetSelected();

        p.CriticalSurface = criticalSurfaceToggle.IsChecked();
        p.CriticalSurfaceDensity = criticalDensityInput.GetWidth();
        p.PointSampling = criticalSamplingSelector.GetSelected();
        p.CriticalSurfaceOffset = criticalOffsetInput.GetWidth();
        p.CriticalAngle = criticalAngleInput.GetWidth();
        p.IgnoreSmallSurfaces = ignoreSmallSurfacesToggle.IsChecked();
        p.IgnoreSmallSurfacesAmount = ignoreSmallSurfacesAmountInput.GetWidth();
        p.CriticalSurfaceSampleBorder = criticalSampleBorderToggle.IsChecked();

        p.NonCriticalSurface = nonCriticalSurfaceToggle.IsChecked();
        p.NonCriticalSurfaceDensity = nonCriticalDensityInput.GetWidth();
        p.NonCriticalSurfacePointSampling = nonCriticalSamplingSelector.GetSelected();
        p.NonCriticalSurfaceOffset = nonCriticalOffsetInput.GetWidth();
        p.NonCriticalAngle = nonCriticalAngleInput.GetWidth();
        p.NonCriticalSurfaceIgnoreSmall = nonCriticalIgnoreSmallToggle.IsChecked();
        p.NonCriticalSurfaceMinSize = nonCriticalMinSizeInput.GetWidth();
        p.NonCriticalSurfaceSampleBorder = nonCriticalSampleBorderToggle.IsChecked();

        p.Crease = creaseToggle.IsChecked();
        p.CreaseDensity = creaseDensityInput.GetWidth();
        p.CreaseOffset = creaseOffsetToggle.IsChecked();
        p.CreaseOffsetAmount = creaseOffsetAmountInput.GetWidth();
        p.IgnoreSmallCreases = ignoreSmallCreasesToggle.IsChecked();
        p.IgnoreSmallCreasesAmount = ignoreSmallCreasesAmountInput.GetWidth();

        p.ZMinima = zMinimaToggle.IsChecked();
        p.ZMinimaTipMultiplier = tipMultiplierInput.GetWidth();
        p.InternalSupports = internalSupportsToggle.IsChecked();
        p.InternalSupportsLowerBorderProps = lowerBorderToggle.IsChecked();
        p.InternalSupportsLowerBorder = lowerBorderPropsInput.GetWidth();
        // The feet count is read as the slider's integer value, so no cast is needed here, unlike
        // the segment counts below.
        p.InternalSupportFeetCount = feetCountInput.GetValue();

        p.StructureSegments = structureSegmentsToggle.IsChecked();
        // Segment counts are truncated toward zero, so 12.9 becomes 12.
        p.StructureSegmentsX = (int)segmentsXInput.GetWidth();
        p.StructureSegmentsY = (int)segmentsYInput.GetWidth();

        p.PlaceAboveBase = placeAboveBaseToggle.IsChecked();
        p.PlaceAboveBaseAmount = placeAboveBaseAmountInput.GetWidth();
    }

    /// <summary>
    /// Switches RootGroup, structureGroup and internalGroup together; the critical, crease,
    /// non-critical and Z-minima groups are not touched here.
    /// </summary>
    public void SetPanelEnabled(bool a)
    {
        RootGroup.SetActive(a);
        structureGroup.SetActive(a);
        internalGroup.SetActive(a);
    }

    public void Dispose()
    {
    }
}
