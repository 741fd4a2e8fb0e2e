#nullable enable
using System;

/// <summary>
/// IDrawCommandSink on a GlApi. The interface is the GL call surface under the names part of the renderers use
/// (DrawBuffer is glBindBuffer, GetState is glCreateProgram, QueryCount is glGenVertexArrays ...); each member
/// here makes that GL call through GlApi. The pairing follows the callers (ShaderProgram, RenderBuffer, WireMesh,
/// Container, GlTexture) and the member order, which is GlCallRecorder's.
/// </summary>
internal sealed class GlCommandSink : IDrawCommandSink
{
    private readonly GlApi gl;

    public GlCommandSink(GlApi gl)
    {
        this.gl = gl ?? throw new ArgumentNullException(nameof(gl));
    }

    /// <summary>The GL calls this sink makes.</summary>
    public GlApi Api
    {
        get { return gl; }
    }

    /// <summary>glBlendFunc.</summary>
    public void DrawLine(LinePoint start, LinePoint end) => gl.BlendFunc(start, end);

    /// <summary>glBlendEquation.</summary>
    public void SetPen(PenStyle pen) => gl.BlendEquation((BlendEquationMode)(int)pen);

    /// <summary>glPointSize.</summary>
    public void SetPointSize(int size) => gl.SetPointSize(size);

    /// <summary>glBindTexture.</summary>
    public void DrawItem(DrawBatch batch, int index) => gl.BindTexture(batch, index);

    /// <summary>glBindRenderbuffer.</summary>
    public void UseProgram(ShaderProgram2 program, int index) => gl.BindRenderbuffer(program, index);

    /// <summary>glBindFramebuffer.</summary>
    public void BindTarget(FramebufferTarget target, int index) => gl.BindFramebuffer(target, index);

    /// <summary>glBindBuffer.</summary>
    public void DrawBuffer(BufferTarget target, int count) => gl.BindBuffer(target, count);

    /// <summary>glBindAttribLocation(program, index, name).</summary>
    public void DrawLabel(int x, int y, string text) => gl.BindAttribLocation(x, y, text);

    /// <summary>glViewport.</summary>
    public void DrawRect(int x, int y, int width, int height) => gl.SetViewport(x, y, width, height);

    /// <summary>glUseProgram.</summary>
    public void SetLineWidth(int width) => gl.UseProgram(width);

    /// <summary>glUseProgram under the name the shader programs bind by (ShaderProgram.BindProgram, Graphics2).</summary>
    public void UseProgram(int program) => gl.UseProgram(program);

    /// <summary>glLinkProgram.</summary>
    public void SetLineCap(int cap) => gl.LinkProgram(cap);

    /// <summary>glAttachShader(program, shader).</summary>
    public void SetOffset(int x, int y) => gl.AttachShader(x, y);

    /// <summary>glLineWidth.</summary>
    public void SetScale(float scale) => gl.SetLineWidth(scale);

    /// <summary>glBlitFramebuffer.</summary>
    public void Blit(int srcX0, int srcY0, int srcX1, int srcY1, int dstX0, int dstY0, int dstX1, int dstY1, ProgramHandle program, RenderState state)
        => gl.BlitFramebuffer(srcX0, srcY0, srcX1, srcY1, dstX0, dstY0, dstX1, dstY1, (ClearMask)(int)program, state);

    /// <summary>glBufferData; offset is the size in bytes.</summary>
    public void UploadBuffer<T2>(BufferTarget target, nint offset, T2[] data, BufferUsage usage) where T2 : struct
        => gl.BufferData(target, offset, data, usage);

    /// <summary>glBufferData and glBindVertexArray under the names WireMesh and the other mesh drawers call the sink by (AppHost.DrawSink()).</summary>
    public void BufferData<T2>(BufferTarget target, nint size, T2[] data, BufferUsage usage) where T2 : struct => UploadBuffer(target, size, data, usage);

    public void BindVertexArray(int array) => gl.BindVertexArray(array);

    /// <summary>glCheckFramebufferStatus.</summary>
    public BufferHandle CreateHandle(FramebufferTarget target) => gl.CheckFramebufferStatus(target);

    /// <summary>glClear.</summary>
    public void SetProgram(ProgramHandle program) => gl.ClearBuffers((ClearMask)(int)program);

    /// <summary>glClearColor with 0..255 components.</summary>
    public void SetViewport(int x, int y, int width, int height) => gl.ClearColorBytes(x, y, width, height);

    /// <summary>glClearColor with 0..1 components.</summary>
    public void SetViewport(float x, float y, float width, float height) => gl.ClearColor(x, y, width, height);

    /// <summary>glClearStencil.</summary>
    public void SetDepthTest(int mode) => gl.ClearStencil(mode);

    /// <summary>glColorMask.</summary>
    public void SetColorMask(bool red, bool green, bool blue, bool alpha) => gl.SetColorMask(red, green, blue, alpha);

