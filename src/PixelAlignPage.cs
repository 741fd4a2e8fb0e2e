using System;
using System.Linq;

/// <summary>
/// The settings page of the pixel align command (PixelAlignCommand, EI.cs): the bounding box point
/// that is snapped and the multiple of pixels it snaps to. The action button snaps the parts in
/// view (the selected ones when any are selected) and their linked copies.
/// </summary>
internal sealed class PixelAlignPage : IPresenter
{
    private INamedItem group;
    private IDisplaySettings table;
    private IColorItem pointLabel;
    private IIntSetting pointMenu;
    private IColorItem multipleLabel;
    private IScalableItem multipleInput;

    public PixelAlignPage(ISceneNode parent)
        : base(parent, ResourceStrings.GetString(1582529145), typeof(CheckerboardSample))
    {
        InitializePage();
        EventBus.Instance().Subscribe<ChangedEventArgs>(new Action<ChangedEventArgs>(OnModelsChanged), GetSubscriptionId());
        UpdateState();
    }

    protected override void BuildLayout()
    {
        EnableActionButton(false);
        PixelAlignOptions defaults = new PixelAlignOptions();
        group = AppHost.ControlToolkit.CreateContainer(ResourceStrings.GetString(1582529145), null);
        table = AppHost.ControlToolkit.CreateSelectableItem(null);
        pointLabel = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings.GetString(1582542805));
        pointMenu = AppHost.ControlToolkit.CreateMenu(string.Empty, null, typeof(BoundingBoxSideLocation));
        pointMenu.SetValue((int)defaults.BoundingBoxPoint);
        multipleLabel = AppHost.ControlToolkit.CreateThemedLabel("px");
        multipleInput = AppHost.ControlToolkit.CreateNumericUpDown(string.Empty, defaults.PixelMultiple, 1, 1000, 1, "px");
        table.SetPalette(new float[] { 50f, 50f });
        table.SetOptions(new object[] { pointLabel, pointMenu });
        table.SetOptions(new object[] { multipleLabel, multipleInput });
        group.AddChild(table);
        ParentNode.AddChildren(new IPropertyBag[] { group, ButtonBar });
    }

    /// <summary>Snaps the parts with the chosen point and pixel multiple.</summary>
    protected override void HandleAction(object sender, EventArgs e)
    {
        PixelAlignOptions options = new PixelAlignOptions();
        options.BoundingBoxPoint = (BoundingBoxSideLocation)pointMenu.GetValue2();
        options.PixelMultiple = Math.Max(1, multipleInput.Level());
        options.StlObjects = AppSettings.CountRegularModels() > 0
            ? AppSettings.GetRegularModels().ToList()
            : AppSettings.GetDisplayModels().ToList();
        options.LinkedCopies = AppSettings.GetLinkedCopies().ToList();
        CommandRegistry.PositionCommand7.AlignObjects(options);
    }

    private void OnModelsChanged(ChangedEventArgs e)
    {
        UpdateState();
    }

    protected override void UpdateState()
    {
        IsUpdating = true;
        ApplyEnabledState(AppSettings.CountDisplayModels() > 0);
        IsUpdating = false;
    }

    protected override void ApplyEnabledState(bool enabled)
    {
        base.ApplyEnabledState(enabled);
        group.IsActive(enabled);
    }
}
