/*
 * Wraps a list of Triangle6 items; the constructor and the Parts setter keep the reference they
 * are given.
 */
using System.Collections.Generic;

internal sealed class ItemListHolder : ObjectBase
{
    //Constructors
    public ItemListHolder(List<Triangle6> parameters)
    {
        mParameters = parameters;
    }

    List<Triangle6> mParameters;

    public List<Triangle6> Parts
    {
        get { return mParameters; }
        set { mParameters = value; }
    }
}
