internal sealed class TraceMessage
{
    public string Message;

    public ObjectSource Source;

    public TraceMessage(ObjectSource agent, string group)
    {
        Initialize(group, agent);
    }

    public TraceMessage(ObjectSource agent)
    {
        Initialize(agent);
    }

    /// <summary>
    /// The fields are not set in this file. This object, the group and the agent are passed to the
    /// invoker in this order.
    /// </summary>
    private void Initialize(string group, ObjectSource agent)
    {
        object[] array = new object[3] { this, group, agent };
        ResourceLoader.GetInvoker().aqky(ResourceLoader.GetResourceStream(), ")Sj8-`Pfen", array);
    }

    private void Initialize(ObjectSource agent)
    {
        object[] array = new object[2] { this, agent };
        ResourceLoader.GetInvoker().aqky(ResourceLoader.GetResourceStream(), "OMJcN`Pfeo", array);
    }
}
