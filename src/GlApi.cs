/// <summary>
/// The GL call surface the program draws through: GlCallRecorder implements it on OpenTK, Program.RunApplication
/// creates one and hands it to AppStartup, and AppStartup.GetThemeManager() returns it to every renderer.
/// The app enums it takes carry GL's own values.
/// </summary>
public interface GlApi
{
    void ClearLog();
    void FlushLogIfFull();
    void AppendLogEntry(string traceObjectName);
    void BlitFramebuffer(int a, int b, int c, int d, int e, int f, int g, int h, ClearMask i, BlitFilter j);
    void BlendFunc(BlendFactor a, BlendFactor c);
    void BlendFuncSeparate(BlendFactor c, BlendFactor d, BlendFactor e, BlendFactor f);
    void BlendEquation(BlendEquationMode f);
    void BindTexture(TextureTarget n, int i);
    void BindRenderbuffer(RenderbufferTarget n, int i);
    void BindFramebuffer(FramebufferTarget n, int i);
    void BindBuffer(BufferTarget n, int i);
    void BindAttribLocation(int n, int i, string c);
    void SetViewport(int c, int d, int e, int f);
    void UseProgram(int i);
    void LinkProgram(int i);
    void AttachShader(int n, int i);
    void SetLineWidth(float a);
    int BeginTimerQuery();
    float EndTimerQuery(int debugQuery);
    void BindVertexArray(int i);
    void BufferData<T2>(BufferTarget n, nint i, T2[] j, BufferUsage m) where T2 : struct;
    void BufferSubData<T2>(BufferTarget n, nint i, nint j, T2[] k) where T2 : struct;
    FramebufferStatus CheckFramebufferStatus(FramebufferTarget n);
    void ClearBuffers(ClearMask n);
    void ClearColorBytes(int a, int b, int c, int d);
    void ClearColor(float a, float b, float c, float d);
    void ClearStencil(int i);
    void SetColorMask(bool a, bool b, bool c, bool d);
    void CompileShader(int i);
    int CreateProgram();
    int CreateShader(ShaderStageKind n);
    void SetCullFace(CullFaceMode n);
    void DeleteBuffer(int i);
    void DeleteFramebuffer(int i);
    void DeleteProgram(int i);
    void DeleteRenderbuffer(int i);
    void DeleteShader(int i);
    void DeleteTexture(int i);
    void DeleteVertexArray(int i);
    void SetDepthMask(bool f);
    void DetachShader(int f, int i);
    void DisableCap(EnableCap n);
    void EnableCap(EnableCap n);
    void DrawArrays(DrawMode n, int i, int j);
    void DrawElements(DrawMode n, int i, int j);
    void DrawArraysInstanced(DrawMode n, int i, int j, int k);
    void EnableVertexAttribArray(int i);
    void FramebufferRenderbuffer(FramebufferTarget n, FramebufferAttachment i, RenderbufferTarget j, int k);
    void SetFrontFace(FrontFaceDirection i);
    int GenBuffer();
    void GenerateMipmap(MipmapTarget i);
    void GenFramebuffers(int i, out int k);
    void GenRenderbuffers(int i, out int l);
    void GenVertexArrays(int i, out int m);
    int GenTexture();
    int GetAttribLocation(int i, string n);
    ErrorCode GetErrorCode();
    int GetInteger(GetPName n);
    void GetInteger(GetPName n, int[] i);
    string GetProgramInfoLog(int i);
    string GetShaderInfoLog(int i);
    void GetShaderParameter(int i, ConfigKey n, out int j);
    string GetStringValue(StringName n);
    int GetUniformLocation(int i, string n);
    void SetPixelStore(PixelStoreParameter n, int i);
    void SetPointSize(float a);
    void SetPolygonMode(MaterialFace n, PolygonMode2 i);
    void SetPolygonOffset(float a, float b);
    void SetScissor(int c, int d, int e, int f);
    void SetReadBuffer(ReadBufferMode n);
    void SetDrawBuffer(DrawBufferMode n);
    void ReadPixels<T>(int a, int b, int c, int d, BufferFlags n, PixelType e, T[] f) where T : struct;
    void RenderbufferStorage(RenderbufferTarget n, RenderbufferFormat r, int w, int h);
    void RenderbufferStorageMultisample(RenderbufferTarget n, int r, RenderbufferFormat w, int h, int s);
    void SetShaderSource(int n, string i);
    void SetStencilFunc(StencilFunction n, int i, uint j);
    void SetStencilFuncSeparate(StencilFace n, StencilFunction i, int j, uint k);
    void SetStencilMask(uint n);
    void SetStencilOp(StencilOperation n, StencilOperation i, StencilOperation j);
    void TexImage2DPointer(TextureTarget n, int r, PixelInternalFormat w, int h, int s, int j, BufferFlags t, PixelType u, nint y);
    void TexImage2DArray<T>(TextureTarget n, int r, PixelInternalFormat w, int h, int s, int j, BufferFlags t, PixelType u, T[] p) where T : struct;
    void SetTexParameter(TextureTarget n, TextureParameter r, int w);
    void Uniform1Int(int n, int r);
    void Uniform1Float(int a, float n);
    void Uniform3(int z, float a, float n, float w);
    void Uniform4(int z, float a, float n, float w, float h);
    void UniformMatrix4(int z, bool u, float a, float n, float w, float h, float x1, float x2, float x3, float x4, float y1, float y2, float y3, float y4, float z1, float z2, float z3, float z4);
    void UniformMatrix3(int z, bool u, float a, float n, float w, float h, float x1, float x2, float x3, float y1, float y2);
    void SetVertexAttribPointer(int a, int n, VertexAttribType w, bool h, int s, int j);
    void SetVertexAttribDivisor(int n, int a);
    void EnableDebugOutput(Action<string> logger);
}

