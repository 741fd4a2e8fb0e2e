/*
 * This command downloads the machine list and blocks until the download reports back. On success
 * it stores the list in SceneState and prints each machine's type id and name to the console.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using FCore.pelleria;

/// <summary>
/// Lists the known machines
/// </summary>
internal sealed class MachineListCommand2 : ElementBase2
{
    /// <summary>
    /// ctor
    /// </summary>
    public MachineListCommand2() : base("Browse Machines")
    {
        SetCategory("ethernet");
        SetDescription("ethernet");
        SetDirty(false);
        SetPreview(true);
        SetSortOrder(0);
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText044();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText044();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
    }

    public override CommandResult Run(params string[] args)
    {
        SettingsManager settingsManager = new SettingsManager();
        List<FMachineListDto> machines = new List<FMachineListDto>();
        bool working = true;

        // Progress messages go to the console. The completion callback hands its result to the UI
        // thread and then clears working, which releases the wait loop below.
        settingsManager.DownloadMachineList(1, (message, s, c, n) => AppStartup.LogConsole(message), (hasError, result, errorMessage) =>
        {
            SelectionHelper.InvokeOnUiThread(() =>
            {
                if (hasError)
                {
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        AppStartup.LogConsole(errorMessage);
                        return;
                    }
                }
                else
                {
                    machines = (List<FMachineListDto>)result;
                    SceneState.machineListDtos = machines;
                    SceneState.machineListLoaded = true;
                }
            });
            working = false;
        }, false);

        // Polls every 100 ms with no timeout, so Run returns only after the completion callback
        // has cleared working.
        while (working)
        {
            Thread.Sleep(100);
        }

        // machines starts as an empty list, so a reported error leaves it empty, and Run returns
        // Success with nothing printed. Error comes only when result casts to null.
        if (machines == null)
        {
            return CommandResult.Error;
        }

        foreach (var machineInfo in machines)
        {
            AppStartup.LogConsole(machineInfo.TypeId.ToString() + " - " + machineInfo.Name);
        }

        return CommandResult.Success;
    }

    public override void Save()
    {
        AppStartup.LogConsole(GetName().Replace("&", String.Empty));
    }
}
