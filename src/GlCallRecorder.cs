/*
 * Implements GlApi by forwarding its GL methods straight to OpenTK's GL bindings. Application enum
 * types are converted to OpenTK's with plain casts, so each application enum value must equal the
 * numeric value of the matching OpenTK member. It also keeps a string call log: callers fill it
 * with AppendLogEntry, empty it with ClearLog, and FlushLogIfFull writes it to a file when the
 * clear count is 100. GPU work is timed with a BeginTimerQuery/EndTimerQuery pair, and driver
 * debug messages go to a logger given to EnableDebugOutput. The logger and the callback delegate
 * are static, so all instances share them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

public sealed class GlCallRecorder : GlApi
{
	/// <summary>
	/// 1000 is only the starting capacity; the list grows as AppendLogEntry adds entries.
	/// </summary>
	public List<string> callLog = new List<string>(1000);
	
	/// <summary>
	/// ClearLog advances this, AppendLogEntry does not, so it counts clears of the log rather than
	/// logged calls.
	/// </summary>
	public int CallCount;

	/// <summary>
	/// Static, so the last EnableDebugOutput call on any instance decides where OnDebugMessage
	/// sends text; while it is null, messages are dropped.
	/// </summary>
	private static Action<string> log;

	/// <summary>
	/// Holding the delegate in a static field keeps it reachable while the driver may call it. A
	/// delegate created inline at the DebugMessageCallback call could be garbage-collected while
	/// still registered.
	/// </summary>
	public static OpenTK.Graphics.OpenGL.DebugProc debugCallbackDelegate = new OpenTK.Graphics.OpenGL.DebugProc(OnDebugMessage);

	public void ClearLog()
	{
		callLog.Clear();
		
		// The list is cleared before the count rises, so a file written by FlushLogIfFull holds
		// only the entries appended since the latest clear.
		CallCount++;
	}
	
	public void FlushLogIfFull()
	{
		// Equality test: the file is written only while CallCount is exactly 100. After the 100th
		// clear, each call rewrites the file, since WriteAllLines replaces existing content, until
		// the next ClearLog moves the count to 101.
		if(CallCount == 100)
		{
			File.WriteAllLines(EncodedStringTable.LookupString(-2032591770), callLog.ToArray());
		}
	}

	public void AppendLogEntry(string traceObjectName)
	{
		callLog.Add(traceObjectName);
	}
	
	public static void GetCallerChain()
	{
		// Frame 0 of this trace is GetCallerChain itself.
		StackFrame[] stackFrames = new StackTrace().GetFrames();

		string trace = string.Empty;
		
		// Walks at most the first ten frames and prepends each method name with a separator, so
		// outer frames end up at the front of the string.
		for(int i = 0; i < 10; i++)
		{
			// The length check lets stacks shallower than ten frames pass without indexing past
			// the array.
			if(stackFrames.Length > i)
			{
				try
				{
					trace = stackFrames[i].GetMethod().Name + EncodedStringTable.LookupString(-2032591784) + trace;
				}
				catch(Exception e)
				{
					// An exception while reading a frame's method skips only that frame; its
					// message is read and discarded.
					_ = e.Message;
				}
			}
		}
	}
	
	public void BlitFramebuffer(int a, int b, int c, int d, int e, int f, int g, int h, ClearMask i, BlitFilter j)
	{
		// The values go in OpenTK's order: source rectangle a to d, destination rectangle e to h,
		// then the buffer mask and the filter.
		OpenTK.Graphics.OpenGL.GL.BlitFramebuffer(a, b, c, d, e, f, g, h, (OpenTK.Graphics.OpenGL.ClearBufferMask)i, (OpenTK.Graphics.OpenGL.BlitFramebufferFilter)j);
	}
	
	public void BlendFunc(BlendFactor a, BlendFactor c)
	{
		// One application enum serves both sides; it is cast to OpenTK's separate source and
		// destination factor types.
		OpenTK.Graphics.OpenGL.GL.BlendFunc((OpenTK.Graphics.OpenGL.BlendingFactorSrc)a, (OpenTK.Graphics.OpenGL.BlendingFactorDest)c);
	}

	public void BlendFuncSeparate(BlendFactor c, BlendFactor d, BlendFactor e, BlendFactor f)
	{
		// The order is RGB source, RGB destination, alpha source, alpha destination, as in
		// glBlendFuncSeparate.
		OpenTK.Graphics.OpenGL.GL.BlendFuncSeparate((OpenTK.Graphics.OpenGL.BlendingFactorSrc)c, (OpenTK.Graphics.OpenGL.BlendingFactorDest)d, (OpenTK.Graphics.OpenGL.BlendingFactorSrc)e, (OpenTK.Graphics.OpenGL.BlendingFactorDest)f);
	}
	
	public void BlendEquation(BlendEquationMode f)
	{
		OpenTK.Graphics.OpenGL.GL.BlendEquation((OpenTK.Graphics.OpenGL.BlendEquationMode)f);
	}
	
	public void BindTexture(TextureTarget n, int i)
	{
		OpenTK.Graphics.OpenGL.GL.BindTexture((OpenTK.Graphics.OpenGL.TextureTarget)n, i);
	}

	public void BindRenderbuffer(RenderbufferTarget n, int i)
	{
		OpenTK.Graphics.OpenGL.GL.BindRenderbuffer((OpenTK.Graphics.OpenGL.RenderbufferTarget)n, i);
	}
	
	public void BindFramebuffer(FramebufferTarget n, int i)
	{
		OpenTK.Graphics.OpenGL.GL.BindFramebuffer((OpenTK.Graphics.OpenGL.FramebufferTarget)n, i);
	}
	
	public void BindBuffer(BufferTarget n, int i)
	{
		OpenTK.Graphics.OpenGL.GL.BindBuffer((OpenTK.Graphics.OpenGL.BufferTarget)n, i);
	}

	public void BindAttribLocation(int n, int i, string c)
	{
		OpenTK.Graphics.OpenGL.GL.BindAttribLocation(n, i, c);
	}
	
	public void SetViewport(int c, int d, int e, int f)
	{
		OpenTK.Graphics.OpenGL.GL.Viewport(c, d, e, f);
	}
	
	public void UseProgram(int i)
	{
		OpenTK.Graphics.OpenGL.GL.UseProgram(i);
	}

	public void LinkProgram(int i)
	{
		OpenTK.Graphics.OpenGL.GL.LinkProgram(i);
	}

	public void AttachShader(int n, int i)
	{
		OpenTK.Graphics.OpenGL.GL.AttachShader(n, i);
	}

	public void SetLineWidth(float a)
	{
		OpenTK.Graphics.OpenGL.GL.LineWidth(a);
	}
	
	public int BeginTimerQuery()
	{
		// Creates a query object and starts a TimeElapsed query on it. The returned id must be
		// passed to EndTimerQuery. GL allows one active TimeElapsed query at a time, so begin/end
		// pairs cannot nest.
		int debugQuery = OpenTK.Graphics.OpenGL.GL.GenQuery();
		
		OpenTK.Graphics.OpenGL.GL.BeginQuery(OpenTK.Graphics.OpenGL.QueryTarget.TimeElapsed, debugQuery);
		
		return debugQuery;
	}
	
	public float EndTimerQuery(int debugQuery)
	{
		// EndQuery takes only the target, so it ends whichever TimeElapsed query is active;
		// debugQuery is used only to read the result.
		OpenTK.Graphics.OpenGL.GL.EndQuery(OpenTK.Graphics.OpenGL.QueryTarget.TimeElapsed);
		
		int available = 0;
		
		// Asks GL on every pass until the result is ready, blocking the calling thread until the
		// GPU has finished the timed commands.
		while(available == 0)
		{
			OpenTK.Graphics.OpenGL.GL.GetQueryObject(debugQuery, OpenTK.Graphics.OpenGL.GetQueryObjectParam.QueryResultAvailable, out available);
		}

		long elapsedNanoseconds;

		OpenTK.Graphics.OpenGL.GL.GetQueryObject(debugQuery, OpenTK.Graphics.OpenGL.GetQueryObjectParam.QueryResult, out elapsedNanoseconds);

		// Converts nanoseconds to milliseconds: 2,500,000 ns divided by 1e6 gives 2.5.
		float actualTime = elapsedNanoseconds / 1e+06f;
		
		return actualTime;
	}

	public void BindVertexArray(int i)
	{
		OpenTK.Graphics.OpenGL.GL.BindVertexArray(i);
	}

	public void BufferData<T2>(BufferTarget n, nint i, T2[] j, BufferUsage m) where T2 : struct
	{
		// i is the buffer size in bytes, not the element count of j: 100 floats need 400.
		OpenTK.Graphics.OpenGL.GL.BufferData<T2>((OpenTK.Graphics.OpenGL.BufferTarget)n, i, j, (OpenTK.Graphics.OpenGL.BufferUsageHint)m);
	}

	public void BufferSubData<T2>(BufferTarget n, nint i, nint j, T2[] k) where T2 : struct
	{
		// i is the byte offset into the bound buffer and j the number of bytes taken from k.
		OpenTK.Graphics.OpenGL.GL.BufferSubData<T2>((OpenTK.Graphics.OpenGL.BufferTarget)n, i, j, k);
	}

	public FramebufferStatus CheckFramebufferStatus(FramebufferTarget n)
	{
		return (FramebufferStatus)OpenTK.Graphics.OpenGL.GL.CheckFramebufferStatus((OpenTK.Graphics.OpenGL.FramebufferTarget)n);
	}

	public void ClearBuffers(ClearMask n)
	{
		OpenTK.Graphics.OpenGL.GL.Clear((OpenTK.Graphics.OpenGL.ClearBufferMask)n);
	}
	
	public void ClearColorBytes(int a, int b, int c, int d)
	{
		// Each int is cast to byte, which in the default unchecked context keeps only the low
		// eight bits: 300 becomes 44. Color4's byte constructor then scales to 0..1, so 255 gives
		// 1.0.
		OpenTK.Graphics.OpenGL.GL.ClearColor(new OpenTK.Graphics.Color4((byte) a, (byte) b, (byte) c, (byte) d));
	}
	
	public void ClearColor(float a, float b, float c, float d)
	{
		OpenTK.Graphics.OpenGL.GL.ClearColor(a, b, c, d);
	}

	public void ClearStencil(int i)
	{
		OpenTK.Graphics.OpenGL.GL.ClearStencil(i);
	}

	public void SetColorMask(bool a, bool b, bool c, bool d)
	{
		OpenTK.Graphics.OpenGL.GL.ColorMask(a, b, c, d);
	}

	public void CompileShader(int i)
	{
		OpenTK.Graphics.OpenGL.GL.CompileShader(i);
	}
	
	public int CreateProgram()
	{
		return OpenTK.Graphics.OpenGL.GL.CreateProgram();
	}
	
	public int CreateShader(ShaderStageKind n)
	{
		return OpenTK.Graphics.OpenGL.GL.CreateShader((OpenTK.Graphics.OpenGL.ShaderType)n);
	}
	
	public void SetCullFace(CullFaceMode n)
	{
		OpenTK.Graphics.OpenGL.GL.CullFace((OpenTK.Graphics.OpenGL.CullFaceMode)n);
	}

	public void DeleteBuffer(int i)
	{
		OpenTK.Graphics.OpenGL.GL.DeleteBuffer(i);
	}
	
	public void DeleteFramebuffer(int i)
	{
		OpenTK.Graphics.OpenGL.GL.DeleteFramebuffer(i);
	}

	public void DeleteProgram(int i)
	{
		OpenTK.Graphics.OpenGL.GL.DeleteProgram(i);
	}

	public void DeleteRenderbuffer(int i)
	{
		OpenTK.Graphics.OpenGL.GL.DeleteRenderbuffer(i);
	}

	public void DeleteShader(int i)
	{
		OpenTK.Graphics.OpenGL.GL.DeleteShader(i);
	}

	public void DeleteTexture(int i)
	{
		OpenTK.Graphics.OpenGL.GL.DeleteTexture(i);
	}

	public void DeleteVertexArray(int i)
	{
		OpenTK.Graphics.OpenGL.GL.DeleteVertexArray(i);
	}
	
	public void SetDepthMask(bool f)
	{
		OpenTK.Graphics.OpenGL.GL.DepthMask(f);
	}

	public void DetachShader(int f, int i)
	{
		OpenTK.Graphics.OpenGL.GL.DetachShader(f, i);
	}

	public void DisableCap(EnableCap n)
	{
		OpenTK.Graphics.OpenGL.GL.Disable((OpenTK.Graphics.OpenGL.EnableCap)n);
	}

	public void EnableCap(EnableCap n)
	{
		OpenTK.Graphics.OpenGL.GL.Enable((OpenTK.Graphics.OpenGL.EnableCap)n);
	}

	// GlApiExtensions' Enable/Disable as members: the callers that hold the api as dynamic (AppHost.Gl(), GetGraphicsState()) bind no extension.
	public void Enable(EnableCap n) => EnableCap(n);

	public void Disable(EnableCap n) => DisableCap(n);

	// GlApiExtensions' VertexAttribPointer as a member, for the same callers (PointRenderer.Begin).
	public void VertexAttribPointer(int a, int n, VertexAttribType w, bool h, int s, int j) => SetVertexAttribPointer(a, n, w, h, s, j);

	public void DrawArrays(DrawMode n, int i, int j)
	{
		OpenTK.Graphics.OpenGL.GL.DrawArrays((OpenTK.Graphics.OpenGL.PrimitiveType)n, i, j);
	}

	public void DrawElements(DrawMode n, int i, int j)
	{
		// Indices are always read as unsigned 32-bit ints. i is the index count and j the offset
		// into the bound element buffer.
		OpenTK.Graphics.OpenGL.GL.DrawElements((OpenTK.Graphics.OpenGL.PrimitiveType)n, i, OpenTK.Graphics.OpenGL.DrawElementsType.UnsignedInt, j);
	}

	public void DrawArraysInstanced(DrawMode n, int i, int j, int k)
	{
		// i is the first vertex, j the vertex count and k the number of instances.
		OpenTK.Graphics.OpenGL.GL.DrawArraysInstanced((OpenTK.Graphics.OpenGL.PrimitiveType)n, i, j, k);
	}

	public void EnableVertexAttribArray(int i)
	{
		OpenTK.Graphics.OpenGL.GL.EnableVertexAttribArray(i);
	}

	public void FramebufferRenderbuffer(FramebufferTarget n, FramebufferAttachment i, RenderbufferTarget j, int k)
	{
		OpenTK.Graphics.OpenGL.GL.FramebufferRenderbuffer((OpenTK.Graphics.OpenGL.FramebufferTarget)n, (OpenTK.Graphics.OpenGL.FramebufferAttachment)i, (OpenTK.Graphics.OpenGL.RenderbufferTarget)j, k);
	}

	public void SetFrontFace(FrontFaceDirection i)
	{
		OpenTK.Graphics.OpenGL.GL.FrontFace((OpenTK.Graphics.OpenGL.FrontFaceDirection)i);
	}

	public int GenBuffer()
	{
		return OpenTK.Graphics.OpenGL.GL.GenBuffer();
	}

	public void GenerateMipmap(MipmapTarget i)
	{
		OpenTK.Graphics.OpenGL.GL.GenerateMipmap((OpenTK.Graphics.OpenGL.GenerateMipmapTarget)i);
	}

	public void GenFramebuffers(int i, out int k)
	{
		OpenTK.Graphics.OpenGL.GL.GenFramebuffers(i, out k);
	}

	public void GenRenderbuffers(int i, out int l)
	{
		OpenTK.Graphics.OpenGL.GL.GenRenderbuffers(i, out l);
	}    

	public void GenVertexArrays(int i, out int m)
	{
		OpenTK.Graphics.OpenGL.GL.GenVertexArrays(i, out m);
	}

	public int GenTexture()
	{
		return OpenTK.Graphics.OpenGL.GL.GenTexture();
	}

	public int GetAttribLocation(int i, string n)
	{
		return OpenTK.Graphics.OpenGL.GL.GetAttribLocation(i, n);
	}

	public ErrorCode GetErrorCode()
	{
		// Each glGetError call returns and clears one recorded error, so several pending errors
		// take several calls to read.
		return (ErrorCode)OpenTK.Graphics.OpenGL.GL.GetError();
	}

	public int GetInteger(GetPName n)
	{
		return OpenTK.Graphics.OpenGL.GL.GetInteger((OpenTK.Graphics.OpenGL.GetPName)n);
	}

	public void GetInteger(GetPName n, int[] i)
	{
		// The array must hold as many ints as the queried parameter returns.
		OpenTK.Graphics.OpenGL.GL.GetInteger((OpenTK.Graphics.OpenGL.GetPName)n, i);
	}

	public string GetProgramInfoLog(int i)
	{
		return OpenTK.Graphics.OpenGL.GL.GetProgramInfoLog(i);
	}

	public string GetShaderInfoLog(int i)
	{
		return OpenTK.Graphics.OpenGL.GL.GetShaderInfoLog(i);
	}

	public void GetShaderParameter(int i, ConfigKey n, out int j)
	{
		OpenTK.Graphics.OpenGL.GL.GetShader(i, (OpenTK.Graphics.OpenGL.ShaderParameter)n, out j);
	}

	public string GetStringValue(StringName n)
	{
		OpenTK.Graphics.OpenGL.StringName st = (OpenTK.Graphics.OpenGL.StringName)n;;
		
		return OpenTK.Graphics.OpenGL.GL.GetString(st);
	}

	public int GetUniformLocation(int i, string n)
	{
		return OpenTK.Graphics.OpenGL.GL.GetUniformLocation(i, n);
	}

	public void SetPixelStore(PixelStoreParameter n, int i)
	{
		OpenTK.Graphics.OpenGL.GL.PixelStore((OpenTK.Graphics.OpenGL.PixelStoreParameter)n, i);
	}

	public void SetPointSize(float a)
	{
		OpenTK.Graphics.OpenGL.GL.PointSize(a);
	}

	public void SetPolygonMode(MaterialFace n, PolygonMode2 i)
	{
		OpenTK.Graphics.OpenGL.GL.PolygonMode((OpenTK.Graphics.OpenGL.MaterialFace)n, (OpenTK.Graphics.OpenGL.PolygonMode)i);
	}

	public void SetPolygonOffset(float a, float b)
	{
		OpenTK.Graphics.OpenGL.GL.PolygonOffset(a, b);
	}

	public void SetScissor(int c, int d, int e, int f)
	{
		OpenTK.Graphics.OpenGL.GL.Scissor(c, d, e, f);
	}

	public void SetReadBuffer(ReadBufferMode n)
	{
		OpenTK.Graphics.OpenGL.GL.ReadBuffer((OpenTK.Graphics.OpenGL.ReadBufferMode)n);
	}

	public void SetDrawBuffer(DrawBufferMode n)
	{
		OpenTK.Graphics.OpenGL.GL.DrawBuffer((OpenTK.Graphics.OpenGL.DrawBufferMode)n);
	}

	public void ReadPixels<T>(int a, int b, int c, int d, BufferFlags n, PixelType e, T[] f) where T : struct
	{
		// f must fit c by d pixels in the given format and type; 640 by 480 RGBA unsigned bytes
		// needs 1,228,800 bytes.
		OpenTK.Graphics.OpenGL.GL.ReadPixels<T>(a, b, c, d, (OpenTK.Graphics.OpenGL.PixelFormat)n, (OpenTK.Graphics.OpenGL.PixelType)e, f);
	}
	
	public void RenderbufferStorage(RenderbufferTarget n, RenderbufferFormat r, int w, int h)
	{
		OpenTK.Graphics.OpenGL.GL.RenderbufferStorage((OpenTK.Graphics.OpenGL.RenderbufferTarget)n, (OpenTK.Graphics.OpenGL.RenderbufferStorage)r, w, h);
	}
	
	public void RenderbufferStorageMultisample(RenderbufferTarget n, int r, RenderbufferFormat w, int h, int s)
	{
		// Here r is the sample count, w the storage format, and h and s the width and height.
		OpenTK.Graphics.OpenGL.GL.RenderbufferStorageMultisample((OpenTK.Graphics.OpenGL.RenderbufferTarget)n, r, (OpenTK.Graphics.OpenGL.RenderbufferStorage)w, h, s);
	}

	public void SetShaderSource(int n, string i)
	{
		OpenTK.Graphics.OpenGL.GL.ShaderSource(n, i);
	}

	public void SetStencilFunc(StencilFunction n, int i, uint j)
	{
		OpenTK.Graphics.OpenGL.GL.StencilFunc((OpenTK.Graphics.OpenGL.StencilFunction)n, i, j);
	}

	public void SetStencilFuncSeparate(StencilFace n, StencilFunction i, int j, uint k)
	{
		OpenTK.Graphics.OpenGL.GL.StencilFuncSeparate((OpenTK.Graphics.OpenGL.StencilFace)n, (OpenTK.Graphics.OpenGL.StencilFunction)i, j, k);
	}

	public void SetStencilMask(uint n)
	{
		OpenTK.Graphics.OpenGL.GL.StencilMask(n);
	}

	public void SetStencilOp(StencilOperation n, StencilOperation i, StencilOperation j)
	{
		OpenTK.Graphics.OpenGL.GL.StencilOp((OpenTK.Graphics.OpenGL.StencilOp)n, (OpenTK.Graphics.OpenGL.StencilOp)i, (OpenTK.Graphics.OpenGL.StencilOp)j);
	}

	public void TexImage2DPointer(TextureTarget n, int r, PixelInternalFormat w, int h, int s, int j, BufferFlags t, PixelType u, nint y)
	{
		// r is the mip level, h and s the size and j the border. y is a raw data pointer, read as
		// an offset when a pixel unpack buffer is bound; zero with none bound only allocates
		// storage.
		OpenTK.Graphics.OpenGL.GL.TexImage2D((OpenTK.Graphics.OpenGL.TextureTarget)n, r, (OpenTK.Graphics.OpenGL.PixelInternalFormat)w, h, s, j, (OpenTK.Graphics.OpenGL.PixelFormat)t, (OpenTK.Graphics.OpenGL.PixelType)u, y);
	}
	
	public void TexImage2DArray<T>(TextureTarget n, int r, PixelInternalFormat w, int h, int s, int j, BufferFlags t, PixelType u, T[] p) where T : struct
	{
		OpenTK.Graphics.OpenGL.GL.TexImage2D<T>((OpenTK.Graphics.OpenGL.TextureTarget)n, r, (OpenTK.Graphics.OpenGL.PixelInternalFormat)w, h, s, j, (OpenTK.Graphics.OpenGL.PixelFormat)t, (OpenTK.Graphics.OpenGL.PixelType)u, p);
	}

	public void SetTexParameter(TextureTarget n, TextureParameter r, int w)
	{
		OpenTK.Graphics.OpenGL.GL.TexParameter((OpenTK.Graphics.OpenGL.TextureTarget)n, (OpenTK.Graphics.OpenGL.TextureParameterName)r, w);
	}

	public void Uniform1Int(int n, int r)
	{
		// Uniform setters write to the program last passed to UseProgram; GL ignores a location of
		// -1.
		OpenTK.Graphics.OpenGL.GL.Uniform1(n, r);
	}

	public void Uniform1Float(int a, float n)
	{
		OpenTK.Graphics.OpenGL.GL.Uniform1(a, n);
	}

	public void Uniform3(int z, float a, float n, float w)
	{
		OpenTK.Graphics.OpenGL.GL.Uniform3(z, a, n, w);
	}

	public void Uniform4(int z, float a, float n, float w, float h)
	{
		OpenTK.Graphics.OpenGL.GL.Uniform4(z, a, n, w, h);
	}

	public void UniformMatrix4(int z, bool u, float a, float n, float w, float h, float x1, float x2, float x3, float x4, float y1, float y2, float y3, float y4, float z1, float z2, float z3, float z4)
	{
		// The sixteen floats fill the matrix row by row as Matrix4's constructor takes them; u
		// tells GL whether to transpose on upload.
		OpenTK.Matrix4 temp = new OpenTK.Matrix4(a, n, w, h, x1, x2, x3, x4, y1, y2, y3, y4, z1, z2, z3, z4);
		
		OpenTK.Graphics.OpenGL.GL.UniformMatrix4(z, u, ref temp);
	}

	public void UniformMatrix3(int z, bool u, float a, float n, float w, float h, float x1, float x2, float x3, float y1, float y2)
	{
		OpenTK.Matrix3 temp = new OpenTK.Matrix3(a, n, w, h, x1, x2, x3, y1, y2);
		
		OpenTK.Graphics.OpenGL.GL.UniformMatrix3(z, u, ref temp);
	}

	public void SetVertexAttribPointer(int a, int n, VertexAttribType w, bool h, int s, int j)
	{
		// j is a byte offset into the buffer bound to ArrayBuffer and s the stride in bytes. For
		// interleaved position and color of six floats, the stride is 24 and the color offset 12.
		OpenTK.Graphics.OpenGL.GL.VertexAttribPointer(a, n, (OpenTK.Graphics.OpenGL.VertexAttribPointerType)w, h, s, j);
	}

	public void SetVertexAttribDivisor(int n, int a)
	{
		// With a set to 1 the attribute advances once per instance in instanced draws; 0 returns
		// it to once per vertex.
		OpenTK.Graphics.OpenGL.GL.VertexAttribDivisor(n, a);
	}

	public void EnableDebugOutput(Action<string> logger)
	{
		log = logger;

		// Plain DebugOutput, not DebugOutputSynchronous, is enabled, so the driver may invoke the
		// callback on another thread.
		OpenTK.Graphics.OpenGL.GL.Enable(OpenTK.Graphics.OpenGL.EnableCap.DebugOutput);

		// The user pointer passed here is zero, and OnDebugMessage receives it back as s.
		OpenTK.Graphics.OpenGL.GL.DebugMessageCallback(debugCallbackDelegate, IntPtr.Zero);
	}
	
	public static void OnDebugMessage(OpenTK.Graphics.OpenGL.DebugSource e, OpenTK.Graphics.OpenGL.DebugType o, int i, OpenTK.Graphics.OpenGL.DebugSeverity j, int r, nint a, nint s)
	{
		// A zero message pointer means there is no text to read, so the call is dropped.
		if(a != IntPtr.Zero)
		{
			string message = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(a);
			// s is the user pointer from registration; PtrToStringAnsi returns null for zero, so
			// this string is then skipped.
			string parameters = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(s);
			
			// The header holds the message type and severity between table strings; source and id
			// are left out.
			string debugMessage = EncodedStringTable.LookupString(-2032514448) + o.ToString() + EncodedStringTable.LookupString(-2032591700) + j.ToString() + EncodedStringTable.LookupString(-2032514488);
			
			if(!string.IsNullOrEmpty(message))
			{
				debugMessage += message;	
			}
			
			if(!string.IsNullOrEmpty(parameters))
			{
				debugMessage += parameters;	
			}
			
			if(log != null)
			{
				// A header alone is never logged: at least one of the two strings must be
				// non-empty.
				if(!string.IsNullOrEmpty(message) || !string.IsNullOrEmpty(parameters))
				{
					log(debugMessage);	
				}
			}
		}
	}
}
