/*
 * A console command that logs one line for each scene object group. Each line holds the group's
 * id, label, computed volume and the minimum and maximum Z of its secondary bounds. The
 * constructor takes its name, category and description from the string table, clears the dirty
 * flag, enables preview and sets sort order 0. GetTag and GetDescription both return the same
 * localised text.
 */
using FCore;
using FCore.objects;
using System;

internal sealed class ReportCommand : ElementBase2
{
    public ReportCommand()
      : base(EncodedStringTable.LookupString(-2032648397))
    {
        SetCategory(EncodedStringTable.LookupString(-2032648422));
        SetDescription(EncodedStringTable.LookupString(-2032648422));
        SetDirty(false);
        SetPreview(true);
        SetSortOrder(0);
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText0162();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText0162();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
    }

    /// <summary>
    /// Concatenates nine pieces in order: id, separator, label, the same separator, volume, a
    /// separator, min Z, another separator and max Z. Volume and both Z values share one format
    /// string, and the Z values are formatted invariantly. It returns Success even when there are
    /// no groups.
    /// </summary>
    public override CommandResult Run(params string[] args)
    {
        foreach (ObjectGroup group in SceneState.stlObjects)
        {
            string[] parts = new string[9];
            parts[0] = group.Id.ToString();
            parts[1] = EncodedStringTable.LookupString(-2032500816);
            parts[2] = group.Label;
            parts[3] = EncodedStringTable.LookupString(-2032500816);
            string size = group.ComputeVolume().ToString(EncodedStringTable.LookupString(-2032524594));
            parts[4] = size;
            parts[5] = EncodedStringTable.LookupString(-2032648342);
            string first = ListUtil.FormatInvariant((double) group.GetSecondaryBounds().GetMin().Z, EncodedStringTable.LookupString(-2032524594));
            parts[6] = first;
            parts[7] = EncodedStringTable.LookupString(-2032648327);
            string second = ListUtil.FormatInvariant((double) group.GetSecondaryBounds().GetMax().Z, EncodedStringTable.LookupString(-2032524594));
            parts[8] = second;
            AppStartup.LogConsole(string.Concat(parts));
        }
        return CommandResult.Success;
    }

    /// <summary>
    /// Logs the command's name with every occurrence of a looked-up substring removed.
    /// </summary>
    public override void Save()
    {
        AppStartup.LogConsole(GetName().Replace(EncodedStringTable.LookupString(-2032523339), string.Empty));
    }
}
