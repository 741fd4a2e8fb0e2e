/*
 * Wraps the exports of SuperfineSDK.dll in instance methods that mostly forward their arguments
 * unchanged and either return the native int status or write results into the caller's ref and out
 * variables. Beyond forwarding, ApplyPrinterType caches the printer type after a zero status and
 * GetPrinterType reads that cache. GenerateLayers parks its progress delegate in a static field
 * before passing it on, and ReadResinInfo turns two native string pointers into managed strings.
 * Each entry point is bound lazily, so a missing DLL or export surfaces as an exception at the
 * first call to the affected wrapper rather than at construction.
 */
using System.Runtime.InteropServices;
using System.Text;
using OpenTK.Mathematics;

internal sealed class SuperfineSlicer
{
    /// <summary>
    /// Static, so it is shared by every instance, and the latest GenerateLayers call on any
    /// instance replaces it. Holding the delegate here keeps it reachable after GenerateLayers
    /// returns, so if native code still calls the function pointer it was given, the garbage
    /// collector has not collected the delegate behind it.
    /// </summary>
    private static ProgressCallback _progressCallback;

    /// <summary>
    /// Cached printer type. It starts as default(ExportMode) and changes only through
    /// ApplyPrinterType on a zero status or through StorePrinterType, never by querying the DLL.
    /// </summary>
    private ExportMode _printerType;

    // Import functions from SuperfineSDK.dll
    [DllImport("SuperfineSDK.dll", EntryPoint = "SetPrinterType")]
    static extern int SetPrinterType(uint printerVersion);

    /// <summary>
    /// Strings go out as ANSI here. Declarations without a CharSet, such as SetResinName, also
    /// marshal strings as ANSI by default, while the file and directory entries below use Unicode
    /// (UTF-16).
    /// </summary>
    [DllImport("SuperfineSDK.dll", EntryPoint = "SetResinData", CharSet = CharSet.Ansi)]
    static extern int SetResinData(string resinName, int uvOffTime, double resionLayerThickness, int heatingEnable);

    [DllImport("SuperfineSDK.dll", EntryPoint = "OpenSlicer")]
    static extern int OpenSlicer(int imageCount);

    [DllImport("SuperfineSDK.dll", EntryPoint = "SetTempDirectory", CharSet = CharSet.Unicode)]
    static extern int SetTempDirectory(string directoryPath);

    [DllImport("SuperfineSDK.dll", EntryPoint = "SetFile", CharSet = CharSet.Unicode)]
    static extern int SetFile(string filename);

    /// <summary>
    /// stlinfo is a raw address passed through untouched, and the marshaler neither copies nor pins
    /// what it points to. The caller must keep that memory valid and fixed in place at least for
    /// the duration of the call.
    /// </summary>
    [DllImport("SuperfineSDK.dll", EntryPoint = "SetSTLInfo_And_PrintCompensation")]
    static extern int SetSTLInfo_And_PrintCompensation( nint stlinfo,uint length,float dX,float dY,float dZ,float rotDegX,float rotDegY,float rotDegZ,float comX,float comY);

    [DllImport("SuperfineSDK.dll", EntryPoint = "SetResinName")]
    static extern int SetResinName(string resinName);

    [DllImport("SuperfineSDK.dll", EntryPoint = "SetThreadNumber")]
    static extern int SetThreadNumber(int numberOfThreads);

    [DllImport("SuperfineSDK.dll", EntryPoint = "GetAvailableImageIndex")]
    static extern int GetAvailableImageIndex(int beginindex);

    /// <summary>
    /// The delegate is converted to an unmanaged function pointer for this call. That pointer stays
    /// usable only while the delegate is reachable, which is what _progressCallback provides.
    /// </summary>
    [DllImport("SuperfineSDK.dll", EntryPoint = "GenerateLayerData")]
    static extern int GenerateLayerData(int beginIndex,int imageCount, nint stlinfo,int überstehenGrössenAddition, ProgressCallback progressCallback);

    [DllImport("SuperfineSDK.dll", EntryPoint = "WaitAllFinished")]
    static extern int WaitAllFinished(int beginIndex);

