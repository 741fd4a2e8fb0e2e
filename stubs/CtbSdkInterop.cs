// Stand-in for CtbSdkInterop, the managed wrapper of the CTB file SDK (a native, Windows-only
// library no package registry serves). The data classes hold the values the program fills in or
// reads; every call that would go to the native SDK (FCtbWriter, FCtbReader) throws
// NotSupportedException. The program's own CTB writers (CtbFile, CtbFormat) do not need it.
using System;
using System.Collections.Generic;

namespace CtbSdkInterop
{
    /// <summary>Header of a CTB file as the SDK takes it.</summary>
    public sealed class FCtbFileHead : IDisposable
    {
        public float machineSizeX;
        public float machineSizeY;
        public float machineSizeZ;
        public uint resolutionX;
        public uint resolutionY;
        public float layerHeight;
        public uint totalLayerNum;
        public uint bottomLayerNum;
        public short transitionLayerNum;
        public float normalLayerExposureTime;
        public float bottomLayerExposureTime;
        public float normalLayerLightOffTime;
        public float bottomLayerLightOffTime;
        public short normalLayerPWM;
        public short bottomLayerPWM;
        public float bottomLayerLiftHeight;
        public float bottomLayerLiftSpeed;
        public float bottomLayerLiftHeight2;
        public float bottomLayerLiftSpeed2;
        public float bottomLayerDropSpeed;
        public float bottomLayerDropHeight2;
        public float bottomLayerDropSpeed2;
        public float normalLayerLiftHeight;
        public float normalLayerLiftSpeed;
        public float normalLayerLiftHeight2;
        public float normalLayerLiftSpeed2;
        public float normalLayerDropSpeed;
        public float normalLayerDropHeight2;
        public float normalLayerDropSpeed2;
        public float restTimeBeforeLift;
        public float restTimeAfterLift;
        public float restTimeAfterRetract;
        public float volume;
        public float weight;
        public float price;
        public uint printTime;
        public string MachineType;

        public void Dispose()
        {
        }
    }

    /// <summary>One layer as the SDK takes it: motion, exposure and the run-length image.</summary>
    public sealed class FCtbLayerData : IDisposable
    {
        public FCtbLayerData(uint index)
        {
            Index = index;
        }

        public uint Index { get; }
        public uint ResolutionX;
        public uint ResolutionY;
        public float currZ;
        public float exposureTime;
        public float lightOffTime;
        public float liftHeight;
        public float liftSpeed;
        public float liftHeight2;
        public float liftSpeed2;
        public float dropSpeed;
        public float dropHeight2;
        public float dropSpeed2;
        public float restTimeBeforeLift;
        public float restTimeAfterLift;
        public float restTimeAfterRetract;
        public float pwm;
        public List<byte> ImageDataColor = new List<byte>();
        public List<uint> ImageDataLength = new List<uint>();

        public void Dispose()
        {
        }
    }

    /// <summary>A preview image (RGB555 runs) as the SDK takes it.</summary>
    public sealed class FCtbPrevImageData : IDisposable
    {
        public uint ImageWidth;
        public uint ImageHeight;
        public List<uint> ImageDataColor = new List<uint>();
        public List<uint> ImageDataLength = new List<uint>();

        public void Dispose()
        {
        }
    }

    internal static class NativeSdk
    {
        public static NotSupportedException Missing() =>
            new NotSupportedException("The CTB SDK (a native Windows library) is not available; use the CTB format instead of CTBSdk.");
    }

    /// <summary>Writes a CTB file through the native SDK: not available here.</summary>
    public sealed class FCtbWriter : IDisposable
    {
        public void Dispose()
        {
        }

        public bool Open(string path) => throw NativeSdk.Missing();
        public bool PreTreatment(FCtbFileHead head) => throw NativeSdk.Missing();
        public bool Preview(List<FCtbPrevImageData> previews) => throw NativeSdk.Missing();
        public bool SliceLayer(FCtbLayerData layer) => throw NativeSdk.Missing();
        public bool PostProcess() => throw NativeSdk.Missing();
    }

    /// <summary>Reads a CTB file through the native SDK: not available here.</summary>
    public sealed class FCtbReader : IDisposable
    {
        public void Dispose()
        {
        }

        public bool Open(string path) => throw NativeSdk.Missing();
        public bool PreTreatment(FCtbFileHead head) => throw NativeSdk.Missing();
        public bool Preview(List<FCtbPrevImageData> previews) => throw NativeSdk.Missing();
        public bool SliceLayer(FCtbLayerData layer) => throw NativeSdk.Missing();
        public bool PostProcess() => throw NativeSdk.Missing();
    }
}
