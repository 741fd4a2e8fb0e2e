/*
 * Wraps the list of profiles under a property named profiles. It stays null until assigned.
 */
namespace FCore.fprinterconnect.evrevia;

internal class FEvreViaProfileResponse
{
    private List<FEvreViaProfile> profileList;

    public List<FEvreViaProfile> profiles
    {
        get
        {
            return profileList;
        }
        set
        {
            profileList = value;
        }
    }
}
