/// <summary>
/// Command whose label, tooltip, code and description all use the same resource string. Executing
/// it sends the current print profile's id and name through the app host.
/// </summary>
internal sealed class SendPlayerInfoCommand : CommandBase
{
    public SendPlayerInfoCommand() : base(ResourceStrings.GetString(1582374876))
    {
        this.SetLabel(ResourceStrings.GetString(1582374876));
        this.SetTooltip(ResourceStrings.GetString(1582374876));
        this.IsLocked(false);
        base.SetIsLoaded(true);
        this.SetIndex(0);
    }

    [System.Runtime.CompilerServices.SpecialName] public override string Code() => ResourceStrings.GetString(1582374876);

    [System.Runtime.CompilerServices.SpecialName] public override string Description() => ResourceStrings.GetString(1582374876);

    protected override void OnChanged(System.EventArgs e)
    {
        base.OnChanged(e);
    }

    public override CommandResult Execute(params string[] parameters)
    {
        // Without a print profile nothing is sent, and the result is Error.
        if (AppSettings.GetPrintProfile() != null)
        {
            // The message is the profile id, then a fixed resource string, then the profile name.
            AppHost.SendMessage(AppSettings.GetPrintProfile().PId.ToString() + ResourceStrings.GetString(1582503020) + AppSettings.GetPrintProfile().PName);
            return CommandResult.Success;
        }
        else
        {
            return CommandResult.Error;
        }
    }

    public override void Commit()
    {
        // Commit sends the command name with every occurrence of a fixed substring removed.
        AppHost.SendMessage(this.Name().Replace(ResourceStrings.GetString(1582527902), string.Empty));
    }
}
