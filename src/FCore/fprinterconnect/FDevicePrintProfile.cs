/*
 * Holds a print profile's id, name and extra description as plain strings. All three are null
 * until set.
 */
namespace FCore.fprinterconnect;

internal class FDevicePrintProfile
{
    private string profileId;
    private string profileName;
    private string extraDesc;

    public string Id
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

    public string Name
    {
        get
        {
            return profileName;
        }
        set
        {
            profileName = value;
        }
    }

    public string ExtraDesc
    {
        get
        {
            return extraDesc;
        }
        set
        {
            extraDesc = value;
        }
    }
}
