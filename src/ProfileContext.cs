/*
 * Stores a job type and two speeds, and each call to GetVariables builds a fresh list of one
 * integer item and two float items from them.
 */
using System.Collections.Generic;

[Localized("PrintJob")]
internal sealed class ProfileContext : IItemProvider
{
    private int jobType;

    private float speedCp;

    private float speedSr;

    public ProfileContext(int pJob_type, float pSpeed_cp, float pSpeed_sr)
    {
        jobType = pJob_type;
        speedCp = pSpeed_cp;
        speedSr = pSpeed_sr;
    }

    public List<ListElement> GetVariables()
    {
        List<ListElement> list = new List<ListElement>();
        list.Add(new IntegerItem(ResourceStrings.GetString(1582490796), jobType));
        // The list order is job type, speedSr, speedCp, which differs from the constructor's
        // argument order.
        list.Add(new FloatItem(ResourceStrings.GetString(1582490975), speedSr));
        list.Add(new FloatItem(ResourceStrings.GetString(1582490956), speedCp));
        return list;
    }
}
