using System.Collections.Generic;

/// <summary>
/// What a mesh repair produced: the undo batch with one replace-mesh command per repaired model
/// (GetCommands) and the report lines shown to the user (GetLines).
/// </summary>
public sealed class RepairLog
{
    private readonly SupportBatch commands = new SupportBatch();
    private readonly List<string> lines = new List<string>();

    public SupportBatch GetCommands() => commands;

    public List<string> GetLines() => lines;

    public override string ToString() => string.Join(System.Environment.NewLine, lines);
}
