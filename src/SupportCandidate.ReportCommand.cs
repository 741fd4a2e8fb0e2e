using FCore.objects;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ReportCommand : CommandBase
{
    /// <summary>
    /// Command that prints the machine, profile and setting entries selected for a given machine
    /// id; it takes exactly the arguments that MachineRecord parses.
    /// </summary>
    public ReportCommand() : base(ResourceStrings.GetString(1582375514))
    {
        phg(ResourceStrings.GetString(1582375490));
        phi(ResourceStrings.GetString(1582375490));
        __n8729d21a2a599cc691896ba5(false);
        phq(true);
        phs(1);
    }

    public override string Name()
    {
        return ResourceStrings.GetString(1582375490);
    }

    public override string __n2f613f4dfeabb1b45565e8fc()
    {
        return ResourceStrings.GetString(1582375490);
    }

    protected override void OnLoad(EventArgs a)
    {
        base.OnLoad(a);
    }

    /// <summary>
    /// Switches the active machine to the record's id before reading, so the three lines printed
    /// always describe that machine, not the one previously active.
    /// </summary>
    public CommandResult ReportEntities(MachineRecord record)
    {
        AppSettings.vom(record.MachineId);
        AppHost.ajse(ResourceStrings.GetString(1582493430) + AppSettings.vof().Id + ResourceStrings.GetString(1582503020) + AppSettings.vof().Name + ResourceStrings.GetString(1582499431));
        AppHost.ajse(ResourceStrings.GetString(1582493343) + AppSettings.voh().PId + ResourceStrings.GetString(1582503020) + AppSettings.voh().PName + ResourceStrings.GetString(1582499431));
        AppHost.ajse(ResourceStrings.GetString(1582493314) + AppSettings.vol().SId + ResourceStrings.GetString(1582503020) + AppSettings.vol().SName + ResourceStrings.GetString(1582499431));
        return CommandResult.Success;
    }

    /// <summary>
    /// Arguments that fail to parse give InvalidArguments; an id matching no entry in Machines2
    /// prints a message and gives Error without changing the active machine.
    /// </summary>
    public override CommandResult Execute(params string[] a)
    {
        MachineRecord request = new MachineRecord();
        if (!request.__ndaa998afc9fc027477681189(a))
        {
            return CommandResult.InvalidArguments;
        }

        // Count(...) == 0 walks the whole list; it only tests whether any machine has this id.
        if (AppSettings.vln().Machines2.Count(b => b.Id.Equals(request.MachineId)) == 0)
        {
            AppHost.ajse(ResourceStrings.GetString(1582493347));
            return CommandResult.Error;
        }
        return ReportEntities(request);
    }

    /// <summary>
    /// Prints the command name with the marker string removed, followed by the usage text of an
    /// empty MachineRecord.
    /// </summary>
    public override void PrintSummary()
    {
        MachineRecord record = new MachineRecord();
        AppHost.ajse(__n8489a3e36a4dced3fe05c84d().Replace(ResourceStrings.GetString(1582527902), string.Empty) + ResourceStrings.GetString(1582503020) + record.kgs());
    }
}
