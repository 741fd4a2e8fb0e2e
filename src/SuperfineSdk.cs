/*
 * Wraps a native slicing library's exported functions as instance methods and turns its integer
 * status codes into exceptions. Most wrappers pass their result through CheckResult or
 * CheckProjectResult, so they either return 0 or throw. The getters and the close calls instead
 * return native values directly, with no check. The only managed state is the static progress
 * delegate kept by GenerateLayers. The class enforces no order of calls: each method forwards
 * straight to its native entry point.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

internal sealed class SuperfineSdk
{
    public delegate void ProgressCallback(float progress);

    /// <summary>
    /// Static, so it is shared by all instances and keeps the delegate handed to native code
    /// reachable. A delegate referenced only by native code could be garbage collected while the
    /// library still calls it.
    /// </summary>
    private static ProgressCallback progressCallback;

    /// <summary>
    /// The resin name is marshalled as an ANSI string, unlike the path imports below, which use
    /// Unicode.
    /// </summary>
    [DllImport("SuperfineSDK.dll", EntryPoint = "SetResinData", CharSet = CharSet.Ansi)]
    private static extern int NativeSetResinData(string resinName, int resinIndex, double layerHeight, int option);

    [DllImport("SuperfineSDK.dll", EntryPoint = "Open")]
    private static extern int NativeOpen(int deviceId);

    [DllImport("SuperfineSDK.dll", EntryPoint = "SetTempDirectory", CharSet = CharSet.Unicode)]
    private static extern int NativeSetTempDirectory(string path);

    [DllImport("SuperfineSDK.dll", EntryPoint = "SetFile", CharSet = CharSet.Unicode)]
    private static extern int NativeSetFile(string path);

    /// <summary>
    /// data is an unmanaged pointer supplied by the caller. triangleCount and the min/max bounds
    /// are passed on as given, with no check that they match the data.
    /// </summary>
    [DllImport("SuperfineSDK.dll", EntryPoint = "SetSTLInfo_And_PrintCompensation")]
    private static extern int NativeSetStlInfo(IntPtr data, uint triangleCount, float minX, float maxX, float minY, float maxY, float minZ, float maxZ, float compensationX, float compensationY);

    [DllImport("SuperfineSDK.dll", EntryPoint = "SetResinName")]
    private static extern int NativeSetResinName(string resinName);

    [DllImport("SuperfineSDK.dll", EntryPoint = "SetThreadNumber")]
    private static extern int NativeSetThreadNumber(int threadCount);

    [DllImport("SuperfineSDK.dll", EntryPoint = "GetAvailableImageIndex")]
    private static extern int NativeGetAvailableImageIndex(int index);

    /// <summary>
    /// The native side receives a callback that takes a float progress value, and the delegate must
    /// stay alive for as long as the library may invoke it.
    /// </summary>
    [DllImport("SuperfineSDK.dll", EntryPoint = "GenerateLayerData")]
    private static extern int NativeGenerateLayerData(int startLayer, int endLayer, IntPtr data, int size, ProgressCallback callback);

    [DllImport("SuperfineSDK.dll", EntryPoint = "WaitAllFinished")]
    private static extern int NativeWaitAllFinished(int index);

    [DllImport("SuperfineSDK.dll", EntryPoint = "GeneratePrintFile")]
    private static extern int NativeGeneratePrintFile();

    [DllImport("SuperfineSDK.dll", EntryPoint = "Close")]
    private static extern void NativeClose();

    [DllImport("SuperfineSDK.dll", EntryPoint = "Load3wn", CharSet = CharSet.Unicode)]
    private static extern int NativeLoadProject(string path);

    [DllImport("SuperfineSDK.dll", EntryPoint = "SaveTempFile", CharSet = CharSet.Unicode)]
    private static extern int NativeSaveTempFile(string path);

    [DllImport("SuperfineSDK.dll", EntryPoint = "GetResinData", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
    private static extern void NativeGetResinData(IntPtr resin, StringBuilder quality, out double layerHeight);

    [DllImport("SuperfineSDK.dll", EntryPoint = "GetResinMaterial", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr NativeGetResinMaterial();

    [DllImport("SuperfineSDK.dll", EntryPoint = "GetQuality", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr NativeGetQuality();

    [DllImport("SuperfineSDK.dll", EntryPoint = "GetLayerHeight")]
    private static extern double NativeGetLayerHeight();

    [DllImport("SuperfineSDK.dll", EntryPoint = "GetPrintData")]
    private static extern void NativeGetPrintData(ref short value1, ref int value2, ref float value3);

    [DllImport("SuperfineSDK.dll", EntryPoint = "GetCompensation")]
    private static extern void NativeGetCompensation(ref float compensationX, ref float compensationY);

    [DllImport("SuperfineSDK.dll", EntryPoint = "Close3wn")]
    private static extern void NativeCloseProject();

    public int ConfigureResin(string resinName, int resinIndex, double layerHeight, int option)
    {
        return CheckResult(NativeSetResinData(resinName, resinIndex, layerHeight, option));
    }

    public int OpenDevice(int deviceId)
    {
        return CheckResult(NativeOpen(deviceId));
    }

    public int UseTempDirectory(string path)
    {
        return CheckResult(NativeSetTempDirectory(path));
    }

    public int SetInputFile(string path)
    {
        return CheckResult(NativeSetFile(path));
    }

    public int ConfigureStlInfo(IntPtr data, uint triangleCount, float minX, float maxX, float minY, float maxY, float minZ, float maxZ, float compensationX, float compensationY)
    {
        return CheckResult(NativeSetStlInfo(data, triangleCount, minX, maxX, minY, maxY, minZ, maxZ, compensationX, compensationY));
    }

    public int ChooseResin(string resinName)
    {
        return CheckResult(NativeSetResinName(resinName));
    }

    public int SetThreadCount(int threadCount)
    {
        return CheckResult(NativeSetThreadNumber(threadCount));
    }

    public int FindFreeImageIndex(int index)
    {
        return CheckResult(NativeGetAvailableImageIndex(index));
    }

    public int WaitForCompletion(int index)
    {
        return CheckResult(NativeWaitAllFinished(index));
    }

    /// <summary>
    /// Each call overwrites the stored delegate, so only the latest callback is kept reachable, and
    /// an earlier one the library still holds loses that protection.
    /// </summary>
    public int GenerateLayers(int startLayer, int endLayer, IntPtr data, int size, ProgressCallback callback)
    {
        progressCallback = callback;
        return CheckResult(NativeGenerateLayerData(startLayer, endLayer, data, size, progressCallback));
    }

    public int BuildPrintFile()
    {
        return CheckResult(NativeGeneratePrintFile());
    }

    public void CloseSdk()
    {
        NativeClose();
    }

    public int LoadProject(string path)
    {
        return CheckProjectResult(NativeLoadProject(path));
    }

    public int StoreTempFile(string path)
    {
        return CheckProjectResult(NativeSaveTempFile(path));
    }

    /// <summary>
    /// Reads material and quality as pointers to ANSI strings and copies them into managed strings,
    /// and a null pointer yields null. No status code is involved, so nothing here throws on its
    /// own.
    /// </summary>
    public void GetResinInfo(ref string material, ref string quality, out double layerHeight)
    {
        material = Marshal.PtrToStringAnsi(NativeGetResinMaterial());
        quality = Marshal.PtrToStringAnsi(NativeGetQuality());
        layerHeight = NativeGetLayerHeight();
    }

    public void ReadPrintData(ref short value1, ref int value2, ref float value3)
    {
        NativeGetPrintData(ref value1, ref value2, ref value3);
    }

    public void ReadCompensation(ref float compensationX, ref float compensationY)
    {
        NativeGetCompensation(ref compensationX, ref compensationY);
    }

    public void CloseProject()
    {
        NativeCloseProject();
    }

    private int CheckResult(int code)
    {
        return ThrowOnError(code, ResourceStrings2.ldn());
    }

    private int CheckProjectResult(int code)
    {
        return ThrowOnError(code, ResourceStrings2.ldk());
    }

    /// <summary>
    /// Zero means success and is returned unchanged. Any other code becomes an exception whose
    /// message is a SliceError member name. A code defined in SliceError gives its own name, while
    /// an undefined one, such as a negative code with no matching member, gives UnknownError.
    /// </summary>
    private int ThrowOnError(int code, string context)
    {
        if (code == 0)
        {
            return code;
        }
        SliceError error = SliceError.UnknownError;
        // Enum.IsDefined guards the cast, because casting an int to an enum never fails even when
        // no member has that value.
        if (Enum.IsDefined(typeof(SliceError), code))
        {
            error = (SliceError)code;
        }
        throw new Exception(error.ToString());
    }
}
