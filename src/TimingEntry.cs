/// <summary>One timed step of a command's function log: message, time in milliseconds, and whether it was a warning.</summary>
internal sealed class TimingEntry
{
    public string Msg { get; set; } = string.Empty;

    public long Time { get; set; }

    public bool FuncWarning { get; set; }

    public override string ToString() => Msg + ": " + Time + " ms" + (FuncWarning ? " (warning)" : string.Empty);
}
