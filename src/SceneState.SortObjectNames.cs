using System.Collections.Generic;
using System.Linq;

internal static partial class SceneState
{
    /// <summary>
    /// Makes the name of the given linked copy unique among all parts and linked copies, the same
    /// way as for other scene objects (case-insensitive).
    /// </summary>
    public static void SortObjectNames(FCore.fobject.FLinkedCopy copy)
    {
        List<string> names = new List<string>();
        names.AddRange(stlObjects.Select(io => io.Label.ToLower()));
        names.AddRange(linkedCopies.Select(ui => ui.CopyName.ToLower()));
        copy.CopyName = StringUtil.GetUniqueName(names, copy.CopyName, false, true);
    }
}
