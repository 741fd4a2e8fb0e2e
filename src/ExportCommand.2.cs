/*
 * Implements an export command that writes the text form of the primary or the secondary box of
 * each listed object to the host output. String arguments are first validated into a PartOptions
 * and then passed to the typed overload. Commit prints the command's usage line.
 */
using System;
using FCore.objects;

sealed class ExportCommand : CommandBase
{
    public ExportCommand() : base(ResourceStrings.GetString(1582490140))
    {
        SetLabel(ResourceStrings.GetString(1582490119));
        SetTooltip(ResourceStrings.GetString(1582490119));
        IsLocked(false);
        SetIsLoaded(true);
        SetIndex(2);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Code()
        => ResourceStrings2.ExportName();

    [System.Runtime.CompilerServices.SpecialName]
    public override string Caption()
        => ResourceStrings2.ExportName();

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
    }

    public CommandResult ExportSelection(PartOptions arguments)
    {
        // Makes one Output call per object in StlObjects. An empty list outputs nothing but still
        // returns Success.
        foreach (RenderContext part in arguments.StlObjects)
        {
            // PartOnly picks the primary box and otherwise the secondary box, applied the same way
            // to every object.
            if (arguments.PartOnly)
                AppHost.Output(part.GetPrimaryBox().ToString());
            else
                AppHost.Output(part.GetSecondaryBox().ToString());
        }

        return CommandResult.Success;
    }

    public override CommandResult ExportSelection(params string[] args)
    {
        PartOptions partOptions = new PartOptions();
        // When validation fails, the method returns InvalidArguments before any box is output.
        if (!partOptions.ValidateAttributes(args))
            return CommandResult.InvalidArguments;

        return ExportSelection(partOptions);
    }

    public override void Commit()
    {
        var b = new PartOptions();
        // Usage text is the command name with one resource substring removed, a separator string,
        // then the attribute description of a fresh PartOptions.
        AppHost.Output(GetCommandName().Replace(ResourceStrings.GetString(1582527902), string.Empty) + ResourceStrings.GetString(1582503020) + b.DescribeAttributes());
    }
}
