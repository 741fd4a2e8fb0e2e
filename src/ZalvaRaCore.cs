/*
 * Stores a layer's image as PNG bytes and converts it to and from a raw 8-bit pixel buffer sized
 * by the job's image size. ReadRecord loads the PNG bytes from a stream, ProcessBytes decodes them
 * row by row into a buffer, EncodePixels re-encodes a buffer, and Deserialize writes the stored
 * bytes out again. The join command installs its callbacks as the active tool, then turns each
 * picked curve into a SliceLayer and pushes them as one undo step.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed partial class PngImageFormat : RasterLayer
{
  public PngImageFormat(int index, float height, float thickness, string name = null) : base(index, height, thickness, name)
  {
  }

  private byte[] dataBytes;
  private byte[] auxBytes;
  private bool hasAlpha;
  private bool isInterlaced;

  public byte[] GetDataBytes() => this.dataBytes;

  public void SetDataBytes(byte[] a) => this.dataBytes = a;

  public byte[] GetAuxBytes() => this.auxBytes;

  public void SetAuxBytes(byte[] a) => this.auxBytes = a;

  public bool GetHasAlpha() => this.hasAlpha;

  public void SetHasAlpha(bool a) => this.hasAlpha = a;

  public bool GetIsInterlaced() => this.isInterlaced;

  public void SetIsInterlaced(bool a) => this.isInterlaced = a;

  public override string ReplaceTokens(string a, DataOptions d)
  {
    string str = a;
    DataOptions options = d;
    return base.ReplaceTokens(str, options) + ResourceStrings.GetString(1582502960);
  }

  protected override ILayerData CreateOutput(ElementContext a, ChunkHeader d)
  {
    RavPrintJob writer = (RavPrintJob) a;
    // The cast throws InvalidCastException unless the context is a RavPrintJob, which supplies the
    // entry count for the writer.
    return new PngImageWriter(a.GetImageSize(), a.GetPixelPitch(), writer.GetMaxEntries(), false);
  }

  public override void ReadRecord(Stream a, ElementContext d)
  {
    using (MemoryStream memoryStream = new MemoryStream())
    {
      a.CopyTo(memoryStream);
      this.SetImageData(memoryStream.ToArray());
    }
  }

  public override void Deserialize(Stream a, ElementContext d) => a.Write(this.GetImageData(), 0, this.GetImageData().Length);

  public override byte[] ProcessBytes(ElementContext a, byte[] d = null)
  {
    RavPrintJob writer = (RavPrintJob) a;
    using (MemoryStream memoryStream = new MemoryStream(this.GetImageData()))
    {
      Hjg.Pngcs.PngReader pngReader = new Hjg.Pngcs.PngReader(memoryStream);
      Hjg.Pngcs.ImageInfo imgInfo = pngReader.ImgInfo;
      int cols = imgInfo.Cols;
      int rows = imgInfo.Rows;
      int bitspPixel = imgInfo.BitspPixel;
      // A caller-supplied buffer is reused and must hold at least GetImageSize().Width × GetImageSize().Second
      // bytes.
      if (d == null)
        d = new byte[writer.GetImageSize().Width * writer.GetImageSize().Second];
      // One row holds GetMaxEntries()/8 bytes per column with integer division, so 8 gives 1 byte
      // per column and 100 columns give 100 bytes. Any value below 8 gives an empty row.
      byte[] numArray = new byte[writer.GetMaxEntries() / 8 * cols];
      for (int row = 0; row < rows; ++row)
      {
        pngReader.ReadRowByte(numArray, row);
        // Every row is read, but rows are copied into the buffer only when GetMaxEntries() is 8.
        // Row r lands at offset r × cols, so row 3 of a 100-column image starts at 300. This
        // assumes the buffer's row stride equals the PNG width.
        if (writer.GetMaxEntries() == 8)
          Array.Copy(numArray, 0, d, row * cols, numArray.Length);
      }
      pngReader.End();
      return d;
    }
  }

  public override void EncodePixels(byte[] a, ElementContext d)
  {
    RavPrintJob writer = (RavPrintJob) d;
    int width = writer.GetImageSize().Width;
    int height = writer.GetImageSize().Second;
    using (MemoryStream memoryStream = new MemoryStream())
    {
      // The image is written as 8-bit grayscale with no alpha and no palette, at the job's width
      // and height.
      Hjg.Pngcs.PngWriter pngWriter = new Hjg.Pngcs.PngWriter(memoryStream, new Hjg.Pngcs.ImageInfo(width, height, 8, false, true, false));
      byte[] buffer = new byte[writer.GetMaxEntries() / 8 * width];
      for (int index = 0; index < height; ++index)
      {
        // The source is read at index × width, so it must hold at least height × width bytes when
        // each row is width bytes.
        Array.Copy(a, index * width, buffer, 0, buffer.Length);
        pngWriter.WriteRowByte(buffer, index);
      }
      pngWriter.End();
      // The encoded PNG replaces the stored image data.
      this.SetImageData(memoryStream.ToArray());
    }
  }

  public override Tuple<Vector2, IntPair> GetPositionAndSize(ElementContext a)
  {
    // The result of the cast is discarded. It only makes the call throw when the context is not a
    // SliceDocument.
    _ = (SliceDocument) a;
    using (MemoryStream input = new MemoryStream(this.GetImageData()))
    {
      Hjg.Pngcs.ImageInfo imgInfo = new Hjg.Pngcs.PngReader(input).ImgInfo;
      int width = imgInfo.Cols;
      int height = imgInfo.Rows;
      // The position comes from the selected machine's SizeX and SizeY, while the size is the PNG
      // header's columns and rows.
      return new Tuple<Vector2, IntPair>(new Vector2(AppSettings.GetSelectedMachine().SizeX, AppSettings.GetSelectedMachine().SizeY), new IntPair(width, height));
    }
  }
}

[ImageAttribute(SettingsPage.SliceCurves, "\r\n        This command allows you to join slice curves to one part. If you have sliced parts like SLC,CLI,SVG this can be used to manipulate the sliced curves. \r\n", 0)]
internal sealed class JoinSliceCurvesCommand2 : CommandBase
{
  private CommandCallbacks callbacks;

  public JoinSliceCurvesCommand2()
    : base(ResourceStrings.GetString(1582520550))
  {
    this.SetLabel(ResourceStrings.GetString(1582438645));
    this.SetTooltip(ResourceStrings.GetString(1582438557));
    this.DefaultSize = 1186;
    this.SetCategory(ResourceStrings2.mvt());
    this.SetItemType(typeof (GridPainter));
  }

  public override string Code() => ResourceStrings2.mmc() + this.GetHeaderText();

  public override string GetDescriptionText() => ResourceStrings2.mmd() + this.GetFormattedHeaderText();

  protected override void OnChanged(EventArgs a)
  {
    base.OnChanged(a);
    // The callbacks are rebuilt on each change, so PickedCurves always refers to the latest tool
    // session.
    this.callbacks = new CommandCallbacks(new Action(this.Deactivate), new Action(this.JoinCurves));
    // When SetTool returns false, the command's visibility is left unchanged.
    if (!AppSettings.SetTool(this.callbacks, false))
      return;
    this.IsVisible(true);
  }

  public void JoinCurves()
  {
    // The tool is reset before the picked curves are read from the callbacks.
    AppSettings.ResetTool();
    SupportBatch batch = new SupportBatch();
    foreach (SupportMesh mesh in this.callbacks.PickedCurves)
    {
      // Each picked mesh yields one SliceLayer built from its Model, Scale and Facets.
      SliceLayer element = new SliceLayer(mesh.Model, mesh.Scale, mesh.Facets);
      batch.Add(element);
    }
    // The undo stack receives the batch only when HasAny() returns true.
    if (!batch.HasAny())
      return;
    AppSettings.UndoStack.AddStep(batch, false);
  }

  public void Deactivate() => this.IsVisible(false);
}

