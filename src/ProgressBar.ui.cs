internal sealed partial class ProgressBar
{
    /// <summary>The value that fills the bar.</summary>
    public int Maximum => maximum;

    /// <summary>Sets the current value, keeping text and maximum.</summary>
    public void __ncb24548b119df575bf69547a(int value) => SetProgress(Text, value, maximum);

    /// <summary>Sets the maximum (the length of the run), keeping text and value.</summary>
    public void __n0502c28f35d7b616c15d2fc7(int length) => SetProgress(Text, Value, length);
}
