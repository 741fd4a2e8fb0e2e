/*
 * Exports the scene through a NativeExportService and ignores the Stream arguments it receives.
 * The long constructor captures profile, machine and bounding-box values in fields. PrepareExport
 * starts the service, sends the profile, base-layer count, data folder and output path, then
 * writes the export objects as one binary STL into a pinned byte array and passes its address to
 * LoadModel. ApplySlices wraps incoming layers as PinnedBuildLayer, and WriteSlice hands each one
 * to native writing. FinishExport runs and closes the service and frees every pinned handle, so
 * PrepareExport must have run first. WritePreamble instead opens the file at Path and reads its
 * values back into the properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using FCore.pelleria;
using SkiaSharp;

internal sealed class PrintJobFile : ExporterBase
{
    private int _custom_setting1;
    private int _custom_setting2;
    private float _px_size_x;
    private float _px_size_y;
    private string _resin_brand;
    private int _resin_UR_index;
    private float _resin_UR_custom;
    private GCHandle handle;
    private ServiceMode _service_mode;
    private int _base_board_index = 10;
    /// <summary>
    /// These are the default profile strings, and the long constructor resets them to the same
    /// entries before it parses PName.
    /// </summary>
    private string _profile_name = EncodedStringTable.LookupString(-2032626947);
    private string _profile_description = EncodedStringTable.LookupString(-2032626954);

    /// <summary>
    /// The one-argument constructor keeps these initial values, and the long constructor overwrites
    /// every one of them.
    /// </summary>
    private double _layer_thickness = 0.1;
    private float _anglecornercut = 10.0005f;
    private float _anglecornerfill = 10.0005f;
    private float _anglecornerorientationskew = 1.0005f;
    private float _beamtopangle = 32.0005f;
    private float _beamlongitudeangle = 20.0005f;
    private float _beamazimuthangle = 1.0005f;

    private int _plant_px_x = 1280;
    private int _plant_px_y = 800;
    private int _voxels_base_layers_count = 60000;
    private int _thermal_model_max_step = 600000;
    private int _cws_stage2platform_type = 2;
    private NativeExportService _cws_interface_service = new NativeExportService();

    public PrintJobFile(string toString) : base(toString)
    {
    }

    public PrintJobFile(string toString, Machine machineSetting, PrintProfile profileSetting, SKBitmap image,
               int baseboardindex, float interlayersum) :
        base(machineSetting, profileSetting, toString)
    {
        SetExported(false);
        SetPathWithExtension(toString, EncodedStringTable.LookupString(-2032627002));
        _service_mode = default;
        BoundingBox2 box = SceneState.GetBoundingBox();
        _base_board_index = baseboardindex;
        _profile_name = EncodedStringTable.LookupString(-2032626947);
        _profile_description = EncodedStringTable.LookupString(-2032626954);
        _custom_setting1 = (int)profileSetting.CustomSetting1;
        _custom_setting2 = (int)profileSetting.CustomSetting2;
        // PName is split on one table separator, with empty pieces dropped. With two or more
        // pieces, the name becomes the second piece. The description becomes the first piece with
        // underscores turned into spaces, then the separator, then the second piece, so
        // "Base_Gray<sep>Fine" gives the name "Fine" and the description "Base Gray<sep>Fine".
        // Later pieces are ignored, and with fewer than two pieces the defaults stay.
        String[] iptmp = profileSetting.PName.Split(new string[] { EncodedStringTable.LookupString(-2032513257) }, StringSplitOptions.RemoveEmptyEntries);
        if (iptmp.Length > 1)
        {
            _profile_name = iptmp[1];
            _profile_description = iptmp[0].Replace('_', ' ') + EncodedStringTable.LookupString(-2032513257) + iptmp[1];
        }

        // Dividing by 1000 turns 50 into 0.05, and this is the LayerHeight that SetProfile later
        // receives.
        _layer_thickness = profileSetting.LayerThickness / 1000.0f;

        // The scene box's X, Y and Z sizes fill these three fields, which LoadModel receives in
        // this order right after the pointer and length.
        _anglecornercut = box.GetSize().X;
        _anglecornerfill = box.GetSize().Y;
        _anglecornerorientationskew = box.GetSize().Z;
        // X and Y are the min corner plus the machine's usable volume, while Z is the min alone,
        // so a min X of -10 with a usable X of 120 gives 110.
        _beamtopangle = box.GetMin().X + machineSetting.GetUsableVolume().X;
        _beamlongitudeangle = box.GetMin().Y + machineSetting.GetUsableVolume().Y;
        _beamazimuthangle = box.GetMin().Z;
        // The pixel sizes start at zero and reach LoadModel as XOffset and YOffset unless
        // WritePreamble has overwritten them.
        _px_size_x = 0;
        _px_size_y = 0;
        _plant_px_x = machineSetting.PixelsX;
        _plant_px_y = machineSetting.PixelsY;
        _voxels_base_layers_count = 60000;
        _thermal_model_max_step = 600000;
        // The platform type is 1 here instead of the field's initial 2, and SetPlatformType sends
        // it at the end of PrepareExport.
        _cws_stage2platform_type = 1;
        // interlayersum is stored in the field that backs Exposure.
        _resin_UR_custom = interlayersum;
    }

    /// <summary>
    /// LayerCount3 backs _base_board_index. It starts as the constructor's baseboardindex, goes to
    /// SetBaseLayers in PrepareExport, is reported as both progress values in FinishExport, and is
    /// overwritten by the board index that WritePreamble reads.
    /// </summary>
    [ReadOnly(true), LocalizedCategory("OtherFileProperties")]
    public int LayerCount3
    {
        get => _base_board_index;
        set => _base_board_index = value;
    }

    /// <summary>
    /// DisplayName holds the composed profile description, and SetDescription sends it to the
    /// service.
    /// </summary>
    [ReadOnly(true), LocalizedCategory("OtherFileProperties")]
    public string DisplayName
    {
        get => _profile_description;
        set => _profile_description = value;
    }

    [ReadOnly(true), LocalizedCategory("OtherFileProperties")]
    public double LayerHeight
    {
        get => _layer_thickness;
        set => _layer_thickness = value;
    }

    [ReadOnly(true), LocalizedCategory("OtherFileProperties")]
    public float XOffset
    {
        get => _px_size_x;
        set => _px_size_x = value;
    }

    [ReadOnly(true), LocalizedCategory("OtherFileProperties")]
    public float YOffset
    {
        get => _px_size_y;
        set => _px_size_y = value;
    }

    [ReadOnly(true), LocalizedCategory("OtherFileProperties")]
    public string Material
    {
        get => _resin_brand;
        set => _resin_brand = value;
    }

    [ReadOnly(true), LocalizedCategory("OtherFileProperties")]
    public int ScanSpeed
    {
        get => _resin_UR_index;
        set => _resin_UR_index = value;
    }

    [ReadOnly(true), LocalizedCategory("OtherFileProperties")]
    public float Exposure
    {
        get => _resin_UR_custom;
        set => _resin_UR_custom = value;
    }

    /// <summary>
    /// Reports progress as complete, sets the max step count, runs the service and closes it, then
    /// frees the pinned STL buffer and each layer's handle. Without an earlier PrepareExport the
    /// handle field is unallocated, and Free throws InvalidOperationException.
    /// </summary>
    public override void FinishExport()
    {
        ProgressReporter.Report(LayerCount3, LayerCount3,
                                LocalizedStrings.ResourceText1562() + EncodedStringTable.LookupString(-2032500816) + LocalizedStrings.LocalizedText0702());
        // Each native result is only written to the log, and execution continues whatever value
        // comes back.
        int a = _cws_interface_service.SetMaxSteps(_thermal_model_max_step);
        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032627319) + a);
        int d = _cws_interface_service.Run();
        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032627312) + d);
        _cws_interface_service.Close();
        // The buffer is freed only after Close, so it stays pinned at the address given to
        // LoadModel while Run works.
        handle.Free();
        // ApplySlices adds only PinnedBuildLayer items; any other layer type in Slices would make
        // this cast throw.
        foreach (var layer in Slices)
        {
            ((PinnedBuildLayer)layer).Handle.Free();
        }
    }

    public override void PrepareExport()
    {
        // Any existing output file is removed before the service is started on that path.
        if (File.Exists(Path))
        {
            File.Delete(Path);
        }

        MemoryStream instanceStream;

        // Start comes before every other service call in this method, using _service_mode, which
        // the long constructor sets to its default.
        int aet = _cws_interface_service.Start(_service_mode);
        Console.WriteLine(EncodedStringTable.LookupString(-2032626983) + aet);

        int v = _cws_interface_service.SetProfile(_profile_name, _custom_setting1, LayerHeight, _custom_setting2);
        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032627417) + v);

        int bf = _cws_interface_service.SetBaseLayers(LayerCount3);
        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032627405) + bf);

        int bq = _cws_interface_service.SetDataFolder(AppStartup.GetDataFolder());
        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032627449) + bq);

        int br = _cws_interface_service.SetOutputPath(Path);
        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032627345) + br);

        // All export objects and linked copies are written as a single binary STL into memory,
        // since SeperateFiles is false.
        var openppoz = new StlExporter(null, null, string.Empty, new FExportStlSettings { SeperateFiles = false, ZCorrection = true },
                                       false, null, null);
        instanceStream = new();
        openppoz.WriteBinary(instanceStream, ExportTask.GetObjects(false), ExportTask.GetLinkedCopies(false),
                             true, true, false);
        instanceStream.Position = 0;

        // ToArray returns the whole contents regardless of Position, so the bytes remain after the
        // stream is disposed.
        var bytes = instanceStream.ToArray();

        instanceStream.Dispose();

        // Pinning stops the garbage collector from moving the array while native code holds its
        // address, and the handle is kept in a field so FinishExport can free it.
        handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
        var stl_buffer_ptr = handle.AddrOfPinnedObject();

        // Besides the pointer and byte length, LoadModel gets the six box-derived values and the
        // two pixel sizes.
        int z = _cws_interface_service.LoadModel(
            stl_buffer_ptr,
            (uint)bytes.Length,
            _anglecornercut,
            _anglecornerfill,
            _anglecornerorientationskew,
            _beamtopangle,
            _beamlongitudeangle,
            _beamazimuthangle,
            XOffset,
            YOffset
        );
        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032627330) + z);

        int aa = _cws_interface_service.SetDescription(DisplayName);
        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032627370) + aa);

        int x = _cws_interface_service.SetPlatformType(_cws_stage2platform_type);
        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032627294) + x);
    }

    /// <summary>
    /// The layer is found by LayerIndex, not by list position. Nothing happens if there is no match
    /// or the match is not a PinnedBuildLayer, and the native write gets a null stream.
    /// </summary>
    protected override void WriteSlice(int currentIndex)
    {
        var core = Slices.FirstOrDefault(layer => layer.LayerIndex == currentIndex);
        if (core is not PinnedBuildLayer item)
            return;
        item.WriteNative(null, this);
    }

    public override void ApplySlices(List<BuildLayer> cwssetting)
    {
        foreach (var refStrucObj in cwssetting)
        {
            // Slices.Count is read before each Add, so layers are numbered on from the existing
            // ones: with 3 already present, two new layers get 3 and 4.
            var cwsLayerUnit = new PinnedBuildLayer(Slices.Count, refStrucObj.ZPositionMm, refStrucObj.ThicknessMm);
            cwsLayerUnit.AssignItems(refStrucObj.GetItems());
            Slices.Add(cwsLayerUnit);
        }
    }

    /// <summary>
    /// Opens the file at Path through the service and reads its profile, pixel size and board info
    /// into the properties, then releases it. The stream argument is not touched.
    /// </summary>
    protected override void WritePreamble(System.IO.Stream bar)
    {
        _cws_interface_service.Open(Path);
        string str_profile_description = string.Empty;
        string str_profile_name = string.Empty;
        double double_layer_thickness = 0;
        _cws_interface_service.ReadProfile(ref str_profile_name, ref str_profile_description, out double_layer_thickness);
        // Here Material receives the description that is read back, while DisplayName receives the
        // name.
        Material = str_profile_description;
        LayerHeight = double_layer_thickness;
        DisplayName = str_profile_name;
        float x = 0;
        float y = 0;
        _cws_interface_service.ReadPixelSize(ref x, ref y);
        XOffset = x;
        YOffset = y;
        short short_profile_board_index = 0;
        int int_scan_speed = 0;
        float float_exposure = 0;
        _cws_interface_service.ReadBoardInfo(ref short_profile_board_index,
                                             ref int_scan_speed,
                                             ref float_exposure);
        // The short board index is widened into LayerCount3.
        LayerCount3 = short_profile_board_index;
        Exposure = float_exposure;
        ScanSpeed = int_scan_speed;
        _cws_interface_service.Release();
    }

    /// <summary>
    /// Nothing goes to the stream; layer output goes through WriteSlice and the native service.
    /// </summary>
    protected override void WriteLayer(System.IO.Stream fs, int currentIndex)
    {
    }

    /// <summary>
    /// Returns the same service instance that PrepareExport and FinishExport drive.
    /// </summary>
    public NativeExportService GetNativeExporter()
    {
        return _cws_interface_service;
    }

    protected override void WriteHeader(Stream bar)
    {
    }
}
