/*
 * Writes a plain-text parts report. Each object group appends its lines first, then each linked
 * copy appends its own, all into one list. That list is written to the file in that order,
 * replacing any existing content.
 */
using FCore.fobject;
using FCore.objects;
using System.Collections.Generic;
using System.IO;

internal sealed class PartsLogWriter
{
    private List<ObjectGroup> _allstl;
    private List<FLinkedCopy> _allcopy;

    public PartsLogWriter(List<ObjectGroup> groups, List<FLinkedCopy> copies)
    {
        _allstl = groups;
        _allcopy = copies;
    }

    public void WriteReport(string filename)
    {
        List<string> data = new List<string>();
        foreach (var o in _allstl)
        {
            o.AppendReportLines(data);
        }
        foreach (var c in _allcopy)
        {
            c.AppendDescription(data);
        }
        File.WriteAllLines(filename, data);
    }

}