/// <summary>
/// The other names callers use for GlApi calls (mostly the GL entry point names):
/// each forwards to the GlApi member that makes that GL call.
/// </summary>
public static class GlApiExtensions
{
    public static void Clear(this GlApi gl, ClearMask mask) => gl.ClearBuffers(mask);

    public static void ColorMask(this GlApi gl, bool red, bool green, bool blue, bool alpha) => gl.SetColorMask(red, green, blue, alpha);

    public static void CullFace(this GlApi gl, CullFaceMode mode) => gl.SetCullFace(mode);

    public static void DepthMask(this GlApi gl, bool write) => gl.SetDepthMask(write);

    public static void Enable(this GlApi gl, EnableCap cap) => gl.EnableCap(cap);

    public static void Disable(this GlApi gl, EnableCap cap) => gl.DisableCap(cap);

    /// <summary>Turns the capability on, like Enable.</summary>
    public static void SetCapability(this GlApi gl, EnableCap cap) => gl.EnableCap(cap);

    public static ErrorCode GetLastError(this GlApi gl) => gl.GetErrorCode();

    public static void GetShader(this GlApi gl, int shader, ConfigKey parameter, out int value) => gl.GetShaderParameter(shader, parameter, out value);

    public static string GetString(this GlApi gl, StringName name) => gl.GetStringValue(name);

    public static void LineWidth(this GlApi gl, float width) => gl.SetLineWidth(width);

    /// <summary>Line width; callers reset it to 1.</summary>
    public static void SetScale(this GlApi gl, float width) => gl.SetLineWidth(width);

    public static void ReadBuffer(this GlApi gl, ReadBufferMode mode) => gl.SetReadBuffer(mode);

    public static void ShaderSource(this GlApi gl, int shader, string source) => gl.SetShaderSource(shader, source);

    public static void StencilFunc(this GlApi gl, StencilFunction function, int reference, uint mask) => gl.SetStencilFunc(function, reference, mask);

    public static void StencilFuncSeparate(this GlApi gl, StencilFace face, StencilFunction function, int reference, uint mask) => gl.SetStencilFuncSeparate(face, function, reference, mask);

    public static void StencilMask(this GlApi gl, uint mask) => gl.SetStencilMask(mask);

    public static void StencilOp(this GlApi gl, StencilOperation stencilFail, StencilOperation depthFail, StencilOperation pass) => gl.SetStencilOp(stencilFail, depthFail, pass);

