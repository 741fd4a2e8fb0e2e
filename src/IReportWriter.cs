/*
 * A disposable writer with a name, count and tag. It writes lists of TemplateEntry, with an append
 * flag, and single key-value pairs.
 */
using System;
using System.Collections.Generic;

public interface IReportWriter : IDisposable
{
    string GetName();
    void SetName(string name);
    int GetCount();
    void SetCount(int count);
    bool IsOpen();
    string GetTag();
    void SetTag(string tag);
    void WriteEntries(List<TemplateEntry> entries, bool append);
    void Append(string key, string value);
    /// <summary>
    /// IsClosed is a separate query from IsOpen.
    /// </summary>
    bool IsClosed();
    string GetSource();
}
