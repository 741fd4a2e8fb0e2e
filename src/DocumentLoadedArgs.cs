/*
 * Carries a render context, two Vector3 settings, an id, a Ray, a Triangle and index, count and
 * total counters as public fields that the constructor sets. The constructor takes index, count
 * and total first and id and template last, so argument order differs from field order.
 */
using FCore.objects;

internal sealed partial class DocumentLoadedArgs : IModelItem
{
    public RenderContext Model;
    public Vector3 PrimarySettings;
    public Vector3 SecondarySettings;
    public int Id;
    public Ray Template;
    public Triangle Context;
    public int Index;
    public int Count;
    public int Total;

    public DocumentLoadedArgs(int index, int count, int total, RenderContext model, Vector3 primarySettings, Vector3 secondarySettings, Triangle context, int id, Ray template)
    {
        Id = id;
        PrimarySettings = primarySettings;
        SecondarySettings = secondarySettings;
        Model = model;
        Template = template;
        Context = context;
        Index = index;
        Count = count;
        Total = total;
    }
}
