/// <summary>
/// Each constructor packs the new instance, the agent and, in one overload, a group string into an
/// object array, then passes it with a resource stream and a fixed string key to an invoker.
/// </summary>
internal sealed class TraceMessage
{
    public string Message;

    public LicensedBranding Source;

    public TraceMessage(LicensedBranding agent, string group)
    {
        Initialize(group, agent);
    }

    public TraceMessage(LicensedBranding agent)
    {
        Initialize(agent);
    }

    private void Initialize(string group, LicensedBranding agent)
    {
        object[] array = new object[3] { this, group, agent };
        ResourceLoader.GetInvoker().aqky(ResourceLoader.GetResourceStream(), ")Sj8-`Pfen", array);
    }

    private void Initialize(LicensedBranding agent)
    {
        object[] array = new object[2] { this, agent };
        ResourceLoader.GetInvoker().aqky(ResourceLoader.GetResourceStream(), "OMJcN`Pfeo", array);
    }
}
