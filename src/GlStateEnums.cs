// OpenGL enum values used by the draw sinks (they are cast to the OpenTK enums).

/// <summary>Draw buffer a blend setting applies to.</summary>
public enum BlendState
{
    None = 0,
    ColorAttachment0 = 0x8CE0,
}

/// <summary>Faces a polygon mode applies to.</summary>
public enum SamplerState
{
    Front = 0x0404,
    Back = 0x0405,
    FrontAndBack = 0x0408,
}

/// <summary>Texture parameter names.</summary>
public enum VertexRange
{
    TextureMagFilter = 0x2800,
    TextureMinFilter = 0x2801,
    TextureWrapS = 0x2802,
    TextureWrapT = 0x2803,
}

/// <summary>Component type of vertex attributes (glVertexAttribPointer).</summary>
public enum VertexFormat
{
    Byte = 0x1400,
    UnsignedByte = 0x1401,
    Short = 0x1402,
    UnsignedShort = 0x1403,
    Int = 0x1404,
    UnsignedInt = 0x1405,
    Float = 0x1406,
    Double = 0x140A,
}
