/// <summary>
/// How a draw call writes: normally to the colour buffer, or only to the stencil buffer (for
/// picking and masking).
/// </summary>
public enum PenStyle
{
    Normal,
    Stencil
}
