/// <summary>
/// Console command that logs the active print profile's id and name, joined by a looked-up string,
/// and returns Success. When no profile is set it logs nothing and returns Error. The constructor
/// uses one looked-up string for the name, category and description, marks the command not dirty
/// and previewable with sort order 0. Save logs the command's name with every occurrence of a
/// looked-up substring removed.
/// </summary>
internal sealed class PrinterInfoCommand : ElementBase2
{
    public PrinterInfoCommand() : base(EncodedStringTable.LookupString(-2032663055))
    {
        this.SetCategory(EncodedStringTable.LookupString(-2032663055));
        this.SetDescription(EncodedStringTable.LookupString(-2032663055));
        this.SetDirty(false);
        this.SetPreview(true);
        this.SetSortOrder(0);
    }

    public override string GetTag()
    {
        return EncodedStringTable.LookupString(-2032663055);
    }

    public override string GetDescription()
    {
        return EncodedStringTable.LookupString(-2032663055);
    }

    protected override void OnChanged(System.EventArgs e)
    {
        base.OnChanged(e);
    }

    public override CommandResult Run(params string[] args)
    {
        if (SceneState.GetPrintProfile() != null)
        {
            AppStartup.LogConsole(SceneState.GetPrintProfile().PId.ToString() + EncodedStringTable.LookupString(-2032513257) + SceneState.GetPrintProfile().PName);
            return CommandResult.Success;
        }
        return CommandResult.Error;
    }

    public override void Save()
    {
        AppStartup.LogConsole(this.GetName().Replace(oldValue: EncodedStringTable.LookupString(-2032523339), newValue: string.Empty));
    }
}
