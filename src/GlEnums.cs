// The GL enums the program keeps under its own names. Each value is GL's own constant (as in
// OpenTK 2.0.0's OpenTK.Graphics.OpenGL enums), because GlCallRecorder casts them straight to OpenTK's.

/// <summary>
/// Buffer binding points (GL_ARRAY_BUFFER ...). Values are GL's, GlCallRecorder casts them to OpenTK's BufferTarget.
/// </summary>
public enum BufferTarget
{
    ArrayBuffer = 0x8892,
    ElementArrayBuffer = 0x8893,
    PixelPackBuffer = 0x88EB,
    PixelUnpackBuffer = 0x88EC,
    UniformBuffer = 0x8A11,
    TextureBuffer = 0x8C2A,
    CopyReadBuffer = 0x8F36,
    CopyWriteBuffer = 0x8F37
}

/// <summary>
/// Buffer usage hints (GL_STATIC_DRAW ...), cast to OpenTK's BufferUsageHint.
/// </summary>
public enum BufferUsage
{
    StreamDraw = 0x88E0,
    StreamRead = 0x88E1,
    StreamCopy = 0x88E2,
    StaticDraw = 0x88E4,
    StaticRead = 0x88E5,
    StaticCopy = 0x88E6,
    DynamicDraw = 0x88E8,
    DynamicRead = 0x88E9,
    DynamicCopy = 0x88EA
}

/// <summary>
/// Server-side capabilities for glEnable/glDisable. BufferBinding is the same enum under a second name.
/// </summary>
public enum EnableCap
{
    Blend = 0x0BE2,
    CullFace = 0x0B44,
    DepthTest = 0x0B71,
    StencilTest = 0x0B90,
    ScissorTest = 0x0C11,
    LineSmooth = 0x0B20,
    PointSmooth = 0x0B10,
    PolygonSmooth = 0x0B41,
    PolygonOffsetPoint = 0x2A01,
    PolygonOffsetLine = 0x2A02,
    PolygonOffsetFill = 0x8037,
    Multisample = 0x809D,
    Texture2D = 0x0DE1,
    PointSprite = 0x8861,
    ProgramPointSize = 0x8642,
    PrimitiveRestart = 0x8F9D,
    FramebufferSrgb = 0x8DB9,
    DebugOutputSynchronous = 0x8242,
    DebugOutput = 0x92E0
}

/// <summary>
/// Primitive kinds for glDrawArrays/glDrawElements, cast to OpenTK's PrimitiveType. DrawCall is the same enum.
/// VK_PRIMITIVE_TOPOLOGY_TRIANGLE_LIST is the triangle-list name some callers use; it is GL_TRIANGLES.
/// </summary>
public enum DrawMode
{
    Points = 0x0000,
    Lines = 0x0001,
    LineLoop = 0x0002,
    LineStrip = 0x0003,
    Triangles = 0x0004,
    TriangleStrip = 0x0005,
    TriangleFan = 0x0006,
    VK_PRIMITIVE_TOPOLOGY_TRIANGLE_LIST = Triangles
}

/// <summary>
/// Component types for glVertexAttribPointer, cast to OpenTK's VertexAttribPointerType.
/// </summary>
public enum VertexAttribType
{
    Byte = 0x1400,
    UnsignedByte = 0x1401,
    Short = 0x1402,
    UnsignedShort = 0x1403,
    Int = 0x1404,
    UnsignedInt = 0x1405,
    Float = 0x1406,
    Double = 0x140A,
    HalfFloat = 0x140B
}

/// <summary>
/// Buffer bits for glClear and glBlitFramebuffer, cast to OpenTK's ClearBufferMask.
/// </summary>
[Flags]
public enum ClearMask
{
    None = 0x0000,
    DepthBufferBit = 0x0100,
    StencilBufferBit = 0x0400,
    ColorBufferBit = 0x4000
}

/// <summary>
/// Buffer bits for the IDrawCommandSink clear/blit calls (SetProgram, Blit): the GL_*_BUFFER_BIT values of ClearMask
/// under the names those callers use.
/// </summary>
[Flags]
public enum ProgramHandle
{
    None = 0x0000,
    DepthBuffer = 0x0100,
    StencilBuffer = 0x0400,
    ColorBuffer = 0x4000,
    ColorDepthBuffer = ColorBuffer | DepthBuffer,
    ColorDepthStencilBuffer = ColorBuffer | DepthBuffer | StencilBuffer
}

/// <summary>
/// Filter for glBlitFramebuffer. RenderState is the same enum.
/// </summary>
public enum BlitFilter
{
    Nearest = 0x2600,
    Linear = 0x2601
}

/// <summary>
/// Blend factors for glBlendFunc(Separate). LinePoint is the same enum.
/// </summary>
public enum BlendFactor
{
    Zero = 0x0000,
    One = 0x0001,
    SrcColor = 0x0300,
    OneMinusSrcColor = 0x0301,
    SrcAlpha = 0x0302,
    OneMinusSrcAlpha = 0x0303,
    DstAlpha = 0x0304,
    OneMinusDstAlpha = 0x0305,
    DstColor = 0x0306,
    OneMinusDstColor = 0x0307,
    SrcAlphaSaturate = 0x0308,
    ConstantColor = 0x8001,
    OneMinusConstantColor = 0x8002,
    ConstantAlpha = 0x8003,
    OneMinusConstantAlpha = 0x8004
}

