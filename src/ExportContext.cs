/*
 * Holds a worker group and a list of message strings for an export; the constructor gives each a
 * fresh instance, so neither is null until a setter replaces it.
 */
using System.Collections.Generic;

internal sealed class ExportContext
{
    private CompositeGroup m_worker;
    private List<string> m_messages;

    public ExportContext()
    {
        SetMessages(new List<string>());
        SetWorker(new CompositeGroup());
    }

    public CompositeGroup GetWorker()
    {
        return m_worker;
    }

    public void SetWorker(CompositeGroup value)
    {
        m_worker = value;
    }

    public List<string> GetMessages()
    {
        return m_messages;
    }

    public void SetMessages(List<string> value)
    {
        m_messages = value;
    }
}
