/*
 * Provides a console command that prints the print profiles of one machine, one line per profile
 * with its id and name. It uses the current machine when no machine id is parsed from the
 * arguments.
 */
using System;
using System.Linq;

using FCore.pelleria;

internal sealed class ProfilesCommand : ElementBase2
{
    public ProfilesCommand() : base("listprintprofiles")
    {
        SetCategory(EncodedStringTable.LookupString(-2032648276));
        SetDescription(EncodedStringTable.LookupString(-2032648276));
        SetDirty(false);
        SetPreview(true);
        SetSortOrder(1);
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText1192();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText1192();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
    }

    public CommandResult ListProfiles(MachineIdentity cc)
    {
        // The current machine is used unless the parsed identity carries a non-empty MachineId.
        Guid mid = SceneState.GetMachine().Id;

        if (cc.MachineId != Guid.Empty)
        {
            mid = cc.MachineId;
        }

        // An id that is not found among the settings' machines is reported on the console, and
        // Error is returned before any profile is printed.
        if (SceneState.GetSettings().Machines2.Where(m => m.Id == mid).Count() == 0)
        {
            AppStartup.LogConsole(EncodedStringTable.LookupString(-2032634158));
            return CommandResult.Error;
        }

        foreach (PrintProfile pp in SceneState.GetSettings().Machines2.SingleOrDefault(m => m.Id.Equals(mid)).printprofiles)
        {
            AppStartup.LogConsole(pp.PId.ToString() + EncodedStringTable.LookupString(-2032513257) + pp.PName);
        }

        return CommandResult.Success;
    }

    public override CommandResult Run(params string[] cmdLine)
    {
        MachineIdentity cc = new MachineIdentity();

        // When parsing fails, InvalidArguments is returned and ListProfiles is not called.
        if (!cc.Parse(cmdLine))
        {
            return CommandResult.InvalidArguments;
        }

        return ListProfiles(cc);
    }

    public override void Save()
    {
        MachineIdentity cc = new MachineIdentity();
        // Replace removes every ".exe" in the name, and the properties described come from a newly
        // created MachineIdentity.
        AppStartup.LogConsole(GetName().Replace(".exe", string.Empty) + EncodedStringTable.LookupString(-2032513257) + cc.DescribeProperties());
    }
}