    /// <summary>glCompileShader.</summary>
    public void SetBlendMode(int mode) => gl.CompileShader(mode);

    /// <summary>glCreateProgram.</summary>
    public int GetState() => gl.CreateProgram();

    /// <summary>glCreateShader.</summary>
    public int GetLocation(ShaderType shaderType) => gl.CreateShader(shaderType);

    /// <summary>glCullFace.</summary>
    public void BindResource(ResourceBinding binding) => gl.SetCullFace(binding);

    /// <summary>glDeleteBuffer.</summary>
    public void SetTexture(int texture) => gl.DeleteBuffer(texture);

    /// <summary>glDeleteFramebuffer.</summary>
    public void SetStencil(int stencil) => gl.DeleteFramebuffer(stencil);

    /// <summary>glDeleteProgram.</summary>
    public void SetCullMode(int mode) => gl.DeleteProgram(mode);

    /// <summary>glDeleteRenderbuffer.</summary>
    public void SetFrontFace(int mode) => gl.DeleteRenderbuffer(mode);

    /// <summary>glDeleteShader.</summary>
    public void SetPolygonMode(int mode) => gl.DeleteShader(mode);

    /// <summary>glDeleteTexture.</summary>
    public void SetDepthFunc(int function) => gl.DeleteTexture(function);

    /// <summary>glDeleteVertexArray.</summary>
    public void SetLineStipple(int pattern) => gl.DeleteVertexArray(pattern);

    /// <summary>glDepthMask.</summary>
    public void SetDepthWrite(bool enabled) => gl.SetDepthMask(enabled);

    /// <summary>glDetachShader(program, shader).</summary>
    public void SetPolygonOffset(int factor, int units) => gl.DetachShader(factor, units);

    /// <summary>glDisable.</summary>
    public void BindBuffer(BufferBinding binding) => gl.DisableCap(binding);

    /// <summary>glEnable.</summary>
    public void UnbindBuffer(BufferBinding binding) => gl.EnableCap(binding);

    /// <summary>glDrawArrays.</summary>
    public void DrawArrays(DrawCall call, int first, int count) => gl.DrawArrays(call, first, count);

    /// <summary>glEnableVertexAttribArray.</summary>
    public void DrawElements(int count) => gl.EnableVertexAttribArray(count);

    /// <summary>glFramebufferRenderbuffer.</summary>
    public void BindPipeline(FramebufferTarget target, PipelineState state, ShaderProgram2 program, int index)
        => gl.FramebufferRenderbuffer(target, state, program, index);

    /// <summary>glFrontFace.</summary>
    public void SetRenderState(FrontFaceDirection settings) => gl.SetFrontFace(settings);

    /// <summary>glGenBuffer.</summary>
    public int GetErrorCode() => gl.GenBuffer();

    /// <summary>glGenerateMipmap.</summary>
    public void WaitFence(FenceHandle fence) => gl.GenerateMipmap(fence);

    /// <summary>glGenFramebuffers.</summary>
    public void QueryValue(int name, out int value) => gl.GenFramebuffers(name, out value);

    /// <summary>glGenRenderbuffers.</summary>
    public void QueryInt(int name, out int value) => gl.GenRenderbuffers(name, out value);

    /// <summary>glGenTexture.</summary>
    public int GetMaxTextureSize() => gl.GenTexture();

    /// <summary>glGenVertexArrays.</summary>
    public void QueryCount(int name, out int count) => gl.GenVertexArrays(name, out count);

    /// <summary>glGetAttribLocation.</summary>
    public int GetAttributeLocation(int program, string name) => gl.GetAttribLocation(program, name);

    /// <summary>glGetError.</summary>
    public GlError GetLastError() => gl.GetErrorCode();

    /// <summary>Turns on GL debug output and sends its messages to the callback.</summary>
    public void SetLogCallback(Action<string> callback) => gl.EnableDebugOutput(callback);

    /// <summary>glGetInteger.</summary>
    public int GetProgramInfo(ProgramInfo info) => gl.GetInteger(info);

    /// <summary>glGetIntegerv into values.</summary>
    public void GetProgramInfo(ProgramInfo info, int[]? values)
    {
        if (values != null)
        {
            gl.GetInteger(info, values);
        }
    }

    /// <summary>glGetProgramInfoLog.</summary>
    public string GetString(int name) => gl.GetProgramInfoLog(name);

    /// <summary>glGetShaderiv.</summary>
    public void GetInfoLog(int handle, InfoLog log, out int length) => gl.GetShaderParameter(handle, log, out length);

    /// <summary>glGetShaderInfoLog.</summary>
    public string GetExtension(int index) => gl.GetShaderInfoLog(index);

    /// <summary>glGetString.</summary>
    public string GetRendererName(RendererInfo info) => gl.GetStringValue(info);

    /// <summary>glGetUniformLocation.</summary>
    public int GetLocationIndex(int program, string name) => gl.GetUniformLocation(program, name);