    public static void VertexAttribDivisor(this GlApi gl, int index, int divisor) => gl.SetVertexAttribDivisor(index, divisor);

    public static void VertexAttribPointer(this GlApi gl, int index, int size, VertexAttribType type, bool normalized, int stride, int offset) => gl.SetVertexAttribPointer(index, size, type, normalized, stride, offset);

    public static void Viewport(this GlApi gl, int x, int y, int width, int height) => gl.SetViewport(x, y, width, height);

    public static void SetDebugCallback(this GlApi gl, Action<string> logger) => gl.EnableDebugOutput(logger);

    public static void SetUniformMatrix(this GlApi gl, int location, bool transpose, float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24, float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
        => gl.UniformMatrix4(location, transpose, m11, m12, m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, m41, m42, m43, m44);

    /// <summary>Deletes a buffer object.</summary>
    public static void ReleaseHandle(this GlApi gl, int buffer) => gl.DeleteBuffer(buffer);

    /// <summary>Deletes a vertex array object.</summary>
    public static void ReleaseObject(this GlApi gl, int vertexArray) => gl.DeleteVertexArray(vertexArray);

    /// <summary>Sets the recorder's call counter (ServiceRegistry.ResetLog passes 0).</summary>
    public static void SetLevel(this GlApi gl, int level)
    {
        if (gl is GlCallRecorder recorder)
        {
            recorder.CallCount = level;
        }
    }

    /// <summary>
    /// Loads the GL entry points for the context current on this thread (GlView calls it right after MakeCurrent).
    /// </summary>
    public static void LoadBindings(this GlApi gl)
    {
        OpenTK.Graphics.IGraphicsContext context = OpenTK.Graphics.GraphicsContext.CurrentContext;
        if (context is OpenTK.Graphics.IGraphicsContextInternal internalContext)
        {
            internalContext.LoadAll();
        }
    }

    public static void DeleteBuffers(this GlApi gl, int buffer) => gl.DeleteBuffer(buffer);

    public static int GenBuffers(this GlApi gl) => gl.GenBuffer();

    public static void EnableCapability(this GlApi gl, EnableCap cap) => gl.EnableCap(cap);

    public static void DisableCapability(this GlApi gl, EnableCap cap) => gl.DisableCap(cap);

    public static void SetUniformMatrix4(this GlApi gl, int location, bool transpose, float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24, float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
        => gl.UniformMatrix4(location, transpose, m11, m12, m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, m41, m42, m43, m44);

    public static void SetUniformMatrix3(this GlApi gl, int location, bool transpose, float m11, float m12, float m13, float m21, float m22, float m23, float m31, float m32, float m33)
        => gl.UniformMatrix3(location, transpose, m11, m12, m13, m21, m22, m23, m31, m32, m33);

    public static void SetAttributePointer(this GlApi gl, int index, int size, VertexAttribType type, bool normalized, int stride, int offset) => gl.SetVertexAttribPointer(index, size, type, normalized, stride, offset);

    public static void SetUniform3(this GlApi gl, int location, float x, float y, float z) => gl.Uniform3(location, x, y, z);

    public static void BindVertexArrayObject(this GlApi gl, int vertexArray) => gl.BindVertexArray(vertexArray);

    public static void GenVertexArrayObjects(this GlApi gl, int count, out int vertexArray) => gl.GenVertexArrays(count, out vertexArray);

    public static void BindBufferObject(this GlApi gl, BufferTarget target, int buffer) => gl.BindBuffer(target, buffer);

    public static void EnableVertexAttribute(this GlApi gl, int index) => gl.EnableVertexAttribArray(index);

    public static void DrawPrimitives(this GlApi gl, DrawMode mode, int first, int count) => gl.DrawArrays(mode, first, count);

    public static void SetBufferData<T2>(this GlApi gl, BufferTarget target, nint size, T2[] data, BufferUsage usage) where T2 : struct => gl.BufferData(target, size, data, usage);

    /// <summary>Point size (the status overlay uses 20 for its markers and 1 otherwise).</summary>
    public static void PointSize(this GlApi gl, float size) => gl.SetPointSize(size);
}
