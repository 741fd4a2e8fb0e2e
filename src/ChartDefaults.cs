/// <summary>
/// Keeps the default chart font, text sizes and padding in private fields fixed at construction.
/// </summary>
internal sealed class ChartDefaults
{
    private string fontName = ResourceStrings.GetString(1582505178);
    private double fontSize = 10d;
    private double titleSize = 12d;
    private double legendSize = 12d;
    private int padding = 24;

    public ChartDefaults()
    {
    }
}
