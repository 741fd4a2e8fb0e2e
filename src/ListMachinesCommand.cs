/*
 * Console-style command that logs one line per configured machine, made of its id, a separator and
 * its name. A marker is appended only when the machine list is ready and an update is available
 * for that machine. Execute returns Success regardless of its arguments.
 */
using FCore.pelleria;
using System;

internal sealed class ListMachinesCommand : CommandBase
{
  public ListMachinesCommand() : base(ResourceStrings.GetString(1582373782))
  {
    SetLabel(ResourceStrings.GetString(1582373816));
    SetTooltip(ResourceStrings.GetString(1582373816));
    IsLocked(false);
    SetIsLoaded(true);
    SetIndex(0);
  }

  public override string Code()
  { return ResourceStrings2.ListMachinesText(); }


  public override string Description()
  { return ResourceStrings2.ListMachinesText(); }


  protected override void OnChanged(EventArgs e)
  {
    base.OnChanged(e);
  }

  public override CommandResult Execute(params string[] args)
  {
    string m = string.Empty;
    foreach (Machine machine in AppSettings.GetSettings().Machines2)
    {
      // Reset on every pass so that one machine's update marker does not carry over to the next
      // line.
      m = string.Empty;
      if (AppSettings.machineListReady)
      {
        if (AppSettings.IsMachineUpdateAvailable(machine))
        {
          m = ResourceStrings.GetString(1582373797);
        }
      }
      AppHost.Log(machine.Id.ToString() + ResourceStrings.GetString(1582503020) + machine.Name + m);
    }
    return CommandResult.Success;
  }

  public override void Commit()
  {
    AppHost.Log(Name().Replace(ResourceStrings.GetString(1582527902), string.Empty));
  }
}
