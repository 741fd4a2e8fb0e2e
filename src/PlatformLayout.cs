/// <summary>
/// A tree command whose activation loads 70 and 30 into a frame settings object and adds that
/// object to its resource. IsReady always returns false, and deactivate and refresh do nothing.
/// </summary>
internal sealed class PlatformLayout : TreeCommandBase
{
    private IFrameSettings angleProp = AppStartup.notifier.CreateFrameSettings(null);

    public PlatformLayout() : base(EncodedStringTable.LookupString(-2032523923), LocalizedStrings.LocalizedText1683(), null, null)
    {
    }

    public override void OnActivate()
    {
        angleProp.SetValues([70f, 30f]);
        GetResource().AddItems(new IPersistable[] { angleProp });
    }

    public override void OnDeactivate()
    {
    }

    public override bool IsReady() => false;

    public override void OnRefresh()
    {
    }
}
