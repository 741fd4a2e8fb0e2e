/// <summary>
/// Strings read with glGetString. RendererInfo is the same enum.
/// </summary>
public enum StringName
{
    Vendor = 0x1F00,
    Renderer = 0x1F01,
    Version = 0x1F02,
    Extensions = 0x1F03,
    ShadingLanguageVersion = 0x8B8C
}
