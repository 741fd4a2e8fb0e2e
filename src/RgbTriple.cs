/// <summary>
/// A mutable triple of integer red, green and blue values; nothing limits them to 0–255.
/// </summary>
internal struct RgbTriple
{
    public int Red;

    public int Green;

    public int Blue;

    public RgbTriple(int r, int g, int b)
    {
        this.Red = r;
        this.Green = g;
        this.Blue = b;
    }
}
