/*
 * Loads a model through a value setter, reads one through a value reader, and reports a property
 * count.
 */
#nullable enable

public interface IModelProvider
{
    void LoadModel(IValueSetter setter);
    void ReadModel(IValueReader reader);
    short PropertyCount { get; }
}
