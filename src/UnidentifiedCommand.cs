using System;

/// <summary>
/// A registry slot whose command class is not in the sources (CommandRegistry creates ExportCommand5,
/// ExportCommand6, MeshCommand15, DebugCommand2 and AuxiliaryCommand, but no class left in src/ fits
/// them: every unregistered command of those categories is a copy of one already registered). The
/// slot keeps its place in its group but is hidden, and running it only reports that it is missing.
/// </summary>
internal abstract class UnidentifiedCommand : CommandBase
{
    protected UnidentifiedCommand(string slotName) : base(slotName)
    {
        SetLabel(slotName);
        IsExpanded(false);
        IsEnabled(false);
    }

    public override string Code() => Name();

    public override string Description() => Name();

    public override CommandResult Execute(string[] args)
    {
        AppHost.Log(Name() + ": this command is not available in this build.");
        return CommandResult.Error;
    }
}

internal sealed class ExportCommand5 : UnidentifiedCommand
{
    public ExportCommand5() : base(nameof(ExportCommand5)) { }
}

internal sealed class ExportCommand6 : UnidentifiedCommand
{
    public ExportCommand6() : base(nameof(ExportCommand6)) { }
}

internal sealed class MeshCommand15 : UnidentifiedCommand
{
    public MeshCommand15() : base(nameof(MeshCommand15)) { }
}

internal sealed class DebugCommand2 : UnidentifiedCommand
{
    public DebugCommand2() : base(nameof(DebugCommand2)) { }
}

internal sealed class AuxiliaryCommand : UnidentifiedCommand
{
    public AuxiliaryCommand() : base(nameof(AuxiliaryCommand)) { }
}
