/*
 * Replaces a stored machine with a freshly downloaded definition of the same type. The new machine
 * keeps the old one's name and default flag and, as chosen, its print and support profiles.
 * Execute parses arguments into MachineMergeSettings, checks that the machine id exists and calls
 * SwitchMachine. SwitchMachine starts the download, then polls every 100 ms until the completion
 * handler has run setMachine through Profiler.Invoke, and it succeeds only if setMachine produced
 * a new machine. Commit prints the command name with the default merge settings' properties.
 */
using System;
using System.Linq;
using System.Threading;
using FCore.pelleria;
using FCore.fui.Configuration.Dialogs;

internal class SwitchMachineCommand : CommandBase
{
    public SwitchMachineCommand() : base(ResourceStrings.GetString(1582377077))
    {
        SetLabel(ResourceStrings.GetString(1582377077));
        SetTooltip(ResourceStrings.GetString(1582377077));
        IsLocked(false);
        SetIsLoaded(true);
        SetIndex(3);
    }

    public override string Code() => ResourceStrings.GetString(1582377077);

    public override string Description() => ResourceStrings.GetString(1582377077);

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
    }

    public CommandResult SwitchMachine(MachineMergeSettings option)
    {
        // The lookup is repeated here, so SwitchMachine also returns Error with a message when it
        // is called without going through Execute.
        var i = AppSettings.GetSettings().Machines2.FirstOrDefault(a => a.Id.Equals(option.MachineId));
        if (i == null)
        {
            AppHost.WriteHosted(ResourceStrings.GetString(1582493347));
            return CommandResult.Error;
        }

        var actions = new ProjectActions();

        Machine WrapperMachine = null;
        var workDone = false;

        Action<bool, object, string> setMachine = (result, data, msg) =>
        {
            // A true result only logs the message and leaves WrapperMachine null, which makes
            // SwitchMachine return Error; the replacement below runs only on false.
            if (result)
            {
                if (!string.IsNullOrEmpty(msg))
                    AppHost.WriteHosted(msg);
                return;
            }

            var manName = i.Name;
            // The old entry is removed before the clone is added, and i is still read afterwards
            // for its name, its default flag and its profiles.
            AppSettings.GetSettings().Machines2.Remove(i);
            WrapperMachine = ((Machine)data).CloneMachine();
            WrapperMachine.Name = manName;

            if (i.Default)
                WrapperMachine.ToggleDefault();

            AppSettings.GetSettings().Machines2.Add(
                WrapperMachine
            );

            // TakeNew keeps only the downloaded profiles. TakeOld clears them and copies every old
            // profile. Merge copies only the old profiles whose name is not already present. With
            // downloaded A, B and old B, C, TakeNew gives A, B, TakeOld gives B, C, and Merge
            // gives A, B, C.
            if (option.MergePrintProfiles != MachineUpdateOptions.MergeOptions.TakeNew)
            {
                if (option.MergePrintProfiles == MachineUpdateOptions.MergeOptions.TakeOld)
                    WrapperMachine.printprofiles.Clear();
                foreach (var pp in i.printprofiles)
                {
                    if (option.MergePrintProfiles != MachineUpdateOptions.MergeOptions.Merge ||
                        !WrapperMachine.printprofiles.Any(p => p.PName.Equals(pp.PName)))
                        WrapperMachine.printprofiles.Add(pp.CloneForMachine(i, WrapperMachine, false, string.Empty));
                }
            }

            // Support profiles follow the same three rules, matched by SName and duplicated under
            // the new machine's id.
            if (option.MergeSupportProfiles != MachineUpdateOptions.MergeOptions.TakeNew)
            {
                if (option.MergeSupportProfiles == MachineUpdateOptions.MergeOptions.TakeOld)
                    WrapperMachine.supportprofiles.Clear();
                foreach (var sp in i.supportprofiles)
                    if (option.MergeSupportProfiles != MachineUpdateOptions.MergeOptions.Merge ||
                        !WrapperMachine.supportprofiles.Any(p => p.SName.Equals(sp.SName)))
                        WrapperMachine.supportprofiles.Add(
                            sp.Duplicate(WrapperMachine.Id, false, string.Empty)
                        );
            }

            // When the replaced machine was the selected one, the selection moves to the new id,
            // and the selected machine, print profile and support profile are logged.
            if (AppSettings.GetSelectedMachine().Id == i.Id)
            {
                AppSettings.SelectMachineById(WrapperMachine.Id);
                AppHost.WriteHosted(ResourceStrings.GetString(1582493430) + AppSettings.GetSelectedMachine().Id +
                                    ResourceStrings.GetString(1582503020) + AppSettings.GetSelectedMachine().Name +
                                    ResourceStrings.GetString(1582499431));
                AppHost.WriteHosted(ResourceStrings.GetString(1582493343) + AppSettings.GetPrintProfile().PId +
                                    ResourceStrings.GetString(1582503020) + AppSettings.GetPrintProfile().PName +
                                    ResourceStrings.GetString(1582499431));
                AppHost.WriteHosted(ResourceStrings.GetString(1582493314) + AppSettings.GetSupportProfile().SId +
                                    ResourceStrings.GetString(1582503020) + AppSettings.GetSupportProfile().SName +
                                    ResourceStrings.GetString(1582499431));
            }
        };

        // Progress messages go straight to the host output. The completion handler sets workDone
        // only after Profiler.Invoke returns from setMachine.
        actions.DownloadMachine(1, i.TypeId, true,
            (message, step, total, detail) => AppHost.WriteHosted(message),
            (result, data, msg) =>
            {
                Profiler.Invoke(() => setMachine(result, data, msg));
                workDone = true;
            });

        // Blocks the calling thread in 100 ms steps until the completion handler has set workDone,
        // so WrapperMachine holds its final value when it is read below.
        while (!workDone)
            Thread.Sleep(100);

        if (WrapperMachine == null)
            return CommandResult.Error;

        AppHost.WriteHosted(WrapperMachine.Id + ResourceStrings.GetString(1582503020) + WrapperMachine.Name +
                            ResourceStrings.GetString(1582376980));
        return CommandResult.Success;
    }

    public override CommandResult Execute(params string[] ws)
    {
        var o = new MachineMergeSettings();

        if (!o.TryValidate(ws))
            return CommandResult.InvalidArguments;

        if (AppSettings.GetSettings().Machines2.Count(a => a.Id.Equals(o.MachineId)) == 0)
        {
            AppHost.WriteHosted(ResourceStrings.GetString(1582493347));
            return CommandResult.Error;
        }

        return SwitchMachine(o);
    }

    public override void Commit()
    {
        var m = new MachineMergeSettings();
        // Prints the command name with one resource string removed, followed by the properties of
        // a new MachineMergeSettings.
        AppHost.WriteHosted(GetCommandName().Replace(ResourceStrings.GetString(1582527902), string.Empty) +
                            ResourceStrings.GetString(1582503020) + m.WriteProperties());
    }
}
