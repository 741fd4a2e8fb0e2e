/*
 * Command that downloads the machine type list, stores it in AppSettings and logs one line per
 * machine. Execute starts the download and then blocks its thread, polling a flag that the
 * completion callback clears on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using FCore.pelleria;

/// <summary>
///     Downloads the list of available machine types and writes it to the log.
/// </summary>
internal sealed class MachineListCommand : CommandBase
{
    public MachineListCommand() : base(ResourceStrings.GetString(1582376004))
    {
        SetLabel(ResourceStrings.GetString(1582376036));
        SetTooltip(ResourceStrings.GetString(1582376036));
        IsLocked(false);
        SetIsLoaded(true);
        SetIndex(0);
    }

    public override string Code => ResourceStrings2.MachineListCode();

    public override string Description => ResourceStrings2.MachineListCode();

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
    }

    public override CommandResult Execute(params string[] args)
    {
        ProjectActions projectActions = new ProjectActions();
        List<FMachineListDto> machines = new List<FMachineListDto>();
        // Cleared only inside the main-thread callback, which ends the polling loop below.
        bool waiting = true;
        projectActions.BeginDownloadText(1, (message, current, total, detail) => AppHost.Log(message),
            (error, result, message) =>
            {
                // Settings are updated on the main thread; the flag is cleared once that work
                // has run.
                Profiler.RunOnMainThread(() =>
                {
                    if (error)
                    {
                        if (!string.IsNullOrEmpty(message))
                        {
                            AppHost.Log(message);
                        }
                    }
                    else
                    {
                        // On an error the list stays the empty one created above, so nothing is
                        // logged and Success is returned; Error is returned only when the
                        // downloaded result is null.
                        machines = (List<FMachineListDto>)result;
                        AppSettings.MachineUpdates = machines;
                        AppSettings.machineListReady = true;
                    }

                    waiting = false;
                });
            }, false);
        // Checks every 100 ms; results are read only after the callback has finished its settings
        // updates.
        while (waiting)
        {
            Thread.Sleep(100);
        }

        if (machines == null)
        {
            return CommandResult.Error;
        }

        foreach (FMachineListDto machine in machines)
        {
            AppHost.Log(machine.TypeId.ToString() + ResourceStrings.GetString(1582375951) + machine.Name);
        }

        return CommandResult.Success;
    }

    /// <summary>
    /// Logs the help text with one resource substring removed.
    /// </summary>
    public override void Commit()
    {
        AppHost.Log(GetHelpText().Replace(ResourceStrings.GetString(1582527902), string.Empty));
    }
}
