/// <summary>Console arguments of AddMachineCommand: the id of the machine to download and add.</summary>
internal sealed class MachineArguments : SettingsBase
{
    [GuidConverter("MachineId", null)]
    public Guid MachineId { get; set; } = Guid.Empty;

    public bool Parse(string[] args) => ValidateAttributes(args);

    public string GetUsage() => DescribeAttributes();
}

/// <summary>Console arguments of LicenseActivationCommand (none of its own).</summary>
internal sealed class Args : SettingsBase
{
    public bool ApplyAndCheckArguments(string[] args) => ValidateAttributes(args);

    public string GetCommandLine() => DescribeAttributes();
}
