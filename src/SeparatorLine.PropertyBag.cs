using SkiaSharp;

/// <summary>
/// The separator line as the toolkit's colour band (IColorHolder, built by
/// ToolkitElementFactory.CreateColorBand as ColorBand): the tint is the line colour.
/// </summary>
public sealed partial class SeparatorLine : IColorHolder
{
    private string bandHelpText;
    private int bandIndex;
    private int bandRank;

    SKColor IColorHolder.Tint() => GetSkColor();

    void IColorHolder.Tint(SKColor value) => SetSkColor(value);

    string IPropertyBag.Label() => Name;
    void IPropertyBag.Label(string value) => Name = value ?? string.Empty;
    string IPropertyBag.Tag() => bandHelpText;
    void IPropertyBag.Tag(string value) => bandHelpText = value;
    bool IPropertyBag.IsActive() => Enabled;
    void IPropertyBag.IsActive(bool value) => Enabled = value;
    int IPropertyBag.Priority() => Height;
    void IPropertyBag.Priority(int value) => Height = value;
    int IPropertyBag.Order() => Width;
    void IPropertyBag.Order(int value) => Width = value;
    bool IPropertyBag.IsLocked() => Visible;
    void IPropertyBag.IsLocked(bool value) => Visible = value;
    int IPropertyBag.Weight() => Location.X;
    void IPropertyBag.Weight(int value) => Location = new System.Drawing.Point(value, Location.Y);
    int IPropertyBag.Depth() => Location.Y;
    void IPropertyBag.Depth(int value) => Location = new System.Drawing.Point(Location.X, value);
    int IPropertyBag.Index() => bandIndex;
    void IPropertyBag.Index(int value) => bandIndex = value;
    object IPropertyBag.Data() => base.Tag;
    void IPropertyBag.Data(object value) => base.Tag = value;
    int IPropertyBag.Rank() => bandRank;
    void IPropertyBag.Rank(int value) => bandRank = value;
}
