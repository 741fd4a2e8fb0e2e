using System.Collections.Generic;

internal interface IItemProvider
{
    List<ListElement> GetVariables();

    /// <summary>
    /// Returns a new empty list on each call, so callers may change it freely.
    /// </summary>
    public static List<ListElement> GetExtraVariablesForType()
    {
        return new List<ListElement>();
    }
}
