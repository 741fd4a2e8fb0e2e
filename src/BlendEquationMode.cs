// More GL enums under the program's own names, the ones GlApi/GlCallRecorder use for shaders, pixel
// transfer and polygon modes. Values are GL's own constants (OpenTK 2.0.0), cast to OpenTK's by GlCallRecorder.

/// <summary>
/// Blend equations for glBlendEquation.
/// </summary>
public enum BlendEquationMode
{
    FuncAdd = 0x8006,
    Min = 0x8007,
    Max = 0x8008,
    FuncSubtract = 0x800A,
    FuncReverseSubtract = 0x800B
}

/// <summary>
/// Targets for glGenerateMipmap. FenceHandle is the same enum.
/// </summary>
public enum MipmapTarget
{
    Texture1D = 0x0DE0,
    Texture2D = 0x0DE1,
    Texture3D = 0x806F,
    TextureCubeMap = 0x8513,
    Texture1DArray = 0x8C18,
    Texture2DArray = 0x8C1A
}

/// <summary>
/// Shader object parameters for glGetShader.
/// </summary>
public enum ConfigKey
{
    ShaderType = 0x8B4F,
    DeleteStatus = 0x8B80,
    CompileStatus = 0x8B81,
    InfoLogLength = 0x8B84,
    ShaderSourceLength = 0x8B88
}

/// <summary>
/// Pixel storage modes for glPixelStore.
/// </summary>
public enum PixelStoreParameter
{
    UnpackSwapBytes = 0x0CF0,
    UnpackLsbFirst = 0x0CF1,
    UnpackRowLength = 0x0CF2,
    UnpackSkipRows = 0x0CF3,
    UnpackSkipPixels = 0x0CF4,
    UnpackAlignment = 0x0CF5,
    PackSwapBytes = 0x0D00,
    PackLsbFirst = 0x0D01,
    PackRowLength = 0x0D02,
    PackSkipRows = 0x0D03,
    PackSkipPixels = 0x0D04,
    PackAlignment = 0x0D05
}

/// <summary>
/// Faces addressed by glPolygonMode.
/// </summary>
public enum MaterialFace
{
    Front = 0x0404,
    Back = 0x0405,
    FrontAndBack = 0x0408
}

/// <summary>
/// Rasterisation modes for glPolygonMode. SamplerDesc is the same enum.
/// </summary>
public enum PolygonMode2
{
    Point = 0x1B00,
    Line = 0x1B01,
    Fill = 0x1B02
}

/// <summary>
/// Buffers selected by glReadBuffer.
/// </summary>
public enum ReadBufferMode
{
    None = 0x0000,
    FrontLeft = 0x0400,
    FrontRight = 0x0401,
    BackLeft = 0x0402,
    BackRight = 0x0403,
    Front = 0x0404,
    Back = 0x0405,
    Left = 0x0406,
    Right = 0x0407,
    FrontAndBack = 0x0408,
    ColorAttachment0 = 0x8CE0,
    ColorAttachment1 = 0x8CE1,
    ColorAttachment2 = 0x8CE2,
    ColorAttachment3 = 0x8CE3
}

/// <summary>
/// Pixel data formats for glReadPixels/glTexImage2D (GL's PixelFormat). It is not called PixelFormat because
/// that name is System.Drawing.Imaging.PixelFormat in the program's GDI code.
/// </summary>
public enum BufferFlags
{
    StencilIndex = 0x1901,
    DepthComponent = 0x1902,
    Red = 0x1903,
    Green = 0x1904,
    Blue = 0x1905,
    Alpha = 0x1906,
    Rgb = 0x1907,
    Rgba = 0x1908,
    Luminance = 0x1909,
    LuminanceAlpha = 0x190A,
    Bgr = 0x80E0,
    Bgra = 0x80E1,
    Rg = 0x8227,
    RedInteger = 0x8D94,
    RgbaInteger = 0x8D99,
    DepthStencil = 0x84F9
}

/// <summary>
/// Pixel component types for glReadPixels/glTexImage2D. BufferAccess is the same enum.
/// </summary>
public enum PixelType
{
    Byte = 0x1400,
    UnsignedByte = 0x1401,
    Short = 0x1402,
    UnsignedShort = 0x1403,
    Int = 0x1404,
    UnsignedInt = 0x1405,
    Float = 0x1406,
    HalfFloat = 0x140B,
    UnsignedInt8888 = 0x8035,
    UnsignedInt8888Reversed = 0x8367,
    UnsignedInt248 = 0x84FA
}

/// <summary>
/// Internal texture formats for glTexImage2D. VertexLayout is the same enum.
/// </summary>
public enum PixelInternalFormat
{
    DepthComponent = 0x1902,
    Alpha = 0x1906,
    Rgb = 0x1907,
    Rgba = 0x1908,
    Luminance = 0x1909,
    LuminanceAlpha = 0x190A,
    R8 = 0x8229,
    Rg8 = 0x822B,
    Rgb8 = 0x8051,
    Rgba8 = 0x8058,
    R32f = 0x822E,
    Rgba32f = 0x8814,
    DepthComponent24 = 0x81A6,
    Depth24Stencil8 = 0x88F0
}

/// <summary>
/// Stencil actions under the names IDrawCommandSink.SetAttributeLayout takes (glStencilOp): StencilOperation's
/// GL values.
/// </summary>
public enum AttributeDesc
{
    Zero = 0x0000,
    Invert = 0x150A,
    Keep = 0x1E00,
    Replace = 0x1E01,
    Increment = 0x1E02,
    Decrement = 0x1E03,
    IncrementWrap = 0x8507,
    DecrementWrap = 0x8508
}
