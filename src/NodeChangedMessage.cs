/// <summary>
/// Model item carrying a single text payload set at construction.
/// </summary>
internal sealed class NodeChangedMessage : IModelItem
{
    public string Text;

    public NodeChangedMessage(string text)
    {
        Text = text;
    }
}