/// <summary>
/// Texture binding targets. DrawBatch is the same enum.
/// </summary>
public enum TextureTarget
{
    Texture1D = 0x0DE0,
    Texture2D = 0x0DE1,
    Texture3D = 0x806F,
    TextureRectangle = 0x84F5,
    TextureCubeMap = 0x8513,
    Texture1DArray = 0x8C18,
    Texture2DArray = 0x8C1A,
    Texture2DMultisample = 0x9100
}

/// <summary>
/// Renderbuffer target (GL_RENDERBUFFER). ShaderProgram2 is the same enum.
/// </summary>
public enum RenderbufferTarget
{
    Renderbuffer = 0x8D41
}

/// <summary>
/// Framebuffer binding targets.
/// </summary>
public enum FramebufferTarget
{
    ReadFramebuffer = 0x8CA8,
    DrawFramebuffer = 0x8CA9,
    Framebuffer = 0x8D40
}

/// <summary>
/// Result of glCheckFramebufferStatus. BufferHandle is the same enum.
/// </summary>
public enum FramebufferStatus
{
    FramebufferUndefined = 0x8219,
    FramebufferComplete = 0x8CD5,
    FramebufferIncompleteAttachment = 0x8CD6,
    FramebufferIncompleteMissingAttachment = 0x8CD7,
    FramebufferIncompleteDrawBuffer = 0x8CDB,
    FramebufferIncompleteReadBuffer = 0x8CDC,
    FramebufferUnsupported = 0x8CDD,
    FramebufferIncompleteMultisample = 0x8D56,
    FramebufferIncompleteLayerTargets = 0x8DA8
}

/// <summary>
/// Faces culled by glCullFace.
/// </summary>
public enum CullFaceMode
{
    Front = 0x0404,
    Back = 0x0405,
    FrontAndBack = 0x0408
}

/// <summary>
/// Framebuffer attachment points. PipelineState is the same enum.
/// </summary>
public enum FramebufferAttachment
{
    ColorAttachment0 = 0x8CE0,
    ColorAttachment1 = 0x8CE1,
    ColorAttachment2 = 0x8CE2,
    ColorAttachment3 = 0x8CE3,
    DepthAttachment = 0x8D00,
    StencilAttachment = 0x8D20,
    DepthStencilAttachment = 0x821A
}

/// <summary>
/// Winding of front faces for glFrontFace.
/// </summary>
public enum FrontFaceDirection
{
    Cw = 0x0900,
    Ccw = 0x0901
}

/// <summary>
/// State queried with glGetInteger. ProgramInfo is the same enum.
/// DrawFramebufferBinding and FramebufferBinding are both GL_DRAW_FRAMEBUFFER_BINDING.
/// </summary>
public enum GetPName
{
    Viewport = 0x0BA2,
    MaxTextureSize = 0x0D33,
    MaxViewportDims = 0x0D3A,
    MajorVersion = 0x821B,
    MinorVersion = 0x821C,
    MaxRenderbufferSize = 0x84E8,
    CurrentProgram = 0x8B8D,
    FramebufferBinding = 0x8CA6,
    DrawFramebufferBinding = 0x8CA6,
    ReadFramebufferBinding = 0x8CAA,
    MaxSamples = 0x8D57
}


/// <summary>
/// Buffers selected by glDrawBuffer.
/// </summary>
public enum DrawBufferMode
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
/// Internal formats for glRenderbufferStorage. VertexBinding is the same enum.
/// </summary>
public enum RenderbufferFormat
{
    Rgb8 = 0x8051,
    Rgba8 = 0x8058,
    R8 = 0x8229,
    DepthComponent16 = 0x81A5,
    DepthComponent24 = 0x81A6,
    DepthComponent32f = 0x8CAC,
    Depth24Stencil8 = 0x88F0,
    Depth32fStencil8 = 0x8CAD,
    StencilIndex8 = 0x8D48
}

/// <summary>
/// Stencil comparison for glStencilFunc. ClearValue is the same enum.
/// </summary>
public enum StencilFunction
{
    Never = 0x0200,
    Less = 0x0201,
    Equal = 0x0202,
    Lequal = 0x0203,
    Greater = 0x0204,
    Notequal = 0x0205,
    Gequal = 0x0206,
    Always = 0x0207
}

/// <summary>
/// Faces addressed by glStencilFuncSeparate. CopySource is the same enum.
/// </summary>
public enum StencilFace
{
    Front = 0x0404,
    Back = 0x0405,
    FrontAndBack = 0x0408
}

/// <summary>
/// Stencil actions for glStencilOp.
/// </summary>
public enum StencilOperation
{
    Zero = 0x0000,
    Invert = 0x150A,
    Keep = 0x1E00,
    Replace = 0x1E01,
    Incr = 0x1E02,
    Decr = 0x1E03,
    IncrWrap = 0x8507,
    DecrWrap = 0x8508
}

/// <summary>
/// Texture parameters for glTexParameter.
/// </summary>
public enum TextureParameter
{
    TextureMagFilter = 0x2800,
    TextureMinFilter = 0x2801,
    TextureWrapS = 0x2802,
    TextureWrapT = 0x2803,
    TextureWrapR = 0x8072,
    TextureBaseLevel = 0x813C,
    TextureMaxLevel = 0x813D,
    TextureCompareMode = 0x884C,
    TextureCompareFunc = 0x884D
}
