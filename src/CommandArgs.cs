/// <summary>
/// Console arguments of a command without options of its own (ExportCommand's report): parsed
/// and described by SettingsBase like every other argument set.
/// </summary>
internal sealed class CommandArgs : SettingsBase
{
    /// <summary>Reads "name value" pairs into the settings; false on an unknown or bad argument.</summary>
    public bool Parse(string[] args) => ValidateAttributes(args);

    /// <summary>The usage text: one line per setting.</summary>
    public string GetUsage() => DescribeAttributes();
}
