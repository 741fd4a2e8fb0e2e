/*
 * Console command that logs the support profiles of one machine, with one line per profile giving
 * its id and name. The string-array Run parses the arguments into MachineIdentity4 and hands them
 * to the typed Run. Save logs the command name followed by a description of the argument
 * properties.
 */
using FCore.pelleria;
using System;
using System.Collections.Generic;
using System.Linq;

#nullable enable
internal sealed class ListProfilesCommand : ElementBase2
{
    public ListProfilesCommand()
        : base(EncodedStringTable.LookupString(-2032648268))
    {
        SetCategory(EncodedStringTable.LookupString(-2032648299));
        SetDescription(EncodedStringTable.LookupString(-2032648299));
        SetDirty(false);
        SetPreview(true);
        SetSortOrder(1);
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText2493();
    }

    public override string GetDescription() => LocalizedStrings.LocalizedText2493();

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
    }

    public CommandResult Run(MachineIdentity4 arguments)
    {
        Guid mid = SceneState.GetMachine().Id;
        // An empty MachineId means none was given, so the current machine is used.
        if (arguments.MachineId != Guid.Empty)
        {
            mid = arguments.MachineId;
        }

        // An id that matches no configured machine logs an encoded message and returns Error
        // before the profile lookup.
        if (SceneState.GetSettings().Machines2.Where((FCore.pelleria.Machine a) => a.Id == mid).Count() == 0)
        {
            AppStartup.LogConsole(EncodedStringTable.LookupString(-2032634158));
            return CommandResult.Error;
        }

        using List<SupportProfile>.Enumerator enumerator = (from a in SceneState.GetSettings().Machines2
            where a.Id.Equals(mid)
            select a).SingleOrDefault().supportprofiles.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SupportProfile supportProfile = enumerator.Current;
            // Each line is the profile's SId, an encoded separator, and then its SName.
            AppStartup.LogConsole(supportProfile.SId.ToString() + EncodedStringTable.LookupString(-2032513257) + supportProfile.SName);
        }

        return CommandResult.Success;
    }

    public override CommandResult Run(params string[] astrargs)
    {
        MachineIdentity4 arguments = new MachineIdentity4();
        // Arguments that cannot be parsed stop here with InvalidArguments, and nothing is logged.
        if (!arguments.ReadArguments(astrargs))
        {
            return CommandResult.InvalidArguments;
        }

        return Run(arguments);
    }

    public override void Save()
    {
        MachineIdentity4 arguments = new MachineIdentity4();
        // The name has an encoded substring removed, and the description comes from a new
        // MachineIdentity4 that has not read any arguments.
        AppStartup.LogConsole(GetName().Replace(EncodedStringTable.LookupString(-2032523339), string.Empty) + EncodedStringTable.LookupString(-2032513257) + arguments.DescribeProperties());
    }
}
