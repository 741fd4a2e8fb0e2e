/*
 * Holds one layer of a CTB print job: its exposure and motion settings plus its image, stored as
 * two parallel lists of run lengths and pixel colors. For a color layer both lists go to an
 * external store under a cache path built from the job id and a group of layer indexes; otherwise
 * they stay in private fields. Serialize asks the job's reader to slice this layer and copies the
 * returned settings and lists into this object. Deserialize builds the layer from job-wide normal
 * or bottom motion settings and hands it to the job's writer. ProcessBytes expands the lists into
 * a full image buffer and LoadBytes splits a buffer back into them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

internal sealed class CtbLayer : RasterLayer
{
    /// <summary>Layer Z position</summary>
    public float ZPosition;
    /// <summary>Exposure time in seconds.</summary>
    public float ExposureTime = 6;
    /// <summary>Light off time (in seconds)</summary>
    public float LightOffTime;
    /// <summary>Lift height in mm</summary>
    public float LiftHeight = 5;
    /// <summary>Lift feedrate in mm/min</summary>
    public float LiftSpeed = 65;
    /// <summary>Second lift height in mm</summary>
    public float LiftHeight2;
    /// <summary>Second lift feedrate in mm/min</summary>
    public float LiftSpeed2;
    /// <summary>Down (retract) feedrate in mm/min</summary>
    public float DropSpeed = 150;
    /// <summary>Second drop height in mm</summary>
    public float DropHeight2;
    /// <summary>Second drop feedrate in mm/min</summary>
    public float DropSpeed2;
    /// <summary>Rest time before lift in seconds</summary>
    public float RestTimeBeforeLift;
    /// <summary>Rest time after lift in seconds</summary>
    public float RestTimeAfterLift;
    /// <summary>Rest time after retract in seconds</summary>
    public float RestTimeAfterRetract;
    /// <summary>Projector's white pixel power (from 0 to 255)</summary>
    public float Pwm = 255;
    /// <summary>Number of the layer</summary>
    public uint LayerNumber;
    /// <summary>
    /// Run lengths for a non-color layer; a color layer leaves this unused and reads and writes the
    /// external store instead.
    /// </summary>
    private List<uint> layerData;
    private List<byte> layerDataColor;
    private bool isColorLayer;
    /// <summary>
    /// First folder of every cache path for this layer, so layers with the same index in different
    /// jobs get different keys.
    /// </summary>
    private Guid jobGuid;

    /// <summary>
    /// ZPosition is clamped to zero or above, but the base class still receives the raw zPos.
    /// LayerNumber is a plain cast of index.
    /// </summary>
    public CtbLayer(int index, float zPos, float unusedValue, float exposureTime, float lightOffTime, Guid jobGuid, bool isColorLayer)
        : base(index, zPos, unusedValue, null)
    {
        this.ZPosition = Math.Max(0, zPos);
        this.ExposureTime = exposureTime;
        this.LightOffTime = lightOffTime;
        this.LayerNumber = (uint)index;
        this.isColorLayer = isColorLayer;
        this.jobGuid = jobGuid;
    }

    public List<uint> GetRunLengths()
    {
        // The flag set in the constructor picks the source, so the getter and setter always agree
        // on where the list lives.
        return isColorLayer ? DebugTrace.FetchLayer1Data(GetLayerKey()) : layerData;
    }
    public void SetRunLengths(List<uint> array)
    {
        if (isColorLayer)
        {
            DebugTrace.StoreLayer1Data(GetLayerKey(), array);
            return;
        }

        layerData = array;
    }

    public List<byte> GetPixelColors()
    {
        return isColorLayer ? DebugTrace.FetchLayer2Data(GetLayerDataKey()) : layerDataColor;
    }
    public void SetPixelColors(List<byte> array)
    {
        if (isColorLayer)
        {
            DebugTrace.StoreLayer2Data(GetLayerDataKey(), array);
            return;
        }

        layerDataColor = array;
    }

    private string GetLayerDataKey()
    {
        int layerIndex = this.LayerIndex;
        // The suffix keeps the color list's key apart from the run-length key built the same way
        // in GetLayerKey, since both share one folder.
        string key = layerIndex.ToString() + ResourceStrings.GetString(1582406206);
        return GetLayerFolder() + key;
    }

    private string GetLayerKey()
    {
        int layerIndex = this.LayerIndex;
        string key = layerIndex.ToString() + ResourceStrings.GetString(1582406188);
        return GetLayerFolder() + key;
    }

    private string GetLayerFolder()
    {
        // Integer division groups consecutive layers into one folder; with an interval of 100,
        // layer 250 lands in group 2. An interval of zero throws DivideByZeroException.
        int group = LayerIndex / CtbExportJob.LayerLogInterval;
        // The path ends with a separator so the key from GetLayerKey or GetLayerDataKey can be
        // appended directly.
        string folder = jobGuid.ToString() + FileUtils.PathSeparator() + group.ToString() + FileUtils.PathSeparator();
        return AppHost.GetCacheRoot() + folder;
    }

    public override void Serialize(Stream layerBinaryStream, ElementContext file)
    {
        // Throws InvalidCastException if file is not a CtbExportJob.
        var reader = ((CtbExportJob)file).GetReader();
        using var data = new CtbSdkInterop.FCtbLayerData((uint)LayerIndex);
        reader.SliceLayer(data);
        {
            ZPosition = data.currZ;
            ExposureTime = data.exposureTime;
            LightOffTime = data.lightOffTime;
            LiftHeight = data.liftHeight;
            LiftHeight2 = data.liftHeight2;
            LiftSpeed = data.liftSpeed;
            LiftSpeed2 = data.liftSpeed2;
            DropSpeed = data.dropSpeed;
            DropHeight2 = data.dropHeight2;
            DropSpeed2 = data.dropSpeed2;
            RestTimeBeforeLift = data.restTimeBeforeLift;
            RestTimeAfterLift = data.restTimeAfterLift;
            RestTimeAfterRetract = data.restTimeAfterRetract;
            Pwm = data.pwm;

            // For a color layer these calls write the returned lists to the cache store rather
            // than to the fields.
            SetPixelColors(data.ImageDataColor);
            SetRunLengths(data.ImageDataLength);
        }
    }

    public override void Deserialize(Stream layerBinaryStream, ElementContext file)
    {
        var ctb = (CtbExportJob)file;
        var writer = ctb.GetWriter();

        // Lift, drop and rest values come from the job, not from this layer's fields. Of this
        // layer's own settings, only ZPosition, ExposureTime, LightOffTime and Pwm are written.
        using var cLayer = new CtbSdkInterop.FCtbLayerData((uint)LayerIndex)
        {
            currZ = ZPosition,
            exposureTime = ExposureTime,
            lightOffTime = LightOffTime,
            liftHeight = ctb.NormalLayerLiftHeight,
            liftHeight2 = ctb.NormalLayerLiftHeight2,
            dropHeight2 = ctb.NormalLayerDropHeight2,
            liftSpeed = ctb.NormalLayerLiftSpeed,
            liftSpeed2 = ctb.NormalLayerLiftSpeed2,
            dropSpeed = ctb.NormalLayerDropSpeed,
            dropSpeed2 = ctb.NormalLayerDropSpeed2,
            restTimeBeforeLift = ctb.RestTimeBeforeLift,
            restTimeAfterLift = ctb.RestTimeAfterLift,
            restTimeAfterRetract = ctb.RestTimeAfterRetract,
        };

        // Bottom layers use the bottom motion settings
        if (LayerIndex < ctb.BottomLayerNum)
        {
            cLayer.liftHeight = ctb.BottomLayerLiftHeight;
            cLayer.liftHeight2 = ctb.BottomLayerLiftHeight2;
            cLayer.dropHeight2 = ctb.BottomLayerDropHeight2;

            cLayer.liftSpeed = ctb.BottomLayerLiftSpeed;
            cLayer.liftSpeed2 = ctb.BottomLayerLiftSpeed2;
            cLayer.dropSpeed = ctb.BottomLayerDropSpeed;
            cLayer.dropSpeed2 = ctb.BottomLayerDropSpeed2;

            cLayer.restTimeBeforeLift = ctb.BottomRestTimeBeforeLift;
            cLayer.restTimeAfterLift = ctb.BottomRestTimeAfterLift;
            cLayer.restTimeAfterRetract = ctb.BottomLightOffTime;
        }
        // Pwm comes from this layer for both bottom and normal layers.
        cLayer.pwm = Pwm;
        // A color layer must already have lists in the store under its keys, or the writer
        // receives whatever the store returns for a missing key.
        cLayer.ImageDataColor = GetPixelColors();
        cLayer.ImageDataLength = GetRunLengths();

        writer.SliceLayer(cLayer);
    }

    public override byte[] ProcessBytes(ElementContext cur, byte[] buffer = null)
    {
        var data = (CtbExportJob)cur;
        // The resolution is cast to int before expansion. The run-length and color lists must be
        // the ones stored for this layer by LoadBytes or Serialize.
        return PixelRunCodec.ExpandRunLists((int)data.ResolutionX, (int)data.ResolutionY, GetRunLengths(), GetPixelColors());
    }

    public override void LoadBytes(byte[] buffer, ElementContext cur)
    {
        // The discarded cast still throws InvalidCastException if cur is not a CtbExportJob.
        _ = (CtbExportJob)cur;
        // Item1 holds the run lengths and Item2 the matching colors, in the order each setter
        // expects.
        Tuple<List<uint>, List<byte>> encodedImage = PixelRunCodec.SplitRuns(buffer);
        SetPixelColors(encodedImage.Item2);
        SetRunLengths(encodedImage.Item1);
    }
}