    /// <summary>glPixelStore.</summary>
    public void SetVertexFormat(VertexFormat format, int stride) => gl.SetPixelStore(format, stride);

    /// <summary>glPointSize.</summary>
    public void SetPointSizeF(float size) => gl.SetPointSize(size);

    /// <summary>glPolygonMode.</summary>
    public void SetSampler(SamplerState state, SamplerDesc desc) => gl.SetPolygonMode(state, desc);

    /// <summary>glPolygonOffset(factor, units).</summary>
    public void SetDepthRange(float near, float far) => gl.SetPolygonOffset(near, far);

    /// <summary>glScissor.</summary>
    public void SetScissor(int x, int y, int width, int height) => gl.SetScissor(x, y, width, height);

    /// <summary>glReadBuffer.</summary>
    public void SetBlend(BlendState state) => gl.SetReadBuffer(state);

    /// <summary>glDrawBuffer.</summary>
    public void SetFramebuffer(FramebufferHandle framebuffer) => gl.SetDrawBuffer(framebuffer);

    /// <summary>glReadPixels(x, y, width, height, format, type, data).</summary>
    public void WriteBuffer<T>(int buffer, int offset, int count, int stride, BufferFlags flags, BufferAccess access, T[] data) where T : struct
        => gl.ReadPixels(buffer, offset, count, stride, flags, access, data);

    /// <summary>glRenderbufferStorage(target, format, width, height).</summary>
    public void BindVertexBuffer(ShaderProgram2 program, VertexBinding binding, int offset, int stride)
        => gl.RenderbufferStorage(program, binding, offset, stride);

    /// <summary>glRenderbufferStorageMultisample(target, samples, format, width, height).</summary>
    public void BindVertexBufferAt(ShaderProgram2 program, int slot, VertexBinding binding, int offset, int stride)
        => gl.RenderbufferStorageMultisample(program, slot, binding, offset, stride);

    /// <summary>glShaderSource.</summary>
    public void SetDebugLabel(int handle, string label) => gl.SetShaderSource(handle, label);

    /// <summary>glStencilFunc.</summary>
    public void ClearBuffer(ClearValue value, int buffer, uint mask) => gl.SetStencilFunc(value, buffer, mask);

    /// <summary>glStencilFuncSeparate.</summary>
    public void CopyBuffer(CopySource source, ClearValue value, int buffer, uint mask) => gl.SetStencilFuncSeparate(source, value, buffer, mask);

    /// <summary>glStencilMask.</summary>
    public void SetClearMask(uint mask) => gl.SetStencilMask(mask);

    /// <summary>glStencilOp(stencil fail, depth fail, pass).</summary>
    public void SetAttributeLayout(AttributeDesc position, AttributeDesc normal, AttributeDesc color)
        => gl.SetStencilOp((StencilOperation)(int)position, (StencilOperation)(int)normal, (StencilOperation)(int)color);

    /// <summary>glTexImage2D from a pointer (zero allocates without data).</summary>
    public void UploadVertices(DrawBatch batch, int index, VertexLayout layout, int offset, int count, int stride, BufferFlags flags, BufferAccess access, nint data)
        => gl.TexImage2DPointer(batch, index, layout, offset, count, stride, flags, access, data);

    /// <summary>glTexImage2D from an array.</summary>
    public void UploadVertices<T>(DrawBatch batch, int index, VertexLayout layout, int offset, int count, int stride, BufferFlags flags, BufferAccess access, T[] data) where T : struct
        => gl.TexImage2DArray(batch, index, layout, offset, count, stride, flags, access, data);

    /// <summary>glTexParameteri.</summary>
    public void DrawRange(DrawBatch batch, VertexRange range, int index) => gl.SetTexParameter(batch, range, index);

    public void SetUniform(int location, int value) => gl.Uniform1Int(location, value);

    public void SetUniform(int location, float value) => gl.Uniform1Float(location, value);

    public void SetUniformVec3(int location, float x, float y, float z) => gl.Uniform3(location, x, y, z);

    public void SetUniformVec4(int location, float x, float y, float z, float w) => gl.Uniform4(location, x, y, z, w);

    public void SetUniformMatrix4(int location, bool transpose, float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24, float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
        => gl.UniformMatrix4(location, transpose, m11, m12, m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, m41, m42, m43, m44);

    public void SetUniformMatrix3(int location, bool transpose, float m11, float m12, float m13, float m21, float m22, float m23, float m31, float m32, float m33)
        => gl.UniformMatrix3(location, transpose, m11, m12, m13, m21, m22, m23, m31, m32, m33);

    /// <summary>glVertexAttribPointer(index, size, type, normalized, stride, offset).</summary>
    public void SetUniformArray(int location, int count, ArrayUniform uniform, bool transpose, int offset, int stride)
        => gl.SetVertexAttribPointer(location, count, uniform, transpose, offset, stride);
}
