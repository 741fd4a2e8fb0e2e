/// <summary>
/// Abstract base for a model file format: subclasses read from and write to a stream through Load
/// and Save, and the name given at construction can be read or replaced later.
/// </summary>
internal abstract class ModelFileFormat
{
    private string formatName;

    public abstract void Load(System.IO.Stream stream);

    public abstract void Save(System.IO.Stream stream);

    public ModelFileFormat(string name)
    {
        this.SetFormatName(name);
    }

    public string GetFormatName()
    {
        return this.formatName;
    }

    public void SetFormatName(string name)
    {
        this.formatName = name;
    }
}
