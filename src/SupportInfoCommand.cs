/// <summary>
/// A console command. Run writes the current support profile's SId and SName, joined by a table
/// string, and returns Success; it returns Error when there is no profile. Save writes the
/// command's name with every occurrence of one table string removed. OnChanged only calls the base.
/// </summary>
internal sealed class SupportInfoCommand : ElementBase2
{
    public SupportInfoCommand() : base(EncodedStringTable.LookupString(-2032663534))
    {
        SetCategory(EncodedStringTable.LookupString(-2032663534));
        SetDescription(EncodedStringTable.LookupString(-2032663534));
        SetDirty(false);
        SetPreview(true);
        SetSortOrder(0);
    }

    public override string GetTag()
    {
        return EncodedStringTable.LookupString(-2032663534);
    }

    public override string GetDescription()
    {
        return EncodedStringTable.LookupString(-2032663534);
    }

    protected override void OnChanged(System.EventArgs e)
    {
        base.OnChanged(e);
    }

    public override CommandResult Run(params string[] args)
    {
        if (SceneState.GetSupportProfile() != null)
        {
            // The profile is fetched again for each part of the message.
            AppStartup.LogConsole(SceneState.GetSupportProfile().SId.ToString() + EncodedStringTable.LookupString(-2032513257) + SceneState.GetSupportProfile().SName);
            return CommandResult.Success;
        }
        return CommandResult.Error;
    }

    public override void Save()
    {
        // Replace removes every occurrence, not only the first.
        AppStartup.LogConsole(GetName().Replace(EncodedStringTable.LookupString(-2032523339), string.Empty));
    }
}
