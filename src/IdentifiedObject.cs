/*
 * Holds one Guid for IModelItem, Guid.Empty until SetGuid runs.
 */
using System;

sealed class IdentifiedObject : IModelItem
{
    Guid guid;

    public Guid GetGuid()
    {
        return guid;
    }

    public void SetGuid(Guid value)
    {
        guid = value;
    }
}
