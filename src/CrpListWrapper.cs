/*
 * Wraps a list of Triangle objects as an IModelItem and exposes that same list through the Crps
 * property.
 */
using System.Collections.Generic;

internal sealed class CrpListWrapper : IModelItem
{
    private List<Triangle> objects;
    public CrpListWrapper(List<Triangle> objects)
    {
        Crps = objects;
    }
    public List<Triangle> Crps
    {
        get
        {
            return objects;
        }

        set
        {
            objects = value;
        }
    }
}
