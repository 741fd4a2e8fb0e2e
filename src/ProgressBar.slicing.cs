/// <summary>Setters the job panels use for the bar's value and maximum (both keep the text).</summary>
internal sealed partial class ProgressBar
{
    public void SetValue(int value) => SetProgress(Text, value, maximum);

    public void SetMaximum(int max) => SetProgress(Text, Value, max);
}
