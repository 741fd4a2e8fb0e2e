#nullable enable
using System;

/// <summary>
/// The GlApi names (and the few that lost their names) callers use on an IDrawCommandSink. Each makes its GL call
/// through the sink's GlApi (GlCommandSink.Api), or through AppStartup.GetThemeManager() for another sink.
/// </summary>
internal static class DrawCommandSinkExtensions
{
    private static GlApi Api(IDrawCommandSink sink)
    {
        if (sink is GlCommandSink glSink)
        {
            return glSink.Api;
        }
        return AppStartup.GetThemeManager();
    }

    public static void Enable(this IDrawCommandSink sink, EnableCap cap) => Api(sink).EnableCap(cap);

    public static void Disable(this IDrawCommandSink sink, EnableCap cap) => Api(sink).DisableCap(cap);

    public static void UseProgram(this IDrawCommandSink sink, int program) => Api(sink).UseProgram(program);

    public static void BindBuffer(this IDrawCommandSink sink, BufferTarget target, int buffer) => Api(sink).BindBuffer(target, buffer);

    public static void BindVertexArray(this IDrawCommandSink sink, int vertexArray) => Api(sink).BindVertexArray(vertexArray);

    /// <summary>Unbinds (0) or binds a 2D texture.</summary>
    public static void BindTexture(this IDrawCommandSink sink, int texture) => Api(sink).BindTexture(TextureTarget.Texture2D, texture);

    /// <summary>glBufferData; size is in bytes.</summary>
    public static void BufferData<T2>(this IDrawCommandSink sink, BufferTarget target, nint size, T2[] data, BufferUsage usage) where T2 : struct
        => Api(sink).BufferData(target, size, data, usage);

    public static void UploadBufferData<T2>(this IDrawCommandSink sink, BufferTarget target, nint size, T2[] data, BufferUsage usage) where T2 : struct
        => Api(sink).BufferData(target, size, data, usage);

    public static int GenBuffer(this IDrawCommandSink sink) => Api(sink).GenBuffer();

    public static void GenVertexArrays(this IDrawCommandSink sink, int count, out int vertexArray) => Api(sink).GenVertexArrays(count, out vertexArray);

    public static void DeleteBuffer(this IDrawCommandSink sink, int buffer) => Api(sink).DeleteBuffer(buffer);

    public static void DeleteVertexArray(this IDrawCommandSink sink, int vertexArray) => Api(sink).DeleteVertexArray(vertexArray);

    public static void EnableVertexAttribArray(this IDrawCommandSink sink, int index) => Api(sink).EnableVertexAttribArray(index);

    public static void VertexAttribPointer(this IDrawCommandSink sink, int index, int size, VertexAttribType type, bool normalized, int stride, int offset)
        => Api(sink).SetVertexAttribPointer(index, size, type, normalized, stride, offset);

    public static void LineWidth(this IDrawCommandSink sink, float width) => Api(sink).SetLineWidth(width);

    public static void SetDepthMask(this IDrawCommandSink sink, bool write) => Api(sink).SetDepthMask(write);

    public static void SetBlendFunc(this IDrawCommandSink sink, BlendFactor source, BlendFactor destination) => Api(sink).BlendFunc(source, destination);

    /// <summary>Loads the GL entry points for the current context.</summary>
    public static void LoadBindings(this IDrawCommandSink sink) => Api(sink).LoadBindings();

    public static void SetFrontFaceDirection(this IDrawCommandSink sink, FrontFaceDirection direction) => Api(sink).SetFrontFace(direction);

    public static GlError GetGlError(this IDrawCommandSink sink) => Api(sink).GetErrorCode();

    public static void SetTexParameter(this IDrawCommandSink sink, TextureTarget target, TextureParameter parameter, int value) => Api(sink).SetTexParameter(target, parameter, value);

    public static int GenTexture(this IDrawCommandSink sink) => Api(sink).GenTexture();

    public static void DeleteTexture(this IDrawCommandSink sink, int texture) => Api(sink).DeleteTexture(texture);

    public static void BindTexture(this IDrawCommandSink sink, TextureTarget target, int texture) => Api(sink).BindTexture(target, texture);

    public static void EnableCapability(this IDrawCommandSink sink, EnableCap cap) => Api(sink).EnableCap(cap);

    public static void DisableCapability(this IDrawCommandSink sink, EnableCap cap) => Api(sink).DisableCap(cap);

    public static void SetBufferData<T2>(this IDrawCommandSink sink, BufferTarget target, nint size, T2[] data, BufferUsage usage) where T2 : struct
        => Api(sink).BufferData(target, size, data, usage);

    public static void BlendFunc(this IDrawCommandSink sink, BlendFactor source, BlendFactor destination) => Api(sink).BlendFunc(source, destination);

    /// <summary>Line width.</summary>
    public static void SetLineWidthF(this IDrawCommandSink sink, float width) => Api(sink).SetLineWidth(width);

    public static void TexImage2D<T>(this IDrawCommandSink sink, TextureTarget target, int level, PixelInternalFormat internalFormat, int width, int height, int border, BufferFlags format, PixelType type, T[] pixels) where T : struct
        => Api(sink).TexImage2DArray(target, level, internalFormat, width, height, border, format, type, pixels);

    public static void BindVertexArrayObject(this IDrawCommandSink sink, int vertexArray) => Api(sink).BindVertexArray(vertexArray);

    public static void GenerateMipmap(this IDrawCommandSink sink, MipmapTarget target) => Api(sink).GenerateMipmap(target);
}
