/*
 * Implements a console command that selects a machine by id and logs the chosen machine, print
 * profile and support profile. Run parses the arguments into a MachineInfo, checks that the id
 * exists in the settings, and only then calls Execute. Save logs how to use the command, built
 * from the command name and the properties that MachineInfo describes. All console text comes from
 * EncodedStringTable lookups.
 */
using FCore.exceptions;
using FCore.pelleria;
using FCore.objects;
using System;
using System.Linq;

internal sealed class MachineInfoCommand : ElementBase2
{
    /// <summary>
    /// Category and description share one table entry, which GetTag and GetDescription also return.
    /// </summary>
    public MachineInfoCommand() : base(EncodedStringTable.LookupString(-2032649489))
    {
        SetCategory(EncodedStringTable.LookupString(-2032649481));

        SetDescription(EncodedStringTable.LookupString(-2032649481));

        SetDirty(false);

        SetPreview(true);

        SetSortOrder(1);
    }

    public override string GetTag()
    {
        return EncodedStringTable.LookupString(-2032649481);
    }

    public override string GetDescription()
    {
        return EncodedStringTable.LookupString(-2032649481);
    }

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
    }

    /// <summary>
    /// Execute does not check that the id exists; Run makes that check before calling it. After
    /// SelectMachine, each log line reads the profiles SceneState now reports, and the result is
    /// always Success.
    /// </summary>
    public CommandResult Execute(MachineInfo a)
    {
        SceneState.SelectMachine(a.MachineId);

        AppStartup.LogConsole(EncodedStringTable.LookupString(-2032634233) + SceneState.GetMachine().Id.ToString() + EncodedStringTable.LookupString(-2032513257) + SceneState.GetMachine().Name + EncodedStringTable.LookupString(-2032509674));

        AppStartup.LogConsole(EncodedStringTable.LookupString(-2032634130) + SceneState.GetPrintProfile().PId.ToString() + EncodedStringTable.LookupString(-2032513257) + SceneState.GetPrintProfile().PName + EncodedStringTable.LookupString(-2032509674));

        AppStartup.LogConsole(EncodedStringTable.LookupString(-2032634125) + SceneState.GetSupportProfile().SId.ToString() + EncodedStringTable.LookupString(-2032513257) + SceneState.GetSupportProfile().SName + EncodedStringTable.LookupString(-2032509674));

        return CommandResult.Success;
    }

    public override CommandResult Run(params string[] a)
    {
        MachineInfo request = new();

        if (!request.ParseArguments(a))
        {
            return CommandResult.InvalidArguments;
        }

        // Only a zero count matters here, so an id listed twice still proceeds to Execute.
        int matches = SceneState.GetSettings().Machines2.Count(m => m.Id.Equals(request.MachineId));

        if (matches == 0)
        {
            AppStartup.LogConsole(EncodedStringTable.LookupString(-2032634158));

            return CommandResult.Error;
        }

        return Execute(request);
    }

    public override void Save()
    {
        MachineInfo info = new();

        // A table string is removed from the command name, and the description of a fresh, empty
        // MachineInfo's properties is appended after another table string.
        AppStartup.LogConsole(GetName().Replace(EncodedStringTable.LookupString(-2032523339), string.Empty) + EncodedStringTable.LookupString(-2032513257) + info.DescribeProperties());
    }
}
