/// <summary>
/// Object holding one label string given at construction.
/// </summary>
internal sealed class TextLabel4 : ObjectBase
{
    public string Label;

    public TextLabel4(string customname)
    {
        Label = customname;
    }
}
