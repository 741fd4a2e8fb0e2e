using FCore.objects;

/// <summary>
/// Constructors of the drainage hole: the empty one for reading from a file, and one that attaches
/// a hole with its settings to a part under a name (its cylinder is added as the first model).
/// </summary>
internal sealed partial class DrainageHoleObject
{
    public DrainageHoleObject()
    {
    }

    public DrainageHoleObject(ObjectGroup owner, FDrainageHoleSettings settings, string name)
        : base(owner, settings, name)
    {
    }
}
