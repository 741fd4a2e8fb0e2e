/*
 * Wraps the list of models under a property named models. It stays null until assigned.
 */
namespace FCore.fprinterconnect.evrevia;

internal class FEvreViaModelResponse
{
    private List<FEvreViaModel> modelList;

    public List<FEvreViaModel> models
    {
        get
        {
            return modelList;
        }
        set
        {
            modelList = value;
        }
    }
}
