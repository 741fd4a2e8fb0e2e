/*
 * Wraps the native SuperfineSDK.dll entry points behind instance methods that forward their
 * arguments unchanged. Most wrappers that return an int pass the native status code through
 * CheckHR; LoadModel and SaveTemp use CheckHR2. Both send the code to CheckResult, which returns 0
 * on success and throws otherwise. The Read methods and both close methods call native code
 * without any result check. The only shared state is the static onLayer field, which holds the
 * most recent progress callback given to GenerateLayers.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

internal sealed class SuperfineInterop
{
    public delegate void ProgressCallback(float value);

    /// <summary>
    /// The name is marshaled as an ANSI string. SetTempDirectory, SetFile, Load3wn and SaveTempFile
    /// declare CharSet.Unicode, so their paths are sent as UTF-16.
    /// </summary>
    [DllImport("SuperfineSDK.dll", CharSet = CharSet.Ansi)]
    private static extern int SetResinData(string strName, int nVersion, double dbTemperature, int nViscosity);
    [DllImport("SuperfineSDK.dll")]
    private static extern int Open(int nLayerEve);
    [DllImport("SuperfineSDK.dll", CharSet = CharSet.Unicode)]
    private static extern int SetTempDirectory(string dir);
    [DllImport("SuperfineSDK.dll", CharSet = CharSet.Unicode)]
    private static extern int SetFile(string fileName);
    [DllImport("SuperfineSDK.dll")]
    private static extern int SetSTLInfo_And_PrintCompensation(IntPtr hdl, uint nLayer,
                            float fX, float fY, float fZ, float fRotX, float fRotY, float fRotZ,
                            float fGrowX, float fGrowY);
    /// <summary>
    /// No CharSet is given here, so the DllImport default (Ansi) applies to the name.
    /// </summary>
    [DllImport("SuperfineSDK.dll")]
    private static extern int SetResinName(string name);
    [DllImport("SuperfineSDK.dll")]
    private static extern int SetThreadNumber(int threadNumber);
    [DllImport("SuperfineSDK.dll")]
    private static extern int GetAvailableImageIndex(int index);
    [DllImport("SuperfineSDK.dll")]
    private static extern int GenerateLayerData(int nLayerIndex, int nIndex, IntPtr hdl, int bWhole, ProgressCallback callback);
    [DllImport("SuperfineSDK.dll")]
    private static extern int WaitAllFinished(int index);
    [DllImport("SuperfineSDK.dll")]
    private static extern int GeneratePrintFile();
    [DllImport("SuperfineSDK.dll")]
    private static extern void Close();
    [DllImport("SuperfineSDK.dll", CharSet = CharSet.Unicode)]
    private static extern int Load3wn(string path);
    [DllImport("SuperfineSDK.dll", CharSet = CharSet.Unicode)]
    private static extern int SaveTempFile(string path);

    [DllImport("SuperfineSDK.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    private static extern void GetResinData(IntPtr data, StringBuilder strName, out double dbTemperature);

    [DllImport("SuperfineSDK.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    private static extern IntPtr GetResinMaterial();

    [DllImport("SuperfineSDK.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    private static extern IntPtr GetQuality();
    [DllImport("SuperfineSDK.dll")]
    private static extern double GetLayerHeight();
    [DllImport("SuperfineSDK.dll")]
    private static extern void GetPrintData(ref short rows, ref int cols, ref float layerThickness);
    [DllImport("SuperfineSDK.dll")]
    private static extern void GetCompensation(ref float fGrowX, ref float fGrowY);
    [DllImport("SuperfineSDK.dll")]
    private static extern void Close3wn();

    /// <summary>
    /// The static reference keeps the delegate reachable after GenerateLayers returns, so the
    /// garbage collector does not reclaim it while native code may still invoke it. A later call
    /// replaces it and releases the earlier delegate.
    /// </summary>
    private static ProgressCallback onLayer;

    public int ApplyResinData(string strName, int nVersion, double dbTemperature, int nViscosity)
    {
        return CheckHR(SetResinData(strName, nVersion, dbTemperature, nViscosity));
    }
    public int OpenDevice(int nLayerEve)
    {
        return CheckHR(Open(nLayerEve));
    }
    public int SetTempFolder(string dir)
    {
        return CheckHR(SetTempDirectory(dir));
    }
    public int SetFilePath(string fileName)
    {
        return CheckHR(SetFile(fileName));
    }
    public int SetStlInfoAndCompensation(IntPtr hdl, uint nLayer,
                                                float fX, float fY, float fZ, float fRotX, float fRotY, float fRotZ,
                                                float fGrowX, float fGrowY)
    {
        return CheckHR(SetSTLInfo_And_PrintCompensation(hdl, nLayer, fX, fY, fZ, fRotX, fRotY, fRotZ, fGrowX, fGrowY));
    }
    public int ApplyResinName(string name)
    {
        return CheckHR(SetResinName(name));
    }
    public int ApplyThreadCount(int threadNumber)
    {
        return CheckHR(SetThreadNumber(threadNumber));
    }
    public int GetAvailableImage(int index)
    {
        return CheckHR(GetAvailableImageIndex(index));
    }
    public int GenerateLayers(int nLayerIndex, int nIndex, IntPtr hdl, int bWhole, ProgressCallback callback)
    {
        // The callback is stored before the native call, so the same rooted instance is the one
        // handed to the SDK.
        onLayer = callback;
        return CheckHR(GenerateLayerData(nLayerIndex, nIndex, hdl, bWhole, onLayer));
    }
    public int WaitForCompletion(int index)
    {
        return CheckHR(WaitAllFinished(index));
    }
    public int GeneratePrint()
    {
        return CheckHR(GeneratePrintFile());
    }
    public void CloseSession()
    {
        Close();
    }
    public int LoadModel(string path)
    {
        return CheckHR2(Load3wn(path));
    }
    public int SaveTemp(string path)
    {
        return CheckHR2(SaveTempFile(path));
    }
    /// <summary>
    /// The native string pointers are read as null-terminated ANSI text; Marshal.PtrToStringAnsi
    /// yields null for a zero pointer. The layer height double is returned directly into temCmm.
    /// </summary>
    public void ReadResinInfo(ref string name, ref string tempDemsion, out double temCmm)
    {
        name = Marshal.PtrToStringAnsi(GetResinMaterial());
        tempDemsion = Marshal.PtrToStringAnsi(GetQuality());
        temCmm = GetLayerHeight();
    }
    /// <summary>
    /// The native side writes rows, cols and layerThickness through the ref arguments.
    /// </summary>
    public void ReadPrintData(ref short rows, ref int cols, ref float layerThickness)
    {
        GetPrintData(ref rows, ref cols, ref layerThickness);
    }
    public void ReadCompensation(ref float fGrowX, ref float fGrowY)
    {
        GetCompensation(ref fGrowX, ref fGrowY);
    }
    public void CloseViewer()
    {
        Close3wn();
    }

    /// <summary>
    /// Checks status codes from device, resin, file and generation calls.
    /// </summary>
    private int CheckHR(int nRes)
    {
        return CheckResult(nRes, LocalizedStrings.LocalizedText2032499183());
    }
    /// <summary>
    /// Checks status codes from the model load and temp save calls.
    /// </summary>
    private int CheckHR2(int nRes)
    {
        return CheckResult(nRes, LocalizedStrings.LocalizedText2032499160());
    }

    /// <summary>
    /// Zero is returned unchanged, so a checked wrapper that returns normally always returns 0. Any
    /// non-zero code throws. If the code matches a defined PrintError member, its name becomes the
    /// exception message; for example, a code with no matching member throws with the message
    /// "UnknownError".
    /// </summary>
    private int CheckResult(int nRes, string fun)
    {
        if (nRes == 0) return nRes;
        PrintError eType = PrintError.UnknownError;
        if (Enum.IsDefined(typeof(PrintError), nRes))
            eType = (PrintError)nRes;
        throw new Exception(eType.ToString());
    }
}