    [DllImport("SuperfineSDK.dll", EntryPoint = "GeneratePrintFile")]
    static extern int GeneratePrintFile();

    [DllImport("SuperfineSDK.dll", EntryPoint = "CloseSlicer")]
    static extern void CloseSlicer();

    [DllImport("SuperfineSDK.dll", EntryPoint = "Load3wn", CharSet = CharSet.Unicode)]
    static extern int Load3wn(string filename);

    [DllImport("SuperfineSDK.dll", EntryPoint = "SaveTempFile", CharSet = CharSet.Unicode)]
    static extern int SaveTempFile(string filename);

    /// <summary>
    /// GetResinData, GetResinMaterial and GetQuality are declared cdecl, while the other entries
    /// use the platform default convention, which is stdcall on 32-bit Windows and makes no
    /// difference on 64-bit. The StringBuilder's capacity sets the size of the buffer the native
    /// side writes profileName into.
    /// </summary>
    [DllImport("SuperfineSDK.dll", EntryPoint = "GetResinData" ,CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
    static extern void GetResinData(nint printerProfileType, StringBuilder profileName, out double thickness);

    /// <summary>
    /// Returns a pointer to a native ANSI string rather than a string, so ReadResinInfo converts it
    /// and the marshaler never tries to free it.
    /// </summary>
    [DllImport("SuperfineSDK.dll", EntryPoint = "GetResinMaterial" ,CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
    static extern nint GetResinMaterial();

    [DllImport("SuperfineSDK.dll", EntryPoint = "GetQuality" ,CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
    static extern nint GetQuality();

    [DllImport("SuperfineSDK.dll", EntryPoint = "GetLayerHeight")]
    static extern double GetLayerHeight();

    [DllImport("SuperfineSDK.dll", EntryPoint = "GetPrintData")]
    static extern void GetPrintData(ref short printTimeHour, ref int printTimeSecond, ref float ResinUsedML);

    [DllImport("SuperfineSDK.dll", EntryPoint = "GetCompensation")]
    static extern void GetCompensation(ref float xDiff, ref float yDiff);

    [DllImport("SuperfineSDK.dll", EntryPoint = "Close3wn")]
    static extern void Close3wn();

    [DllImport("SuperfineSDK.dll", EntryPoint = "UpdateSlicingParameters", CharSet = CharSet.Unicode)]
    static extern int UpdateSlicingParameters(string profileName);

    [DllImport("SuperfineSDK.dll", EntryPoint = "LoadProfile", CharSet = CharSet.Unicode)]
    static extern int LoadProfile(string profileName);

    [DllImport("SuperfineSDK.dll", EntryPoint = "SaveProfile", CharSet = CharSet.Unicode)]
    static extern int SaveProfile(string profileName);

    /// <summary>
    /// This setter and SetProfileCompensationParameters return no status, unlike the curing,
    /// peeling, ascending and descending setters.
    /// </summary>
    [DllImport("SuperfineSDK.dll", EntryPoint = "SetProfileLayerParameters")]
    static extern void SetProfileLayerParameters( int layerBeginCount, int exposureCountsOverride, double exposureTimeSec);

    [DllImport("SuperfineSDK.dll", EntryPoint = "SetProfileCompensationParameters")]
    static extern void SetProfileCompensationParameters(double xDiff, double yDiff);

    /// <summary>
    /// The bool arguments here use default marshaling, a four-byte Win32 BOOL.
    /// </summary>
    [DllImport("SuperfineSDK.dll", EntryPoint = "SetProfileCuringParameters")]
    static extern int SetProfileCuringParameters(uint printerType, uint heatingUVTimeMs, uint heatingPlatformTimeMs, bool fastCuring, bool heatingService, bool vatHeatingEnable,uint curingPeriodMinutes);

    [DllImport("SuperfineSDK.dll", EntryPoint = "SetProfilePeelingParameters")]
    static extern int SetProfilePeelingParameters(uint printerType,uint initialPeelingLiftDistance, double xPeelingForceN, uint initialPeelingLiftSpeed);

    [DllImport("SuperfineSDK.dll", EntryPoint = "SetProfilePlatformAscendingParameters")]
    static extern int SetProfilePlatformAscendingParameters(uint printerType,uint initialLayerCounts, double speedInMMPerMinute, uint peelingWaitingTimeAfterLiftInMs);

    [DllImport("SuperfineSDK.dll", EntryPoint = "SetProfilePlatformDescendingParameters")]
    static extern int SetProfilePlatformDescendingParameters(uint printerType, uint initialLayerCounts, uint platformDescendWaitingTimeAfterLiftInMs);

    [DllImport("SuperfineSDK.dll", EntryPoint = "GetProfileLayerParameters")]
    static extern void GetProfileLayerParameters(ref uint layerBeginCount, ref uint exposureCountsOverride, ref double exposureTimeSec);

    [DllImport("SuperfineSDK.dll", EntryPoint = "GetProfileCompensationParameters")]
    static extern void GetProfileCompensationParameters(ref double xDiff, ref double yDiff);

    [DllImport("SuperfineSDK.dll", EntryPoint = "GetProfileCuringParameters")]
    static extern int GetProfileCuringParameters(uint printerType,ref uint heatingUVTimeMs, ref uint heatingPlatformTimeMs, ref bool fastCuring, ref bool heatingService, ref bool vatHeatingEnable,ref uint curingPeriodMinutes);

    [DllImport("SuperfineSDK.dll", EntryPoint = "GetProfilePeelingParameters")]
    static extern int GetProfilePeelingParameters(uint printerType,ref uint initialPeelingLiftDistance, ref double xPeelingForceN, ref uint initialPeelingLiftSpeed);

    [DllImport("SuperfineSDK.dll", EntryPoint = "GetProfilePlatformAscendingParameters")]
    static extern int GetProfilePlatformAscendingParameters(uint printerType,ref uint initialLayerCounts, ref double speedInMMPerMinute, ref uint peelingWaitingTimeAfterLiftInMs);

    [DllImport("SuperfineSDK.dll", EntryPoint = "GetProfilePlatformDescendingParameters")]
    static extern int GetProfilePlatformDescendingParameters(uint printerType,ref uint initialLayerCounts, ref uint platformDescendWaitingTimeAfterLiftInMs);

    /// <summary>
    /// MarshalAs I1 makes the return a one-byte value, with nonzero read as true, instead of the
    /// four-byte BOOL used for the curing flags.
    /// </summary>
    [DllImport("SuperfineSDK.dll", EntryPoint = "CheckProfileType", CharSet = CharSet.Unicode)]
    [return: MarshalAs(UnmanagedType.I1)]
    static extern bool CheckProfileType(string filename);

    /// <summary>
    /// Returns the cache only. If StorePrinterType set a value the DLL never received, this still
    /// reports it.
    /// </summary>
    public ExportMode GetPrinterType()
    {
        return _printerType;
    }
    /// <summary>
    /// Updates the cache without calling SetPrinterType, so the DLL keeps whatever type it had.
    /// </summary>
    public void StorePrinterType(ExportMode printerType)
    {
        _printerType = printerType;
    }
    /// <summary>
    /// Sends the enum's numeric value as a uint and caches it only when the DLL returns 0. For
    /// example, a status of 1 is returned to the caller while GetPrinterType keeps reporting the
    /// previous type.
    /// </summary>
    public int ApplyPrinterType(ExportMode printerType)
    {
        int result = SetPrinterType((uint)printerType);

        if (result == 0)
        {
            StorePrinterType(printerType);
        }

        return result;
    }
    public int ApplyResinData(string resinName, int uvOffTime, double resionLayerThickness, int heatingEnable)
    {
        int result = SetResinData(resinName, uvOffTime, resionLayerThickness, heatingEnable);
        return result;
    }
    public int OpenSlicerSession(int imageCount)
    {
        return OpenSlicer(imageCount);
    }
    public int SetTempFolder(string directoryPath)
    {
        int result = SetTempDirectory(directoryPath);
        return result;
    }
    public int SetInputFile(string filename)
    {
        int result = SetFile(filename);
        return result;
    }
    /// <summary>
    /// Forwards all ten arguments in declaration order. The offsets, rotations and compensation
    /// values are floats here, while the profile compensation setter takes doubles.
    /// </summary>
    public int ApplySliceAndCompensation(nint stlinfo, uint length, float dX, float dY, float dZ, float rotDegX, float rotDegY, float rotDegZ, float comX, float comY)
    {
        int result = SetSTLInfo_And_PrintCompensation(stlinfo, length, dX, dY, dZ, rotDegX, rotDegY, rotDegZ, comX, comY);
        return result;
    }
    public int ApplyResinName(string resinName)
    {
        int result = SetResinName(resinName);
        return result;
    }
    public int ApplyThreadNumber(int n)
    {
        int result = SetThreadNumber(n);
        return result;
    }
    public int QueryAvailableImageIndex(int beginIndex)
    {
        int result = GetAvailableImageIndex(beginIndex);
        return result;
    }
    public int AwaitAllFinished(int beginIndex)
    {
        int result = WaitAllFinished(beginIndex);
        return result;
    }
    /// <summary>
    /// Stores the callback in the static field first and then passes that field, so the delegate
    /// handed to native code is the one kept reachable. Passing null clears the field and sends a
    /// null function pointer.
    /// </summary>
    public int GenerateLayers(int beginIndex, int imageCounts, nint ptr, int überstehenGrössenAddition, ProgressCallback progressCallback)
    {
        _progressCallback = progressCallback;
        int result = GenerateLayerData(beginIndex, imageCounts, ptr, überstehenGrössenAddition, _progressCallback);
        return result;
    }
    public int GeneratePrint()
    {
        int result = GeneratePrintFile();
        return result;
    }
    /// <summary>
    /// The native call returns nothing, so no status reaches the caller.
    /// </summary>
    public void CloseSlicerSession()
    {
        CloseSlicer();
    }
    public int LoadSlicerModel(string filename)
    {
        int result = Load3wn(filename);
        return result;
    }
    public int SaveTempModel(string filename)
    {
        int result = SaveTempFile(filename);
        return result;
    }
    /// <summary>
    /// The incoming values of profileName and resinType are ignored and overwritten.
    /// PtrToStringAnsi copies characters up to the first null into a new managed string and yields
    /// null for a zero pointer. The native buffers are left as they are and are not freed here.
    /// thickness comes from GetLayerHeight.
    /// </summary>
    public void ReadResinInfo(ref string profileName, ref string resinType, out double thickness)
    {
        profileName = Marshal.PtrToStringAnsi(GetResinMaterial()); // Convert unmanaged string to C# string
        resinType = Marshal.PtrToStringAnsi(GetQuality());
        thickness = GetLayerHeight();
    }
    /// <summary>
    /// ref passes the caller's current values in as well, so any value the native side leaves
    /// unwritten keeps what the caller supplied.
    /// </summary>
    public void ReadPrintData(ref short printTimeHour, ref int printTimeSecond, ref float resinUsedML)
    {
        GetPrintData(ref printTimeHour, ref printTimeSecond, ref resinUsedML);
    }
    /// <summary>
    /// Reads a float pair through GetCompensation, which is a separate native call from the double
    /// pair behind ReadProfileCompensation.
    /// </summary>
    public void ReadCompensation(ref float xDiff, ref float yDiff)
    {
        GetCompensation(ref xDiff, ref yDiff);
    }
    public void CloseThreeWn()
    {
        Close3wn();
    }
    public int UpdateSlicing(string profileName)
    {
        int result = UpdateSlicingParameters(profileName);
        return result;
    }
    public int LoadProfileFile(string profileName)
    {
        int result = LoadProfile(profileName);
        return result;
    }
    public int SaveProfileFile(string profileName)
    {
        int result = SaveProfile(profileName);
        return result;
    }
    /// <summary>
    /// The value goes to the loaded profile through a native call that returns no status, so a
    /// rejected value cannot be detected here.
    /// </summary>
    public void SetProfileLayer(int layerBeginCount, int exposureCountsOverride, double exposureTimeSec)
    {
        SetProfileLayerParameters(layerBeginCount, exposureCountsOverride, exposureTimeSec);
    }
    public void SetProfileCompensation(double xDiff, double yDiff)
    {
        SetProfileCompensationParameters(xDiff, yDiff);
    }
    /// <summary>
    /// printerType is passed exactly as given. _printerType is not consulted by this method or by
    /// any of the printer-specific profile setters and readers that follow.
    /// </summary>
    public int SetProfileCuring(uint printerType, uint heatingUVTimeMs, uint heatingPlatformTimeMs, bool fastCuring, bool heatingService, bool vatHeatingEnable, uint curingPeriodMinutes)
    {
        int result = SetProfileCuringParameters(printerType, heatingUVTimeMs, heatingPlatformTimeMs, fastCuring, heatingService, vatHeatingEnable, curingPeriodMinutes);
        return result;
    }
    public int SetProfilePeeling(uint printerType, uint initialPeelingLiftDistance, double xPeelingForceN, uint initialPeelingLiftSpeed)
    {
        int result = SetProfilePeelingParameters(printerType, initialPeelingLiftDistance, xPeelingForceN, initialPeelingLiftSpeed);
        return result;
    }
    public int SetProfileAscending(uint printerType, uint initialLayerCounts, double speedInMMPerMinute, uint peelingWaitingTimeAfterLiftInMs)
    {
        int result = SetProfilePlatformAscendingParameters(printerType, initialLayerCounts, speedInMMPerMinute, peelingWaitingTimeAfterLiftInMs);
        return result;
    }
    public int SetProfileDescending(uint printerType, uint initialLayerCounts, uint platformDescendWaitingTimeAfterLiftInMs)
    {
        int result = SetProfilePlatformDescendingParameters(printerType, initialLayerCounts, platformDescendWaitingTimeAfterLiftInMs);
        return result;
    }
    public void ReadProfileLayer(ref uint layerbeginCount, ref uint exposureCountsOverride, ref double exposureTimeSec)
    {
        GetProfileLayerParameters(ref layerbeginCount, ref exposureCountsOverride, ref exposureTimeSec);
    }
    public void ReadProfileCompensation(ref double xDiff, ref double yDiff)
    {
        GetProfileCompensationParameters(ref xDiff, ref yDiff);
    }
    /// <summary>
    /// Returns the native status, and the output values are copied back into the caller's variables
    /// after the call, with the flags read back as four-byte BOOLs.
    /// </summary>
    public int ReadProfileCuring(uint printerType, ref uint heatingUVTimeMs, ref uint heatingPlatformTimeMs, ref bool fastCuring, ref bool heatingService, ref bool vatHeatingEnable, ref uint curingPeriodMinutes)
    {
        int result = GetProfileCuringParameters(printerType, ref heatingUVTimeMs, ref heatingPlatformTimeMs, ref fastCuring, ref heatingService, ref vatHeatingEnable, ref curingPeriodMinutes);
        return result;
    }
    public int ReadProfilePeeling(uint printerType, ref uint initialPeelingLiftDistance, ref double xPeelingForceN, ref uint initialPeelingLiftSpeed)
    {
        int result = GetProfilePeelingParameters(printerType, ref initialPeelingLiftDistance, ref xPeelingForceN, ref initialPeelingLiftSpeed);
        return result;
    }
    public int ReadProfileAscending(uint printerType, ref uint initialLayerCounts, ref double speedInMMPerMinute, ref uint peelingWaitingTimeAfterLiftInMs)
    {
        int result = GetProfilePlatformAscendingParameters(printerType, ref initialLayerCounts, ref speedInMMPerMinute, ref peelingWaitingTimeAfterLiftInMs);
        return result;
    }
    public int ReadProfileDescending(uint printerType, ref uint initialLayerCounts, ref uint platformDescendWaitingTimeAfterLiftInMs)
    {
        int result = GetProfilePlatformDescendingParameters(printerType, ref initialLayerCounts, ref platformDescendWaitingTimeAfterLiftInMs);
        return result;
    }
    /// <summary>
    /// Forwards the path as UTF-16 and returns the one-byte native answer as a bool.
    /// </summary>
    public bool CheckProfileKind(string filename)
    {
        bool result = CheckProfileType(filename);
        return result;
    }

    /// <summary>
    /// Marshaled with the platform default calling convention, and native code invokes it with a
    /// single float.
    /// </summary>
    public delegate void ProgressCallback(float progress);
}
