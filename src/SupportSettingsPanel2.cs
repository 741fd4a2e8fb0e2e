/*
 * Builds a settings page for a support profile and writes its geometry back on the primary action.
 * The constructor creates a titled container with an option list holding a preset selector,
 * height, width and depth inputs and a geometry-type combo. It adds a second container for the
 * base class layout, wires the preset selector and loads the medium preset. Choosing a preset only
 * overwrites the three size inputs. Nothing reaches the profile until OnPrimaryChanged copies the
 * inputs and the type into it.
 */
#pragma warning disable
using System;
using FCore.pelleria;
using FCore.objects;

internal sealed class SupportSettingsPanel2 : ChartViewBase {
    private SupportProfile selectedParameters;
    private INamedItem _nameItem;
    private IDisplaySettings _displaySettings;
    private IPropertyBag2 _presetSelector;
    private IFloatItem _heightValue;
    private IFloatItem _widthValue;
    private IFloatItem _depthValue;
    private IEnumOption<FSupportGeometryType> _geometryType;
    private INamedItem _secondNameItem;
    private IDisplaySettings _secondDisplaySettings;

    /// <summary>
    /// The support geometry page of a profile: a size preset (small to extra large) and the
    /// height, width, depth and geometry type the primary action applies to the profile.
    /// </summary>
    public SupportSettingsPanel2(ItemEventArgs model, SupportProfile profile) : base(model, LocalizedStrings.LocalizedText2213()) {
        selectedParameters = profile;
        ToolkitFactory f = AppHost.ControlToolkit;
        BuildChart(true);
        _nameItem = f.CreateContainer(LocalizedStrings.LocalizedText2213(), null);
        _displaySettings = f.CreateSelectableItem(null);
        _displaySettings.SetPalette(new float[] { 60, 40 });
        // The range 0 to 4 matches the five branches in OnPresetChanged.
        _presetSelector = f.CreatePercentRange("Preset", 1, 0, 4, 1, string.Empty, true);
        // Height is labelled with Y, width with X and depth with Z, the same mapping LoadValues
        // uses when filling them.
        _heightValue = f.CreateUnitInput(nameof(Point3F.Y), 1f, 0f, 100f, 0.1f, "mm");
        _widthValue = f.CreateUnitInput(nameof(Point3F.X), 1f, 0f, 100f, 0.1f, "mm");
        _depthValue = f.CreateUnitInput(nameof(Point3F.Z), 1f, 0f, 100f, 0.1f, "mm");
        _geometryType = f.CreateEnumComboBox<FSupportGeometryType>(nameof(FSupportGeometryType));
        foreach (IPropertyBag input in new IPropertyBag[] { _presetSelector, _heightValue, _widthValue, _depthValue, _geometryType }) {
            // Each option is added as a pair made of its tag and the input itself.
            _displaySettings.SetOptions(new object[] { input.Tag(), input });
        }
        _nameItem.AddChild(_displaySettings);
        _secondNameItem = f.CreateContainer(string.Empty, null);
        // The second container hosts the layout object supplied by the base class instead of a
        // newly created one.
        _secondDisplaySettings = layout;
        _secondNameItem.AddChild(_secondDisplaySettings);
        _presetSelector.AddChangedHandler(new EventHandler(OnPresetChanged));
        ((ISceneNode)Model).AddChildren(new IPropertyBag[] { _nameItem, _secondNameItem });
        // Starts from the medium values, which OnPresetChanged also loads for index 1.
        LoadValues(SupportProfile.CreateMediumPreset());
    }

    protected override void OnSecondaryChanged(object sender, EventArgs e) {
    }

    protected override void OnPrimaryChanged(object sender, EventArgs e) {
        // Arguments go in the order height, width, depth, which is Y, X, Z of the loaded point
        // rather than X, Y, Z.
        this.selectedParameters.ApplyGeometry(this._heightValue.Ratio(), this._widthValue.Ratio(), _depthValue.Ratio(), _geometryType.GetValue());
    }

    public void LoadValues(Point3F data) {
        this._widthValue.Ratio(data.X);
        this._heightValue.Ratio(data.Y);
        this._depthValue.Ratio(data.Z);
    }

    /// <summary>The medium preset comes as a Coordinate3 with the same component order.</summary>
    public void LoadValues(Coordinate3 data) {
        LoadValues(new Point3F(data.X, data.Y, data.Z));
    }

    public void RefreshView() {
        this.Model.Refresh();
    }

    private void OnPresetChanged(object sender, EventArgs e) {
        // Index 0 loads small, 1 medium, 2 standard and 3 large; 4 and any other value fall
        // through to extra large.
        if (_presetSelector.GetFirstIndex() == 0)
            LoadValues(SupportProfile.CreateSmallPreset());
        else if (_presetSelector.GetFirstIndex() == 1)
            LoadValues(SupportProfile.CreateMediumPreset());
        else if (_presetSelector.GetFirstIndex() == 2)
            LoadValues(SupportProfile.CreateStandardPreset());
        else if (_presetSelector.GetFirstIndex() == 3)
            LoadValues(SupportProfile.CreateLargePreset());
        else
            LoadValues(SupportProfile.CreateXLargePreset());
    }
}
