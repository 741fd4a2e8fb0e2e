using System;

/// <summary>
/// The selected-parts report: a left click on a part with no tool open (PickCommand, AppHost.loh)
/// opens its panel (PanelRefreshArgs, whose owner element is AppHost.Workspace), which reports the
/// active parts from the machine's SelectedPartsTemplate; the delete commands close it again.
/// </summary>
internal sealed class SelectedPartsCommand : ElementBase2
{
    public SelectedPartsCommand() : base(nameof(SelectedPartsCommand))
    {
        SetCategory(GetTag());
        SetDescription(GetDescription());
        SetCompressed(true);
        SetPreview(false);
    }
    public override string GetTag() => nameof(SelectedPartsCommand);

    public override string GetDescription() => nameof(SelectedPartsCommand);

    protected override void OnChanged(EventArgs E)
    {
        base.OnChanged(E);
        // The panel is built and placed only when it is not open already; otherwise the open one is
        // shown again.
        if (AppStartup.GetMainWindow().IsToolClosed<PanelRefreshArgs>())
        {
            IToolItem reader = AppStartup.dialogFactory.CreateFileStore(GetTag(), false);
            PanelRefreshArgs cont = new(reader);
            PlaceElement(cont, reader);
        }
    }
}
