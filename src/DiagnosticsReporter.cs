internal sealed class DiagnosticsReporter : ChartViewBase
{
    private bco _source;
    private bool _isUpdating;
    private INamedItem _titleItem;
    private IDisplaySettings _titleDisplay;
    private IColorItem _titleColor;
    private IIntSettings _limitSettings;
    private IImageItem _titleImage;
    private INamedItem _labelItem;
    private IDisplaySettings _labelDisplay;
    private IToggleItem _labelToggle;
    private IImageItem _labelImage;
    private IImageItem _labelIcon;
    private IColorItem _labelColor;
    private IImageItem _valueImage;
    private INamedItem _valueItem;
    private IDisplaySettings _valueDisplay;
    private IImageItem _valueIcon;
    private IColorItem _valueColor;
    private IImageItem _footerImage;
}

