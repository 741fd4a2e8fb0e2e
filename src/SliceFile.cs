/*
 * Reads and writes a binary print file whose header holds four preview images followed by printer,
 * exposure and motion settings; the per-layer data is handled as TerminatedBinaryBlock layers. An
 * instance is built either from a filename alone, keeping the field defaults until ReadContent
 * fills them, or from a machine, print profile and preview bitmap, which sets every header field
 * and encodes the preview at four fixed sizes. WriteContent and ReadContent walk the same field
 * order and convert between in-memory values and stored integers: times are divided by ten,
 * distances kept in thousandths, and speeds truncated to 16 bits. The static imageSizes table,
 * LayerDataLengths and the layer-image list are indexed together by every image loop, so they must
 * stay aligned entry by entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiteZa.pelleria;
using SkiaSharp;

/// <summary>
/// Overrides the FileFormatBase hooks for header content, single layers and layer import. Every
/// property below is a plain pass-through to a field declared at the end of the class, so setting
/// one never validates, rescales or re-encodes anything.
/// </summary>
internal sealed class SliceFile : FileFormatBase
{
	/// <summary>
	/// Read and written as given. Within this class only the machine constructor computes it (145
	/// plus the encoded preview byte counts), and changing the preview images afterwards does not
	/// update it.
	/// </summary>
	[PropertyInfo("HeaderLength", null, null)]
	public uint HeaderLength
	{
		get { return headerLength; }
		set { headerLength = value; }
	}

	[PropertyInfo("Version", null, null)]
	public ushort Version
	{
		get { return version; }
		set { version = value; }
	}

	[PropertyInfo("ImageLogaritm", null, null)]
	public byte ImageLogaritm
	{
		get { return imageLogaritm; }
		set { imageLogaritm = value; }
	}

	/// <summary>
	/// Returns the live list rather than a copy, so anything a caller adds or removes changes what
	/// WriteContent writes. The machine constructor and ReadContent both append through this
	/// getter.
	/// </summary>
	public List<byte[]> GetLayerImages()
	{
		return layerImages;
	}

	/// <summary>
	/// Replaces the list reference outright. WriteContent needs at least one entry per imageSizes
	/// slot, and each entry's length must match LayerDataLengths at the same index.
	/// </summary>
	public void SetLayerImages(List<byte[]> images)
	{
		layerImages = images;
	}

	[PropertyInfo("ResolutionX", null, null)]
	public ushort ResolutionX
	{
		get { return resolutionX; }
		set { resolutionX = value; }
	}

	[PropertyInfo("ResolutionY", null, null)]
	public ushort ResolutionY
	{
		get { return resolutionY; }
		set { resolutionY = value; }
	}

	/// <summary>
	/// Pixel size scaled by 100 in the machine constructor. ReadContent divides by 100 and then by
	/// 1000 to get the pitch it multiplies by the resolution.
	/// </summary>
	[PropertyInfo("PixelAccuracy", null, null)]
	public ushort PixelAccuracy
	{
		get { return pixelAccuracy; }
		set { pixelAccuracy = value; }
	}

	/// <summary>
	/// The machine constructor puts FlipX in bit 0 and FlipY in bit 1.
	/// </summary>
	[PropertyInfo("Mirroring", null, null)]
	public byte Mirroring
	{
		get { return mirroring; }
		set { mirroring = value; }
	}

	[PropertyInfo("BottomLightPWM", null, null)]
	public byte BottomLightPWM
	{
		get { return bottomLightPwm; }
		set { bottomLightPwm = value; }
	}

	[PropertyInfo("LightPWM", null, null)]
	public byte LightPWM
	{
		get { return lightPwm; }
		set { lightPwm = value; }
	}

	[PropertyInfo("Grayscale", null, null)]
	public byte Grayscale
	{
		get { return grayscale; }
		set { grayscale = value; }
	}

	[PropertyInfo("Distortion", null, null)]
	public byte Distortion
	{
		get { return distortion; }
		set { distortion = value; }
	}

	[PropertyInfo("SupportDelayedExposure", null, null)]
	public byte SupportDelayedExposure
	{
		get { return supportDelayedExposure; }
		set { supportDelayedExposure = value; }
	}

	[PropertyInfo("TotalLayers", null, null)]
	public int TotalLayers
	{
		get { return totalLayers; }
		set { totalLayers = value; }
	}

	[PropertyInfo("NumberOfParameters", null, null)]
	public ushort NumberOfParameters
	{
		get { return numberOfParameters; }
		set { numberOfParameters = value; }
	}

	[PropertyInfo("EndLayerNumber", null, null)]
	public int EndLayerNumber
	{
		get { return endLayerNumber; }
		set { endLayerNumber = value; }
	}

	[PropertyInfo("LayerThickness", null, null)]
	public int LayerThickness
	{
		get { return layerThickness; }
		set { layerThickness = value; }
	}

	[PropertyInfo("NumberOfBottomLayers", null, null)]
	public byte NumberOfBottomLayers
	{
		get { return numberOfBottomLayers; }
		set { numberOfBottomLayers = value; }
	}

	/// <summary>
	/// Held at ten times the stored integer. WriteContent divides by 10 with truncation, so the
	/// last digit of an in-memory value is lost on a round trip.
	/// </summary>
	[PropertyInfo("ExposureTime", null, null)]
	public int ExposureTime
	{
		get { return exposureTime; }
		set { exposureTime = value; }
	}

	[PropertyInfo("ExposureTimeBottom", null, null)]
	public int ExposureTimeBottom
	{
		get { return exposureTimeBottom; }
		set { exposureTimeBottom = value; }
	}

	[PropertyInfo("SupportDelayTime", null, null)]
	public int SupportDelayTime
	{
		get { return supportDelayTime; }
		set { supportDelayTime = value; }
	}

	[PropertyInfo("SupportDelayTimeBottom", null, null)]
	public int SupportDelayTimeBottom
	{
		get { return supportDelayTimeBottom; }
		set { supportDelayTimeBottom = value; }
	}

	[PropertyInfo("NumberOfTransitionLayers", null, null)]
	public byte NumberOfTransitionLayers
	{
		get { return numberOfTransitionLayers; }
		set { numberOfTransitionLayers = value; }
	}

	[PropertyInfo("TransitionType", null, null)]
	public byte TransitionType
	{
		get { return transitionType; }
		set { transitionType = value; }
	}

	[PropertyInfo("TransitionLayerIntervalTimeDifference", null, null)]
	public int TransitionLayerIntervalTimeDifference
	{
		get { return transitionLayerIntervalTimeDifference; }
		set { transitionLayerIntervalTimeDifference = value; }
	}

	[PropertyInfo("TimeBeforeLift", null, null)]
	public int TimeBeforeLift
	{
		get { return timeBeforeLift; }
		set { timeBeforeLift = value; }
	}

	[PropertyInfo("TimeAfterLift", null, null)]
	public int TimeAfterLift
	{
		get { return timeAfterLift; }
		set { timeAfterLift = value; }
	}

	[PropertyInfo("TimeAfterReturn", null, null)]
	public int TimeAfterReturn
	{
		get { return timeAfterReturn; }
		set { timeAfterReturn = value; }
	}

	/// <summary>
	/// Stored as an Int32 count of thousandths, and the same applies to the other seven Z lift
	/// distances.
	/// </summary>
	[PropertyInfo("ZLiftDistanceBottom", null, null)]
	public float ZLiftDistanceBottom
	{
		get { return zLiftDistanceBottom; }
		set { zLiftDistanceBottom = value; }
	}

	[PropertyInfo("ZLiftDistanceBottomTotal", null, null)]
	public float ZLiftDistanceBottomTotal
	{
		get { return zLiftDistanceBottomTotal; }
		set { zLiftDistanceBottomTotal = value; }
	}

	[PropertyInfo("ZLiftDistance", null, null)]
	public float ZLiftDistance
	{
		get { return zLiftDistance; }
		set { zLiftDistance = value; }
	}

	[PropertyInfo("ZLiftDistanceTotal", null, null)]
	public float ZLiftDistanceTotal
	{
		get { return zLiftDistanceTotal; }
		set { zLiftDistanceTotal = value; }
	}

	[PropertyInfo("ZLiftRetractDistanceBottom", null, null)]
	public float ZLiftRetractDistanceBottom
	{
		get { return zLiftRetractDistanceBottom; }
		set { zLiftRetractDistanceBottom = value; }
	}

	[PropertyInfo("ZLiftRetractDistanceBottomTotal", null, null)]
	public float ZLiftRetractDistanceBottomTotal
	{
		get { return zLiftRetractDistanceBottomTotal; }
		set { zLiftRetractDistanceBottomTotal = value; }
	}

	[PropertyInfo("ZLiftRetractDistance", null, null)]
	public float ZLiftRetractDistance
	{
		get { return zLiftRetractDistance; }
		set { zLiftRetractDistance = value; }
	}

	[PropertyInfo("ZLiftRetractDistanceTotal", null, null)]
	public float ZLiftRetractDistanceTotal
	{
		get { return zLiftRetractDistanceTotal; }
		set { zLiftRetractDistanceTotal = value; }
	}

	[PropertyInfo("CurvatureType", null, null)]
	public byte CurvatureType
	{
		get { return curvatureType; }
		set { curvatureType = value; }
	}

	/// <summary>
	/// Stored as a truncated Int16, so the fractional part of this and every other speed is dropped
	/// on write.
	/// </summary>
	[PropertyInfo("BottomLiftSpeedStart", null, null)]
	public float BottomLiftSpeedStart
	{
		get { return bottomLiftSpeedStart; }
		set { bottomLiftSpeedStart = value; }
	}

	[PropertyInfo("BottomLiftSpeedSlow", null, null)]
	public float BottomLiftSpeedSlow
	{
		get { return bottomLiftSpeedSlow; }
		set { bottomLiftSpeedSlow = value; }
	}

	[PropertyInfo("BottomLiftSpeedFast", null, null)]
	public float BottomLiftSpeedFast
	{
		get { return bottomLiftSpeedFast; }
		set { bottomLiftSpeedFast = value; }
	}

	[PropertyInfo("BottomLiftSpeedEnd", null, null)]
	public float BottomLiftSpeedEnd
	{
		get { return bottomLiftSpeedEnd; }
		set { bottomLiftSpeedEnd = value; }
	}

	[PropertyInfo("BottomLiftSpeedCurvature", null, null)]
	public byte BottomLiftSpeedCurvature
	{
		get { return bottomLiftSpeedCurvature; }
		set { bottomLiftSpeedCurvature = value; }
	}

	[PropertyInfo("BottomLiftCurvatureEnd", null, null)]
	public byte BottomLiftCurvatureEnd
	{
		get { return bottomLiftCurvatureEnd; }
		set { bottomLiftCurvatureEnd = value; }
	}

	[PropertyInfo("LiftSpeedStart", null, null)]
	public float LiftSpeedStart
	{
		get { return liftSpeedStart; }
		set { liftSpeedStart = value; }
	}

	[PropertyInfo("LiftSpeedSlow", null, null)]
	public float LiftSpeedSlow
	{
		get { return liftSpeedSlow; }
		set { liftSpeedSlow = value; }
	}

	[PropertyInfo("LiftSpeedFast", null, null)]
	public float LiftSpeedFast
	{
		get { return liftSpeedFast; }
		set { liftSpeedFast = value; }
	}

	[PropertyInfo("LiftSpeedEnd", null, null)]
	public float LiftSpeedEnd
	{
		get { return liftSpeedEnd; }
		set { liftSpeedEnd = value; }
	}

	[PropertyInfo("LiftSpeedCurvature", null, null)]
	public byte LiftSpeedCurvature
	{
		get { return liftSpeedCurvature; }
		set { liftSpeedCurvature = value; }
	}

	[PropertyInfo("LiftCurvatureEnd", null, null)]
	public byte LiftCurvatureEnd
	{
		get { return liftCurvatureEnd; }
		set { liftCurvatureEnd = value; }
	}

	[PropertyInfo("BottomRetractionLiftSpeedStart", null, null)]
	public float BottomRetractionLiftSpeedStart
	{
		get { return bottomRetractionLiftSpeedStart; }
		set { bottomRetractionLiftSpeedStart = value; }
	}

	[PropertyInfo("BottomRetractionLiftSpeedSlow", null, null)]
	public float BottomRetractionLiftSpeedSlow
	{
		get { return bottomRetractionLiftSpeedSlow; }
		set { bottomRetractionLiftSpeedSlow = value; }
	}

	[PropertyInfo("BottomRetractionLiftSpeedFast", null, null)]
	public float BottomRetractionLiftSpeedFast
	{
		get { return bottomRetractionLiftSpeedFast; }
		set { bottomRetractionLiftSpeedFast = value; }
	}

	[PropertyInfo("RetractLiftSpeedEnd", null, null)]
	public float RetractLiftSpeedEnd
	{
		get { return retractLiftSpeedEnd; }
		set { retractLiftSpeedEnd = value; }
	}

	[PropertyInfo("BottomRetractionLiftSpeedCurvature", null, null)]
	public byte BottomRetractionLiftSpeedCurvature
	{
		get { return bottomRetractionLiftSpeedCurvature; }
		set { bottomRetractionLiftSpeedCurvature = value; }
	}

	[PropertyInfo("RetractLiftCurvatureEnd", null, null)]
	public byte RetractLiftCurvatureEnd
	{
		get { return retractLiftCurvatureEnd; }
		set { retractLiftCurvatureEnd = value; }
	}

	[PropertyInfo("RetractionLiftSpeedStart", null, null)]
	public float RetractionLiftSpeedStart
	{
		get { return retractionLiftSpeedStart; }
		set { retractionLiftSpeedStart = value; }
	}

	[PropertyInfo("RetractionLiftSpeedSlow", null, null)]
	public float RetractionLiftSpeedSlow
	{
		get { return retractionLiftSpeedSlow; }
		set { retractionLiftSpeedSlow = value; }
	}

	[PropertyInfo("RetractionLiftSpeedFast", null, null)]
	public float RetractionLiftSpeedFast
	{
		get { return retractionLiftSpeedFast; }
		set { retractionLiftSpeedFast = value; }
	}

	[PropertyInfo("BottomRetractLiftSpeedEnd", null, null)]
	public float BottomRetractLiftSpeedEnd
	{
		get { return bottomRetractLiftSpeedEnd; }
		set { bottomRetractLiftSpeedEnd = value; }
	}

	[PropertyInfo("RetractionLiftSpeedCurvature", null, null)]
	public byte RetractionLiftSpeedCurvature
	{
		get { return retractionLiftSpeedCurvature; }
		set { retractionLiftSpeedCurvature = value; }
	}

	[PropertyInfo("BottomRetractLiftCurvatureEnd", null, null)]
	public byte BottomRetractLiftCurvatureEnd
	{
		get { return bottomRetractLiftCurvatureEnd; }
		set { bottomRetractLiftCurvatureEnd = value; }
	}

	/// <summary>
	/// Scaled by ten like the other times, but the three bottom times are stored as Int16 rather
	/// than Int32.
	/// </summary>
	[PropertyInfo("BottomTimeBeforeLift", null, null)]
	public int BottomTimeBeforeLift
	{
		get { return bottomTimeBeforeLift; }
		set { bottomTimeBeforeLift = value; }
	}

	[PropertyInfo("BottomTimeAfterLift", null, null)]
	public int BottomTimeAfterLift
	{
		get { return bottomTimeAfterLift; }
		set { bottomTimeAfterLift = value; }
	}

	[PropertyInfo("BottomTimeAfterReturn", null, null)]
	public int BottomTimeAfterReturn
	{
		get { return bottomTimeAfterReturn; }
		set { bottomTimeAfterReturn = value; }
	}

	/// <summary>
	/// Count of zero bytes written before ProtocolType. The count itself is not stored in the file,
	/// so ReadContent skips however many this property holds at read time (2 unless it has been
	/// changed).
	/// </summary>
	[PropertyInfo("NumberOfReserved", null, null)]
	public ushort NumberOfReserved
	{
		get { return numberOfReserved; }
		set { numberOfReserved = value; }
	}

	[PropertyInfo("ProtocolType", null, null)]
	public byte ProtocolType
	{
		get { return protocolType; }
		set { protocolType = value; }
	}

	/// <summary>
	/// Emits the header in a fixed order that ReadContent mirrors field by field. Any field added,
	/// removed or resized here must change there at the same position, or every later field will be
	/// read misaligned.
	/// </summary>
	protected override void WriteContent(Stream stream)
	{
		BinaryWriter val = new BinaryWriter(stream);
		BinaryHelper.WriteUInt32(val, HeaderLength);
		BinaryHelper.WriteUInt16(val, Version);
		val.Write(ImageLogaritm);
		// Each preview is written as an Int32 length followed by its bytes. The length comes from
		// LayerDataLengths, not from the array, so the two must agree or a reader would land at
		// the wrong offset.
		for (int i = 0; i < imageSizes.Length; i++)
		{
			BinaryHelper.WriteInt32(val, LayerDataLengths[i]);
			val.Write(GetLayerImages()[i]);
		}
		BinaryHelper.WriteUInt16(val, ResolutionX);
		BinaryHelper.WriteUInt16(val, ResolutionY);
		BinaryHelper.WriteUInt16(val, PixelAccuracy);
		val.Write(Mirroring);
		val.Write(BottomLightPWM);
		val.Write(LightPWM);
		val.Write(Grayscale);
		val.Write(Distortion);
		val.Write(SupportDelayedExposure);
		BinaryHelper.WriteLayerNumber(val, TotalLayers);
		BinaryHelper.WriteUInt16(val, NumberOfParameters);
		BinaryHelper.WriteLayerNumber(val, EndLayerNumber);
		BinaryHelper.WriteInt32(val, LayerThickness);
		val.Write(NumberOfBottomLayers);
		// Integer division truncates. For example, 3005 is written as 300 and read back as 3000.
		BinaryHelper.WriteInt32(val, ExposureTime / 10);
		BinaryHelper.WriteInt32(val, ExposureTimeBottom / 10);
		BinaryHelper.WriteInt32(val, SupportDelayTime / 10);
		BinaryHelper.WriteInt32(val, SupportDelayTimeBottom / 10);
		val.Write(NumberOfTransitionLayers);
		val.Write(TransitionType);
		BinaryHelper.WriteInt32(val, TransitionLayerIntervalTimeDifference / 10);
		BinaryHelper.WriteInt32(val, TimeBeforeLift / 10);
		BinaryHelper.WriteInt32(val, TimeAfterLift / 10);
		BinaryHelper.WriteInt32(val, TimeAfterReturn / 10);
		// Multiplied by 1000 and cast to int. For example, 5.0 becomes 5000, and anything below
		// 0.001 becomes 0.
		BinaryHelper.WriteInt32(val, (int)(ZLiftDistanceBottom * 1000f));
		BinaryHelper.WriteInt32(val, (int)(ZLiftDistanceBottomTotal * 1000f));
		BinaryHelper.WriteInt32(val, (int)(ZLiftDistance * 1000f));
		BinaryHelper.WriteInt32(val, (int)(ZLiftDistanceTotal * 1000f));
		BinaryHelper.WriteInt32(val, (int)(ZLiftRetractDistanceBottom * 1000f));
		BinaryHelper.WriteInt32(val, (int)(ZLiftRetractDistanceBottomTotal * 1000f));
		BinaryHelper.WriteInt32(val, (int)(ZLiftRetractDistance * 1000f));
		BinaryHelper.WriteInt32(val, (int)(ZLiftRetractDistanceTotal * 1000f));
		val.Write(CurvatureType);
		// Each speed group is written as start, slow and fast speeds followed by its curvature
		// byte. There are four groups: bottom lift, lift, bottom retraction and retraction.
		BinaryHelper.WriteInt16(val, (short)BottomLiftSpeedStart);
		BinaryHelper.WriteInt16(val, (short)BottomLiftSpeedSlow);
		BinaryHelper.WriteInt16(val, (short)BottomLiftSpeedFast);
		val.Write(BottomLiftSpeedCurvature);
		BinaryHelper.WriteInt16(val, (short)LiftSpeedStart);
		BinaryHelper.WriteInt16(val, (short)LiftSpeedSlow);
		BinaryHelper.WriteInt16(val, (short)LiftSpeedFast);
		val.Write(LiftSpeedCurvature);
		BinaryHelper.WriteInt16(val, (short)BottomRetractionLiftSpeedStart);
		BinaryHelper.WriteInt16(val, (short)BottomRetractionLiftSpeedSlow);
		BinaryHelper.WriteInt16(val, (short)BottomRetractionLiftSpeedFast);
		val.Write(BottomRetractionLiftSpeedCurvature);
		BinaryHelper.WriteInt16(val, (short)RetractionLiftSpeedStart);
		BinaryHelper.WriteInt16(val, (short)RetractionLiftSpeedSlow);
		BinaryHelper.WriteInt16(val, (short)RetractionLiftSpeedFast);
		val.Write(RetractionLiftSpeedCurvature);
		// The four end speeds come after all four groups, each paired with its curvature byte, in
		// the order BottomLiftSpeedEnd, LiftSpeedEnd, RetractLiftSpeedEnd,
		// BottomRetractLiftSpeedEnd.
		BinaryHelper.WriteInt16(val, (short)BottomLiftSpeedEnd);
		val.Write(BottomLiftCurvatureEnd);
		BinaryHelper.WriteInt16(val, (short)LiftSpeedEnd);
		val.Write(LiftCurvatureEnd);
		BinaryHelper.WriteInt16(val, (short)RetractLiftSpeedEnd);
		val.Write(RetractLiftCurvatureEnd);
		BinaryHelper.WriteInt16(val, (short)BottomRetractLiftSpeedEnd);
		val.Write(BottomRetractLiftCurvatureEnd);
		// Divided by ten, then cast to short. A value whose tenth exceeds 32767 wraps under the
		// default unchecked cast.
		BinaryHelper.WriteInt16(val, (short)(BottomTimeBeforeLift / 10));
		BinaryHelper.WriteInt16(val, (short)(BottomTimeAfterLift / 10));
		BinaryHelper.WriteInt16(val, (short)(BottomTimeAfterReturn / 10));
		// Padding of NumberOfReserved zero bytes, which keeps ProtocolType at the position the
		// reader expects.
		for (int j = 0; j < NumberOfReserved; j++)
		{
			val.Write((byte)0);
		}
		val.Write(ProtocolType);
	}

	/// <summary>
	/// Parses the header written by WriteContent, rebuilds both the raw preview bytes and decoded
	/// preview bitmaps, and finally sizes the print volume from the resolution and pixel pitch.
	/// </summary>
	protected override void ReadContent(Stream stream)
	{
		BinaryReader val = new BinaryReader(stream);
		// HeaderLength is only stored here. Reading still proceeds sequentially rather than
		// seeking by it.
		HeaderLength = BinaryHelper.ReadUInt32(val);
		Version = BinaryHelper.ReadUInt16(val);
		ImageLogaritm = val.ReadByte();
		// Fresh arrays and lists replace any from earlier loads or from the machine constructor,
		// so reading twice does not append duplicate previews.
		LayerDataLengths = new int[imageSizes.Length];
		SetLayerImages(new List<byte[]>());
		SetPreviewImages(new List<SKBitmap>());
		for (int i = 0; i < imageSizes.Length; i++)
		{
			LayerDataLengths[i] = BinaryHelper.ReadInt32(val);
			// BinaryReader.ReadBytes returns fewer bytes than requested when the stream ends
			// early. A truncated file therefore yields a short image rather than an exception at
			// this point.
			GetLayerImages().Add(val.ReadBytes(LayerDataLengths[i]));
			// Decodes the run-length data at the fixed size for this slot and wraps the pixels in
			// a Bgra8888 bitmap of the same size. The dimensions come from imageSizes, not from
			// the file.
			SKBitmap item = BitmapHelpers.CreateBitmapFromBytes(PixelRunCodec.DecodeRle16RgbaBe(imageSizes[i].GetWidth(), imageSizes[i].GetHeight(), GetLayerImages()[i]), imageSizes[i].GetWidth(), imageSizes[i].GetHeight(), SKColorType.Bgra8888);
			GetPreviewImages().Add(item);
		}
		ResolutionX = BinaryHelper.ReadUInt16(val);
		ResolutionY = BinaryHelper.ReadUInt16(val);
		PixelAccuracy = BinaryHelper.ReadUInt16(val);
		Mirroring = val.ReadByte();
		BottomLightPWM = val.ReadByte();
		LightPWM = val.ReadByte();
		Grayscale = val.ReadByte();
		Distortion = val.ReadByte();
		SupportDelayedExposure = val.ReadByte();
		TotalLayers = BinaryHelper.ReadLayerNumber(val);
		NumberOfParameters = BinaryHelper.ReadUInt16(val);
		EndLayerNumber = BinaryHelper.ReadLayerNumber(val);
		LayerThickness = BinaryHelper.ReadInt32(val);
		NumberOfBottomLayers = val.ReadByte();
		// Reverses the write-time division, so a stored 300 becomes 3000 in memory.
		ExposureTime = 10 * BinaryHelper.ReadInt32(val);
		ExposureTimeBottom = 10 * BinaryHelper.ReadInt32(val);
		SupportDelayTime = 10 * BinaryHelper.ReadInt32(val);
		SupportDelayTimeBottom = 10 * BinaryHelper.ReadInt32(val);
		NumberOfTransitionLayers = val.ReadByte();
		TransitionType = val.ReadByte();
		TransitionLayerIntervalTimeDifference = 10 * BinaryHelper.ReadInt32(val);
		TimeBeforeLift = 10 * BinaryHelper.ReadInt32(val);
		TimeAfterLift = 10 * BinaryHelper.ReadInt32(val);
		TimeAfterReturn = 10 * BinaryHelper.ReadInt32(val);
		// Converts thousandths back to a float. For example, 5000 becomes 5.0.
		ZLiftDistanceBottom = (float)BinaryHelper.ReadInt32(val) / 1000f;
		ZLiftDistanceBottomTotal = (float)BinaryHelper.ReadInt32(val) / 1000f;
		ZLiftDistance = (float)BinaryHelper.ReadInt32(val) / 1000f;
		ZLiftDistanceTotal = (float)BinaryHelper.ReadInt32(val) / 1000f;
		ZLiftRetractDistanceBottom = (float)BinaryHelper.ReadInt32(val) / 1000f;
		ZLiftRetractDistanceBottomTotal = (float)BinaryHelper.ReadInt32(val) / 1000f;
		ZLiftRetractDistance = (float)BinaryHelper.ReadInt32(val) / 1000f;
		ZLiftRetractDistanceTotal = (float)BinaryHelper.ReadInt32(val) / 1000f;
		CurvatureType = val.ReadByte();
		// The Int16 speed is widened to float with no scaling, the inverse of the truncating cast
		// in WriteContent.
		BottomLiftSpeedStart = BinaryHelper.ReadInt16(val);
		BottomLiftSpeedSlow = BinaryHelper.ReadInt16(val);
		BottomLiftSpeedFast = BinaryHelper.ReadInt16(val);
		BottomLiftSpeedCurvature = val.ReadByte();
		LiftSpeedStart = BinaryHelper.ReadInt16(val);
		LiftSpeedSlow = BinaryHelper.ReadInt16(val);
		LiftSpeedFast = BinaryHelper.ReadInt16(val);
		LiftSpeedCurvature = val.ReadByte();
		BottomRetractionLiftSpeedStart = BinaryHelper.ReadInt16(val);
		BottomRetractionLiftSpeedSlow = BinaryHelper.ReadInt16(val);
		BottomRetractionLiftSpeedFast = BinaryHelper.ReadInt16(val);
		BottomRetractionLiftSpeedCurvature = val.ReadByte();
		RetractionLiftSpeedStart = BinaryHelper.ReadInt16(val);
		RetractionLiftSpeedSlow = BinaryHelper.ReadInt16(val);
		RetractionLiftSpeedFast = BinaryHelper.ReadInt16(val);
		RetractionLiftSpeedCurvature = val.ReadByte();
		BottomLiftSpeedEnd = BinaryHelper.ReadInt16(val);
		BottomLiftCurvatureEnd = val.ReadByte();
		LiftSpeedEnd = BinaryHelper.ReadInt16(val);
		LiftCurvatureEnd = val.ReadByte();
		RetractLiftSpeedEnd = BinaryHelper.ReadInt16(val);
		RetractLiftCurvatureEnd = val.ReadByte();
		BottomRetractLiftSpeedEnd = BinaryHelper.ReadInt16(val);
		BottomRetractLiftCurvatureEnd = val.ReadByte();
		// The bottom times are read as Int16 and then scaled by ten, matching the narrower width
		// used on write.
		BottomTimeBeforeLift = 10 * BinaryHelper.ReadInt16(val);
		BottomTimeAfterLift = 10 * BinaryHelper.ReadInt16(val);
		BottomTimeAfterReturn = 10 * BinaryHelper.ReadInt16(val);
		// Skips the padding using the in-memory NumberOfReserved, as the file does not record its
		// own count.
		for (int j = 0; j < NumberOfReserved; j++)
		{
			val.ReadByte();
		}
		ProtocolType = val.ReadByte();
		// For example, PixelAccuracy 5000 gives 5000 / 100 / 1000 = 0.05, so a ResolutionX of 1920
		// yields a width of 96.
		float num = (float)PixelAccuracy / 100f / 1000f;
		SetupPrintVolume((float)ResolutionX * num, (float)ResolutionY * num, ResolutionX, ResolutionY, TotalLayers);
	}

	/// <summary>
	/// Builds one layer from the stream and appends it to Layers. Its Z comes from LayerThickness,
	/// which ReadContent fills from the header, so the spacing reflects the file only after the
	/// header has been read.
	/// </summary>
	protected override void ReadLayer(Stream stream, int layerIndex)
	{
		// For example, LayerThickness 10000 gives a thickness of 0.1. Layer 3 then sits at 0.5 ×
		// 0.1 + 3 × 0.1 = 0.35, the middle of its slice.
		float num = (float)LayerThickness / 100000f;
		TerminatedBinaryBlock obj = new TerminatedBinaryBlock(layerIndex, (float)(0.5 * num + layerIndex * num), num, false);
		obj.Serialize(stream, this);
		Layers.Add((Layer)obj);
	}

	/// <summary>
	/// Converts generic layers into TerminatedBinaryBlock layers, keeping each one's Z, thickness
	/// and contours. An empty list adds nothing.
	/// </summary>
	public override void ImportLayers(List<Layer> layers)
	{
		foreach (Layer item in layers)
		{
			// True when at least one contour reports IsMerged, and passed to the block constructor
			// as its flag.
			bool hasMerged = Enumerable.Count(item.GetContours(), contour => contour.IsMerged()) > 0;
			// Using Layers.Count as the index makes imported layers continue numbering after any
			// layers already present rather than restarting at zero.
			TerminatedBinaryBlock val2 = new TerminatedBinaryBlock(Layers.Count, item.Z, item.Thickness, hasMerged);
			val2.SetContours(item.GetContours());
			Layers.Add((Layer)val2);
		}
	}

	/// <summary>
	/// Leaves every field at its declared default until ReadContent overwrites them from the file.
	/// </summary>
	public SliceFile(string filename)
		: base(filename)
	{
		SetDrawPrintImageConfig(false);
	}

	/// <summary>
	/// Fills every header field from the machine and profile, then encodes the preview bitmap at
	/// each size in imageSizes and counts those bytes into HeaderLength.
	/// </summary>
	public SliceFile(string filename, Machine machine, PrintProfile profile, SKBitmap preview, int layerCount, float height)
		: base(machine, profile, filename)
	{
		SetDrawPrintImageConfig(false);
		InitializeFileInfo(filename, ResourceStrings.GetString(1582403656));
		ResolutionX = (ushort)machine.PixelsX;
		ResolutionY = (ushort)machine.PixelsY;
		// The pixel size is scaled by 100 and truncated. For example, 50 becomes 5000, which
		// ReadContent turns back into 0.05.
		PixelAccuracy = (ushort)(machine.GetPixelSizeMicrons().X * 100f);
		// For example, FlipX false and FlipY true gives 0 | (1 << 1) = 2.
		Mirroring = Convert.ToByte((machine.FlipX ? 1 : 0) | ((machine.FlipY ? 1 : 0) << 1));
		BottomLightPWM = 255;
		LightPWM = 255;
		Grayscale = 0;
		Distortion = 0;
		SupportDelayedExposure = 0;
		TotalLayers = layerCount;
		NumberOfParameters = 1;
		// Last zero-based layer index. For example, 500 layers gives 499, and a layerCount of 0
		// gives -1.
		EndLayerNumber = TotalLayers - 1;
		// The profile value is scaled by 100 and truncated to int. ReadLayer later divides the
		// stored value by 100000 to get the layer spacing.
		LayerThickness = (int)(profile.LayerThickness * 100f);
		NumberOfBottomLayers = (byte)profile.ExposureNrOfBottomLayers;
		ExposureTime = profile.ExposureTime;
		ExposureTimeBottom = profile.ExposureTimeBottom;
		// These delay times are fixed at 3000 rather than taken from the profile.
		SupportDelayTime = 3000;
		SupportDelayTimeBottom = 3000;
		NumberOfTransitionLayers = (byte)profile.TransitionLayers;
		TransitionType = 0;
		TransitionLayerIntervalTimeDifference = 3000;
		TimeBeforeLift = profile.RestTimeBeforeLift;
		TimeAfterLift = profile.RestTimeAfterLift;
		TimeAfterReturn = profile.ExposureOffTimeBetweenLayers;
		ZLiftDistanceBottom = profile.ZLiftDistanceBottom;
		// Each total is the slow distance plus the fast distance. For example, 3 + 4 gives 7,
		// stored as 7000 by WriteContent.
		ZLiftDistanceBottomTotal = profile.ZLiftDistanceFastBottom + profile.ZLiftDistanceBottom;
		ZLiftDistance = profile.ZLiftDistance;
		ZLiftDistanceTotal = profile.ZLiftDistance + profile.ZLiftDistanceFast;
		ZLiftRetractDistanceBottom = profile.ZLiftDistanceRetractSlowBottom;
		ZLiftRetractDistanceBottomTotal = profile.ZLiftDistanceRetractSlowBottom + profile.ZLiftDistanceRetractFastBottom;
		ZLiftRetractDistance = profile.ZLiftDistanceRetractSlow;
		ZLiftRetractDistanceTotal = profile.ZLiftDistanceRetractSlow + profile.ZLiftDistanceRetractFast;
		CurvatureType = 0;
		// Within each group, start, slow and end get the profile's slow speed, and only the fast
		// entry uses the profile's fast speed.
		BottomLiftSpeedStart = profile.ZLiftSpeedBottom;
		BottomLiftSpeedSlow = profile.ZLiftSpeedBottom;
		BottomLiftSpeedFast = profile.ZLiftSpeedFastBottom;
		BottomLiftSpeedEnd = profile.ZLiftSpeedBottom;
		// Every curvature byte is set to 5, the same value as the field defaults.
		BottomLiftSpeedCurvature = 5;
		BottomLiftCurvatureEnd = 5;
		LiftSpeedStart = profile.ZLiftSpeed;
		LiftSpeedSlow = profile.ZLiftSpeed;
		LiftSpeedFast = profile.ZLiftSpeedFast;
		LiftSpeedEnd = profile.ZLiftSpeed;
		LiftSpeedCurvature = 5;
		LiftCurvatureEnd = 5;
		// For the retraction groups, RetractLiftSpeedEnd takes the bottom retract speed and
		// BottomRetractLiftSpeedEnd the normal retract speed. In file order, the four end speeds
		// therefore repeat the start speeds of the four groups.
		BottomRetractionLiftSpeedStart = profile.ZLiftSpeedRetractBottom;
		BottomRetractionLiftSpeedSlow = profile.ZLiftSpeedRetractBottom;
		BottomRetractionLiftSpeedFast = profile.ZLiftSpeedRetractFastBottom;
		RetractLiftSpeedEnd = profile.ZLiftSpeedRetractBottom;
		BottomRetractionLiftSpeedCurvature = 5;
		RetractLiftCurvatureEnd = 5;
		RetractionLiftSpeedStart = profile.ZLiftSpeedRetract;
		RetractionLiftSpeedSlow = profile.ZLiftSpeedRetract;
		RetractionLiftSpeedFast = profile.ZLiftSpeedRetractFast;
		BottomRetractLiftSpeedEnd = profile.ZLiftSpeedRetract;
		RetractionLiftSpeedCurvature = 5;
		BottomRetractLiftCurvatureEnd = 5;
		BottomTimeBeforeLift = profile.RestTimeBeforeLiftBottom;
		BottomTimeAfterLift = profile.RestTimeAfterLiftBottom;
		BottomTimeAfterReturn = profile.ExposureOffTimeBetweenLayersBottom;
		// Two padding bytes are written before ProtocolType, and ReadContent skips the same
		// number.
		NumberOfReserved = 2;
		ProtocolType = 0;
		// Starts at 145, and the loop below adds each encoded preview's byte count.
		HeaderLength = 145u;
		for (int i = 0; i < imageSizes.Length; i++)
		{
			LayerSize size = imageSizes[i];
			// The resized copy is disposed once it has been encoded. The caller's preview bitmap
			// is left untouched.
			using (SKBitmap val = BitmapHelpers.ResizeBitmap(preview, size.GetWidth(), size.GetHeight()))
			{
				// The encoded bytes and their length are stored at the same index, which keeps the
				// length field written by WriteContent consistent with the data that follows it.
				byte[] array = PixelRunCodec.EncodeRgb555Rle(BitmapHelpers.GetPixelBytes(val, false), false, true);
				LayerDataLengths[i] = array.Length;
				GetLayerImages().Add(array);
				// For example, previews encoding to 1000, 2000, 1500 and 4000 bytes give
				// HeaderLength = 145 + 8500 = 8645.
				HeaderLength += (uint)LayerDataLengths[i];
			}
		}
	}

	private uint headerLength;

	private byte mirroring;

	private byte grayscale;

	private byte distortion;

	private byte supportDelayedExposure;

	private int totalLayers;

	private int endLayerNumber;

	private byte numberOfBottomLayers;

	private byte numberOfTransitionLayers;

	private byte transitionType;

	private byte curvatureType;

	private byte protocolType;

	private ushort version = 4;

	private byte imageLogaritm = 2;

	/// <summary>
	/// Public and sized to four, one entry per imageSizes slot. WriteContent writes these values as
	/// the preview length fields, and ReadContent replaces the array when it loads.
	/// </summary>
	public int[] LayerDataLengths = new int[4];

	private List<byte[]> layerImages = new List<byte[]>();

	/// <summary>
	/// The defaults from here down stay in effect for an instance built from a filename until
	/// ReadContent overwrites them.
	/// </summary>
	private ushort resolutionX = 1920;

	private ushort resolutionY = 1080;

	private ushort pixelAccuracy = 10000;

	private byte bottomLightPwm = byte.MaxValue;

	private byte lightPwm = byte.MaxValue;

	private ushort numberOfParameters = 1;

	/// <summary>
	/// A default of 10000 gives ReadLayer a layer spacing of 0.1.
	/// </summary>
	private int layerThickness = 10000;

	private int exposureTime = 3000;

	private int exposureTimeBottom = 10000;

	private int supportDelayTime = 3000;

	private int supportDelayTimeBottom = 3000;

	private int transitionLayerIntervalTimeDifference = 3000;

	private int timeBeforeLift = 3000;

	private int timeAfterLift = 3000;

	private int timeAfterReturn = 3000;

	private float zLiftDistanceBottom = 5f;

	private float zLiftDistanceBottomTotal = 5f;

	private float zLiftDistance = 5f;

	private float zLiftDistanceTotal = 5f;

	private float zLiftRetractDistanceBottom = 5f;

	private float zLiftRetractDistanceBottomTotal = 5f;

	private float zLiftRetractDistance = 5f;

	private float zLiftRetractDistanceTotal = 5f;

	private float bottomLiftSpeedStart = 7f;

	private float bottomLiftSpeedSlow = 10f;

	private float bottomLiftSpeedFast = 10f;

	private float bottomLiftSpeedEnd = 7f;

	private byte bottomLiftSpeedCurvature = 5;

	private byte bottomLiftCurvatureEnd = 5;

	private float liftSpeedStart = 7f;

	private float liftSpeedSlow = 10f;

	private float liftSpeedFast = 10f;

	private float liftSpeedEnd = 7f;

	private byte liftSpeedCurvature = 5;

	private byte liftCurvatureEnd = 5;

	private float bottomRetractionLiftSpeedStart = 7f;

	private float bottomRetractionLiftSpeedSlow = 10f;

	private float bottomRetractionLiftSpeedFast = 10f;

	private float retractLiftSpeedEnd = 7f;

	private byte bottomRetractionLiftSpeedCurvature = 5;

	private byte retractLiftCurvatureEnd = 5;

	private float retractionLiftSpeedStart = 7f;

	private float retractionLiftSpeedSlow = 10f;

	private float retractionLiftSpeedFast = 10f;

	private float bottomRetractLiftSpeedEnd = 7f;

	private byte retractionLiftSpeedCurvature = 5;

	private byte bottomRetractLiftCurvatureEnd = 5;

	private int bottomTimeBeforeLift = 3000;

	private int bottomTimeAfterLift = 3000;

	private int bottomTimeAfterReturn = 3000;

	/// <summary>
	/// Two padding bytes by default, matching the value the machine constructor sets.
	/// </summary>
	private ushort numberOfReserved = 2;

	/// <summary>
	/// Shared by every instance. The four sizes fix both the decode dimensions on read and the
	/// resize targets on build, and LayerDataLengths and the preview loops assume exactly this many
	/// entries.
	/// </summary>
	private static LayerSize[] imageSizes = new LayerSize[4]
	{
		new LayerSize(148, 80),
		new LayerSize(300, 140),
		new LayerSize(208, 116),
		new LayerSize(404, 240)
	};
}
