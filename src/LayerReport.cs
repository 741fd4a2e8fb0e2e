/*
 * Records which build layers look empty or thin and formats them as report text. Collect inspects
 * one LayerWriter per call and adds its index to one or both ConcurrentBags, which accept adds
 * from several threads. BuildReport then emits one block for each bag that is not empty.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

#nullable enable

internal sealed class LayerReport : ReportCollector
{
    public ConcurrentBag<int> EmptyLayerIds = new ConcurrentBag<int>();

    public ConcurrentBag<int> ThinLayerIds = new ConcurrentBag<int>();

    public override void BuildReport(List<string> lines)
    {
        string text = string.Empty;

        if (EmptyLayerIds.Count > 0)
        {
            text = text + EncodedStringTable.LookupString(-2032504616) + LocalizedStrings.LocalizedText2032498659();
            text = text + EncodedStringTable.LookupString(-2032504623) + LocalizedStrings.ResourceText312() + EncodedStringTable.LookupString(-2032513939);
            // Bag order is undefined, so the indices are sorted before joining, and a bag holding
            // 7, 2 and 5 yields 2, 5, 7 between the encoded separators.
            text += string.Join(EncodedStringTable.LookupString(-2032505045), from o in EmptyLayerIds
                                                                               orderby o
                                                                               select o);
            text = text + EncodedStringTable.LookupString(-2032505053) + Environment.NewLine;
        }

        if (ThinLayerIds.Count > 0)
        {
            text = text + EncodedStringTable.LookupString(-2032504616) + LocalizedStrings.qyd();
            text = text + EncodedStringTable.LookupString(-2032504623) + LocalizedStrings.ResourceText312() + EncodedStringTable.LookupString(-2032513939);
            text += string.Join(EncodedStringTable.LookupString(-2032505045), from o in ThinLayerIds
                                                                               orderby o
                                                                               select o);
            text = text + EncodedStringTable.LookupString(-2032505053) + Environment.NewLine;
        }

        // When both bags are empty, nothing is added to lines.
        if (!string.IsNullOrEmpty(text))
        {
            lines.Add(text);
        }
    }

    public override void Collect(BuildLayer layer, int index, int facethreshold)
    {
        // Layers of any other BuildLayer type are skipped.
        if (!(layer is LayerWriter writer))
        {
            return;
        }

        // With facethreshold 10, only indices 0 to 8 can be recorded as empty, so a zero-exposure
        // layer at index 9 is not.
        if (writer.ExposedPixelCount == 0 && index < facethreshold - 1)
        {
            EmptyLayerIds.Add(index);
        }

        // This check has no index limit, so one layer can appear in both lists.
        if (writer.UnexposedPixelCount < 1000)
        {
            ThinLayerIds.Add(index);
        }
    }
}
