/// <summary>The layer range of the camera recording started by StartVideoAsync.</summary>
internal sealed partial class PrinterClient
{
    /// <summary>First layer of the requested recording.</summary>
    public int VideoStartLayer;

    /// <summary>Last layer of the requested recording.</summary>
    public int VideoEndLayer;
}
