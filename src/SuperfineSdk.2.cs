/*
 * Wraps the native SuperfineSDK.dll through P/Invoke and exposes its entry points as instance
 * methods. Every public method that returns int passes the native status through Check or
 * CheckCtb. A status of 0 comes back unchanged and any other status throws, so callers get either
 * 0 or an exception. The void wrappers for closing and for reading resin, print and compensation
 * data call straight through without a status check. The only shared state is a static field
 * holding the most recent layer progress delegate.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

internal sealed class SuperfineSdk
{
	/// <summary>
	/// Keeps the delegate handed to GenerateLayers reachable after the native call returns, so the
	/// garbage collector cannot reclaim it while native code may still invoke it; each call
	/// replaces the previous one.
	/// </summary>
	private static LayerProgressCallback layerCallback;

	#region 其他代码

	#region Engine_DLLs_Compensation
	/// <summary>
	/// Resin ID is marshalled as an ANSI string, while the directory and file path imports below
	/// use Unicode.
	/// </summary>
	[DllImport("SuperfineSDK.dll", EntryPoint = "SetResinData", CharSet = CharSet.Ansi)]
	extern static int NativeSetResinData(string resinId, int voxelSize, double layerHeight, int resinType);
	[DllImport("SuperfineSDK.dll", EntryPoint = "Open")]
	extern static int NativeOpen(int mode);
	[DllImport("SuperfineSDK.dll", EntryPoint = "SetTempDirectory", CharSet = CharSet.Unicode)]
	extern static int NativeSetTempDirectory(string directory);
	[DllImport("SuperfineSDK.dll", EntryPoint = "SetFile", CharSet = CharSet.Unicode)]
	extern static int NativeSetFile(string path);
	[DllImport("SuperfineSDK.dll", EntryPoint = "SetSTLInfo_And_PrintCompensation")]
	extern static int NativeSetStlInfo(IntPtr vertices, uint vertexCount, float posX, float posY, float posZ, float rotX, float rotY, float rotZ, float clockwise, float diacle);
	[DllImport("SuperfineSDK.dll", EntryPoint = "SetResinName")]
	extern static int NativeSetResinName(string resinName);
	[DllImport("SuperfineSDK.dll", EntryPoint = "SetThreadNumber")]
	extern static int NativeSetThreadNumber(int number);
	[DllImport("SuperfineSDK.dll", EntryPoint = "GetAvailableImageIndex")]
	extern static int NativeGetAvailableImageIndex(int threadIndex);
	[DllImport("SuperfineSDK.dll", EntryPoint = "GenerateLayerData")]
	extern static int NativeGenerateLayerData(int index, int threadIndex, IntPtr points, int pointCount, LayerProgressCallback callback);
	[DllImport("SuperfineSDK.dll", EntryPoint = "WaitAllFinished")]
	extern static int NativeWaitAllFinished(int threadIndex);
	[DllImport("SuperfineSDK.dll", EntryPoint = "GeneratePrintFile")]
	extern static int NativeGeneratePrintFile();
	[DllImport("SuperfineSDK.dll", EntryPoint = "Close")]
	extern static void NativeClose();

	[DllImport("SuperfineSDK.dll", EntryPoint = "Load3wn", CharSet=CharSet.Unicode)]
	extern static int NativeLoad3wn(string path);
	[DllImport("SuperfineSDK.dll", EntryPoint = "SaveTempFile", CharSet=CharSet.Unicode)]
	extern static int NativeSaveTempFile(string path);

	/// <summary>
	/// Fills a caller-supplied StringBuilder, so the caller must give it enough capacity; uses the
	/// Cdecl calling convention like the two string getters that follow.
	/// </summary>
	[DllImport("SuperfineSDK.dll", EntryPoint = "GetResinData", CharSet=CharSet.Ansi, CallingConvention= CallingConvention.Cdecl)]
	extern static void NativeGetResinData(IntPtr typeId, StringBuilder quality, out double layerHeight);
	/// <summary>
	/// Returns a pointer to a native ANSI string rather than a managed string; GetResinInfo
	/// converts it.
	/// </summary>
	[DllImport("SuperfineSDK.dll", EntryPoint = "GetResinMaterial", CharSet=CharSet.Ansi, CallingConvention= CallingConvention.Cdecl)]
	extern static IntPtr NativeGetResinMaterial();
	[DllImport("SuperfineSDK.dll", EntryPoint = "GetQuality", CharSet=CharSet.Ansi, CallingConvention= CallingConvention.Cdecl)]
	extern static IntPtr NativeGetQuality();
	[DllImport("SuperfineSDK.dll", EntryPoint = "GetLayerHeight")]
	extern static double NativeGetLayerHeight();
	/// <summary>
	/// The three outputs are written by native code into the caller's variables through ref; the
	/// layer count is a 16-bit short.
	/// </summary>
	[DllImport("SuperfineSDK.dll", EntryPoint = "GetPrintData")]
	extern static void NativeGetPrintData(ref short layerCount, ref int printTime, ref float volume);
	[DllImport("SuperfineSDK.dll", EntryPoint = "GetCompensation")]
	extern static void NativeGetCompensation(ref float first, ref float second);
	[DllImport("SuperfineSDK.dll", EntryPoint = "Close3wn")]
	extern static void NativeClose3wn();
	#endregion Engine_DLLs_Compensation

	#endregion

	#region Method
	public int SetResinProfile(string resinID, int voxelSize, double layerHeight, int resinType)
	{
		return Check(NativeSetResinData(resinID, voxelSize, layerHeight, resinType));
	}

	public int OpenSession(int mode)
	{
		return Check(NativeOpen(mode));
	}

	public int UseTempDirectory(string directory)
	{
		return Check(NativeSetTempDirectory(directory));
	}

	public int UseFile(string path)
	{
		return Check(NativeSetFile(path));
	}

	/// <summary>
	/// The vertices pointer refers to unmanaged or pinned memory that the caller must keep valid
	/// for the duration of the call.
	/// </summary>
	public int SetStlInfo(IntPtr vertices, uint vertexCount, float posX, float posY, float posZ, float rotX, float rotY, float rotZ, float clockwise, float diacle)
	{
		return Check( NativeSetStlInfo(vertices, vertexCount, posX, posY, posZ, rotX, rotY, rotZ, clockwise, diacle) );
	}

	public int UseResinName(string resinName)
	{
		return Check( NativeSetResinName(resinName) );
	}

	public int UseThreadCount(int number)
	{
		return Check( NativeSetThreadNumber(number) );
	}

	public int GetAvailableImage(int threadIndex)
	{
		return Check(NativeGetAvailableImageIndex(threadIndex));
	}

	public int GenerateLayers(int index, int threadIndex, IntPtr points, int pointCount, LayerProgressCallback callback)
	{
		// Stored before the call so the delegate stays referenced for as long as native code might
		// report progress.
		layerCallback = callback;
		return Check(NativeGenerateLayerData(index, threadIndex, points, pointCount, layerCallback));
	}

	public int WaitForCompletion(int threadIndex)
	{
		return Check(NativeWaitAllFinished(threadIndex));
	}

	public int CreatePrintFile()
	{
		return Check(NativeGeneratePrintFile());
	}

	/// <summary>
	/// Returns nothing and is not status-checked, so failures on close are not surfaced.
	/// </summary>
	public void CloseSession()
	{
		NativeClose();
	}


	/// <summary>
	/// Uses CheckCtb instead of Check; the only difference is the message argument passed to
	/// CheckCallback.
	/// </summary>
	public int LoadModel(string path)
	{
		return CheckCtb(NativeLoad3wn(path));
	}

	public int SaveTemporaryFile(string path)
	{
		return CheckCtb(NativeSaveTempFile(path));
	}

	/// <summary>
	/// The resin getters return pointers to native strings, which are copied into managed strings;
	/// a null pointer produces a null string. The previous contents of typeID and quality are
	/// overwritten.
	/// </summary>
	public void GetResinInfo(ref string typeID, ref string quality, out double layerH)
	{
		typeID = Marshal.PtrToStringAnsi(NativeGetResinMaterial());
		quality = Marshal.PtrToStringAnsi(NativeGetQuality());
		layerH = NativeGetLayerHeight();

	}

	public void ReadPrintData(ref Int16 layerCount, ref int printTime, ref float volume)
	{
		NativeGetPrintData(ref layerCount, ref printTime, ref volume);
	}

	public void ReadCompensation(ref float first, ref float second)
	{
		NativeGetCompensation(ref first, ref second);
	}

	public void CloseWindow()
	{
		NativeClose3wn();
	}
	#endregion Method

	#region Help
	private int Check(int code)
	{
		return CheckCallback(code, bbl.tts());
	}
	private int CheckCtb(int code)
	{
		return CheckCallback(code, bbl.ttp());
	}
	/// <summary>
	/// Example: code 0 returns 0. A code defined in bbc throws with that member's name as the
	/// message. An undefined code, for example one outside the enum, throws with the text
	/// UnknownError.
	/// </summary>
	private int CheckCallback(int
	code, string message)
	{
		if(code == 0) return code;

		bbc err = bbc.UnknownError;
		if(Enum.IsDefined(typeof(bbc), code))
		{
			err = (bbc)code;
		}

		throw new Exception(err.ToString());
	}
	#endregion Help

	/// <summary>
	/// Its signature must match the native callback: a single float progress value and no return
	/// value.
	/// </summary>
	public delegate void LayerProgressCallback(float progress);
}
