/*
 * Removes a machine from the settings' Machines2 list by id. If that machine was selected, it
 * selects the first remaining machine and reports the new machine, print profile and support
 * profile. The string overload validates arguments, rejects unknown ids and refuses to remove the
 * last machine before calling the typed overload. Commit prints the command's usage line.
 */
using System;
using System.Linq;
using FCore.pelleria;

sealed class RemoveMachineCommand : CommandBase
{
    public RemoveMachineCommand() : base(ResourceStrings.GetString(1582493223))
    {
        SetLabel(ResourceStrings.GetString(1582493223));
        SetTooltip(ResourceStrings.GetString(1582493223));
        IsLocked(false);
        SetIsLoaded(true);
        SetIndex(1);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Code()
        => ResourceStrings.GetString(1582493223);

    [System.Runtime.CompilerServices.SpecialName]
    public override string Caption()
        => ResourceStrings.GetString(1582493223);

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
    }

    public CommandResult RemoveMachine(MachineIdentity2 args)
    {
        var cmdargs = args;
        // Captured before removal, so the check compares against the selection as it stood when
        // the command was called.
        bool wasSelected = AppSettings.GetSelectedMachine().Id.Equals(cmdargs.MachineId);
        var machineToRemove = AppSettings.GetSettings().Machines2.FirstOrDefault(m => m.Id.Equals(cmdargs.MachineId));
        // An unknown id skips the removal and its message, yet the method still returns Success.
        if (machineToRemove != null)
        {
            AppSettings.GetSettings().Machines2.Remove(machineToRemove);
            AppHost.Output(ResourceStrings.GetString(1582493384) + machineToRemove.Id.ToString() + ResourceStrings.GetString(1582503020) + machineToRemove.Name);
        }
        if (wasSelected)
        {
            // Selects the first machine left in the list. This needs at least one machine to
            // remain, or First throws. The string overload ensures this by refusing to remove a
            // sole machine.
            AppSettings.SelectMachineById(AppSettings.GetSettings().Machines2.First().Id);
            // The machine, print profile and support profile lines are read from AppSettings after
            // the new selection, so they describe the switched-to state.
            AppHost.Output(ResourceStrings.GetString(1582493430) + AppSettings.GetSelectedMachine().Id.ToString() + ResourceStrings.GetString(1582503020) + AppSettings.GetSelectedMachine().Name + ResourceStrings.GetString(1582499431));
            AppHost.Output(ResourceStrings.GetString(1582493343) + AppSettings.GetPrintProfile().PId.ToString() + ResourceStrings.GetString(1582503020) + AppSettings.GetPrintProfile().PName + ResourceStrings.GetString(1582499431));
            AppHost.Output(ResourceStrings.GetString(1582493314) + AppSettings.GetSupportProfile().SId.ToString() + ResourceStrings.GetString(1582503020) + AppSettings.GetSupportProfile().SName + ResourceStrings.GetString(1582499431));
        }
        return CommandResult.Success;
    }

    public override CommandResult RemoveMachine(params string[] args)
    {
        var cmdargs = new MachineIdentity2();
        if (!cmdargs.ValidateAttributes(args))
            return CommandResult.InvalidArguments;
        // Example: with machines A and B, removing C prints an error and returns Error, while
        // removing A goes on to the count check.
        if (AppSettings.GetSettings().Machines2.Count(m => m.Id.Equals(cmdargs.MachineId)) == 0)
        {
            AppHost.Output(ResourceStrings.GetString(1582493347));
            return CommandResult.Error;
        }
        // Refusing the last machine guarantees the typed overload always has a machine to select.
        if (AppSettings.GetSettings().Machines2.Count() == 1)
        {
            AppHost.Output(ResourceStrings.GetString(1582493515));
            return CommandResult.Error;
        }
        return RemoveMachine(cmdargs);
    }

    public override void Commit()
    {
        var cmdargs = new MachineIdentity2();
        AppHost.Output(GetCommandName().Replace(ResourceStrings.GetString(1582527902), string.Empty) + ResourceStrings.GetString(1582503020) + cmdargs.DescribeAttributes());
    }
}
