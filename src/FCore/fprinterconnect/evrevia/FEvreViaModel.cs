/*
 * Holds a model's id, name and profile id; the lowercase property names mirror the data they are
 * filled from.
 */
namespace FCore.fprinterconnect.evrevia;

internal class FEvreViaModel
{
    private int modelId;

    private string modelName;

    private int profileId;

    public int id
    {
        get
        {
            return modelId;
        }
        set
        {
            modelId = value;
        }
    }

    public string name
    {
        get
        {
            return modelName;
        }
        set
        {
            modelName = value;
        }
    }

    public int profile_id
    {
        get
        {
            return profileId;
        }
        set
        {
            profileId = value;
        }
    }

    public override string ToString()
    {
        // Joins the name, id and profile id with stored separator strings into a single line.
        return name + EncodedStringTable.LookupString(-2032434455) + id + EncodedStringTable.LookupString(-2032434435) + profile_id + EncodedStringTable.LookupString(-2032509569);
    }
}
