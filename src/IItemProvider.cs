using System.Collections.Generic;

internal interface IItemProvider
{
    List<ListElement> GetVariables();
}

// The interface's static member, beside it: the net48 runtime has no static members in interfaces.
internal static class ItemProvider
{
    /// <summary>
    /// Returns a new empty list on each call, so callers may change it freely.
    /// </summary>
    public static List<ListElement> GetExtraVariablesForType()
    {
        return new List<ListElement>();
    }
}
