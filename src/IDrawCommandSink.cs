/*
 * Declares one command interface that mixes simple 2D calls (lines, rectangles, labels, pen,
 * offset and scale) with GPU-style state and resource calls: programs, framebuffers, buffers,
 * vertex layouts, textures, samplers, blend, depth, stencil, culling and uniforms. It also exposes
 * queries for error codes, limits, strings, extensions and program information, and a hook for a
 * log callback.
 */
#nullable enable
using System;

internal interface IDrawCommandSink
{
    void DrawLine(LinePoint start, LinePoint end);
    void SetPen(PenStyle pen);
    void SetPointSize(int size);
    void DrawItem(DrawBatch batch, int index);
    void UseProgram(ShaderProgram2 program, int index);
    void BindTarget(FramebufferTarget target, int index);
    void DrawBuffer(BufferTarget target, int count);
    void DrawLabel(int x, int y, string text);
    void DrawRect(int x, int y, int width, int height);
    void SetLineWidth(int width);
    void SetLineCap(int cap);
    void SetOffset(int x, int y);
    void SetScale(float scale);
    /// <summary>
    /// Takes the source and the destination rectangles as two corner coordinate pairs each, plus
    /// the program and render state to use.
    /// </summary>
    void Blit(int srcX0, int srcY0, int srcX1, int srcY1, int dstX0, int dstY0, int dstX1, int dstY1, ProgramHandle program, RenderState state);
    /// <summary>
    /// Generic over struct element types, and the offset is a native-sized integer.
    /// </summary>
    void UploadBuffer<T2>(BufferTarget target, nint offset, T2[] data, BufferUsage usage) where T2 : struct;
    BufferHandle CreateHandle(FramebufferTarget target);
    void SetProgram(ProgramHandle program);
    /// <summary>
    /// Two overloads take the viewport in integer or in floating-point units.
    /// </summary>
    void SetViewport(int x, int y, int width, int height);
    void SetViewport(float x, float y, float width, float height);
    void SetDepthTest(int mode);
    /// <summary>
    /// Takes one flag per channel: red, green, blue and alpha, in that order.
    /// </summary>
    void SetColorMask(bool red, bool green, bool blue, bool alpha);
    void SetBlendMode(int mode);
    int GetState();
    int GetLocation(ShaderType shaderType);
    void BindResource(ResourceBinding binding);
    void SetTexture(int texture);
    void SetStencil(int stencil);
    void SetCullMode(int mode);
    void SetFrontFace(int mode);
    void SetPolygonMode(int mode);
    void SetDepthFunc(int function);
    void SetLineStipple(int pattern);
    void SetDepthWrite(bool enabled);
    void SetPolygonOffset(int factor, int units);
    void BindBuffer(BufferBinding binding);
    void UnbindBuffer(BufferBinding binding);
    void DrawArrays(DrawCall call, int first, int count);
    void DrawElements(int count);
    void BindPipeline(FramebufferTarget target, PipelineState state, ShaderProgram2 program, int index);
    void SetRenderState(FrontFaceDirection settings);
    int GetErrorCode();
    void WaitFence(FenceHandle fence);
    /// <summary>
    /// QueryValue, QueryInt and QueryCount return their result through an out parameter, not a
    /// return value.
    /// </summary>
    void QueryValue(int name, out int value);
    void QueryInt(int name, out int value);
    int GetMaxTextureSize();
    void QueryCount(int name, out int count);
    int GetAttributeLocation(int program, string name);
    GlError GetLastError();
    /// <summary>
    /// The callback receives log text as plain strings.
    /// </summary>
    void SetLogCallback(Action<string> callback);
    /// <summary>
    /// Two overloads: one returns a single int, the other fills an array supplied by the caller,
    /// which may be null.
    /// </summary>
    int GetProgramInfo(ProgramInfo info);
    void GetProgramInfo(ProgramInfo info, int[]? values);
    string GetString(int name);
    /// <summary>
    /// The length of the info log comes back through the out parameter.
    /// </summary>
    void GetInfoLog(int handle, InfoLog log, out int length);
    string GetExtension(int index);
    string GetRendererName(RendererInfo info);
    int GetLocationIndex(int program, string name);
    void SetVertexFormat(VertexFormat format, int stride);
    void SetPointSizeF(float size);
    void SetSampler(SamplerState state, SamplerDesc desc);
    void SetDepthRange(float near, float far);
    void SetScissor(int x, int y, int width, int height);
    void SetBlend(BlendState state);
    void SetFramebuffer(FramebufferHandle framebuffer);
    /// <summary>
    /// Takes the target buffer, offset, element count and stride, flags and access mode, and a
    /// typed struct array of data.
    /// </summary>
    void WriteBuffer<T>(int buffer, int offset, int count, int stride, BufferFlags flags, BufferAccess access, T[] data) where T : struct;
    void BindVertexBuffer(ShaderProgram2 program, VertexBinding binding, int offset, int stride);
    /// <summary>
    /// Same as BindVertexBuffer, but with an explicit slot index.
    /// </summary>
    void BindVertexBufferAt(ShaderProgram2 program, int slot, VertexBinding binding, int offset, int stride);
    void SetDebugLabel(int handle, string label);
    void ClearBuffer(ClearValue value, int buffer, uint mask);
    void CopyBuffer(CopySource source, ClearValue value, int buffer, uint mask);
    void SetClearMask(uint mask);
    void SetAttributeLayout(AttributeDesc position, AttributeDesc normal, AttributeDesc color);
    /// <summary>
    /// The two UploadVertices overloads share every argument except the data, which is either a
    /// native-sized address or a typed struct array.
    /// </summary>
    void UploadVertices(DrawBatch batch, int index, VertexLayout layout, int offset, int count, int stride, BufferFlags flags, BufferAccess access, nint data);
    void UploadVertices<T>(DrawBatch batch, int index, VertexLayout layout, int offset, int count, int stride, BufferFlags flags, BufferAccess access, T[] data) where T : struct;
    void DrawRange(DrawBatch batch, VertexRange range, int index);
    void SetUniform(int location, int value);
    void SetUniform(int location, float value);
    void SetUniformVec3(int location, float x, float y, float z);
    void SetUniformVec4(int location, float x, float y, float z, float w);
    /// <summary>
    /// Matrix uniforms are passed element by element, sixteen floats for 4x4 and nine for 3x3
    /// below, each with a transpose flag.
    /// </summary>
    void SetUniformMatrix4(int location, bool transpose, float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24, float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44);
    void SetUniformMatrix3(int location, bool transpose, float m11, float m12, float m13, float m21, float m22, float m23, float m31, float m32, float m33);
    /// <summary>
    /// Sets an array uniform of count elements described by the offset and stride.
    /// </summary>
    void SetUniformArray(int location, int count, ArrayUniform uniform, bool transpose, int offset, int stride);
}
