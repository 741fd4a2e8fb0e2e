using System;
using System.Collections.Generic;
using System.IO;

internal sealed class PngImageFormat : RasterLayer
{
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
    LayerWriter writer = (LayerWriter) a;
    return new PngImageWriter(a.amci(), a.amco(), writer.GetMaxEntries(), false);
  }

  /// <summary>
  /// Stores the stream's bytes unchanged as the encoded image.
  /// </summary>
  public override void __n4b141bfbf220d0f8babc0578(Stream a, ElementContext d)
  {
    using (MemoryStream memoryStream = new MemoryStream())
    {
      a.CopyTo(memoryStream);
      this.SetImageData(memoryStream.ToArray());
    }
  }

  public override void Deserialize(Stream a, ElementContext d) => a.Write(this.GetImageData(), 0, this.GetImageData().Length);

  /// <summary>
  /// Returns a width × height byte buffer with one byte per pixel, row-major. Rows are copied only
  /// when GetMaxEntries() is 8; for any other value the buffer keeps whatever it held, all zeros if
  /// newly made. Example: 100 columns at 8 gives 100-byte rows, and row 3 lands at offset 300.
  /// </summary>
  public override byte[] ProcessBytes(ElementContext a, byte[] d = null)
  {
    LayerWriter writer = (LayerWriter) a;
    using (MemoryStream memoryStream = new MemoryStream(this.GetImageData()))
    {
      Hjg.Pngcs.PngReader pngReader = new Hjg.Pngcs.PngReader(memoryStream);
      Hjg.Pngcs.ImageInfo imgInfo = pngReader.ImgInfo;
      int cols = imgInfo.Cols;
      int rows = imgInfo.Rows;
      int bitspPixel = imgInfo.BitspPixel;
      // A caller-supplied buffer is reused and must hold at least amci().acce × amci().Second
      // bytes.
      if (d == null)
        d = new byte[writer.amci().acce * writer.amci().Second];
      byte[] numArray = new byte[writer.GetMaxEntries() / 8 * cols];
      for (int row = 0; row < rows; ++row)
      {
        pngReader.ReadRowByte(numArray, row);
        if (writer.GetMaxEntries() == 8)
          Array.Copy(numArray, 0, d, row * cols, numArray.Length);
      }
      pngReader.End();
      return d;
    }
  }

  /// <summary>
  /// Encodes the layer as 8-bit grayscale PNG with no alpha and no palette. The input must hold
  /// width × height bytes row by row, or Array.Copy throws. Example: 100 × 50 needs 5000 bytes.
  /// </summary>
  public override void __n3c4c415c721bcf92795abbe7(byte[] a, ElementContext d)
  {
    LayerWriter writer = (LayerWriter) d;
    int width = writer.amci().acce;
    int height = writer.amci().Second;
    using (MemoryStream memoryStream = new MemoryStream())
    {
      Hjg.Pngcs.PngWriter pngWriter = new Hjg.Pngcs.PngWriter(memoryStream, new Hjg.Pngcs.ImageInfo(width, height, 8, false, true, false));
      byte[] buffer = new byte[writer.GetMaxEntries() / 8 * width];
      for (int index = 0; index < height; ++index)
      {
        Array.Copy(a, index * width, buffer, 0, buffer.Length);
        pngWriter.WriteRowByte(buffer, index);
      }
      pngWriter.End();
      this.SetImageData(memoryStream.ToArray());
    }
  }

  /// <summary>
  /// The size comes from the selected machine, and the pixel dimensions come from the PNG header
  /// alone.
  /// </summary>
  public override Tuple<Vector2, IntPair> GetPositionAndSize(ElementContext a)
  {
    _ = (SliceDocument) a;
    using (MemoryStream input = new MemoryStream(this.GetImageData()))
    {
      Hjg.Pngcs.ImageInfo imgInfo = new Hjg.Pngcs.PngReader(input).ImgInfo;
      int width = imgInfo.Cols;
      int height = imgInfo.Rows;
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

  public override string __n2f613f4dfeabb1b45565e8fc() => ResourceStrings2.mmd() + this.GetFormattedHeaderText();

  protected override void OnChanged(EventArgs a)
  {
    base.OnChanged(a);
    this.callbacks = new CommandCallbacks(new Action(this.Deactivate), new Action(this.JoinCurves));
    // The command becomes visible only if SetTool accepts the callbacks.
    if (!AppSettings.SetTool(this.callbacks, false))
      return;
    this.IsVisible(true);
  }

  public void JoinCurves()
  {
    // Resets the tool before the meshes are read from the callbacks.
    AppSettings.ResetTool();
    SupportBatch batch = new SupportBatch();
    foreach (SupportMesh mesh in this.callbacks.yjq)
    {
      SliceLayer element = new SliceLayer(mesh.Model, mesh.Scale, mesh.Facets);
      batch.agyh(element);
    }
    // The undo stack receives the batch only when agyg() returns true.
    if (!batch.agyg())
      return;
    AppSettings.UndoStack.isr(batch, false);
  }

  public void Deactivate() => this.IsVisible(false);
}

[ImageAttribute("Open", SettingsPage.File, "Open a file of any of the aviable types. This clears the build platform with any current work.", 0)]
internal sealed class OpenFileCommand : CommandBase
{
  public OpenFileCommand()
    : base(ResourceStrings.GetString(1582518621))
  {
    this.SetLabel(ResourceStrings.GetString(1582531467));
    this.SetTooltip(ResourceStrings.GetString(1582531467));
    this.SetItemType(typeof (PolygonPainter));
    this.__n09ccaa8d69285215973080cb(FCore.fservices.KeyService.FKey.F1 | FCore.fservices.KeyService.FKey.F3 | FCore.fservices.KeyService.FKey.F7 | FCore.fservices.KeyService.FKey.A | FCore.fservices.KeyService.FKey.Control);
    this.SetIsLoaded(true);
    this.SetIndex(1);
    this.SetCategory(ResourceStrings2.mes());
  }

  public override string Code() => ResourceStrings2.mes();

  public override string __n2f613f4dfeabb1b45565e8fc() => ResourceStrings2.mes();

  protected override void OnChanged(EventArgs a)
  {
    base.OnChanged(a);
    // When iso() reports zero, files open without asking.
    if (AppSettings.UndoStack.iso() == 0)
    {
      this.OpenFiles(false, false);
      return;
    }
    bool? nullable = AppHost.ajqe().__n8d05bf96465b23e77b15ecd4(ResourceStrings2.mot(), ResourceStrings2.moo());
    bool? flag = nullable;
    // A null answer means the dialog was dismissed, and nothing happens.
    if (!flag.HasValue)
      return;
    // A true answer runs qnz and does not open files.
    if (flag.GetValueOrDefault())
    {
      CommandRegistry.adkn.qnz(false, true);
      return;
    }
    flag = nullable;
    bool flag1 = false;
    if (!(flag.GetValueOrDefault() == flag1 & flag.HasValue))
      return;
    this.OpenFiles(false, false);
  }

  public void OpenFiles(bool a, bool d)
  {
    using (ProfileFileDialog dialog = AppHost.ajpf.__n9fb38ac9727929f0677769e7())
    {
      if (!dialog.__na237b08343d77cf55d1a1ba0(AppHost.ajra(), true, true, a ? ResourceStrings2.lno() : ResourceStrings2.mes(), AppSettings.GetSettings().OpenDialogFilterIndex))
        return;
      // Saves the chosen filter index so the next dialog starts on it.
      AppSettings.GetSettings().OpenDialogFilterIndex = dialog.__nd699319c777848b4bac13c2d();
      // The workspace is cleared only when replacing work and at least one file was chosen. It is
      // cleared before any file loads.
      if (!a && dialog.__n4ae1e1a3da472931d6f69e37().Length != 0)
        FileWorkflow.ResetWorkspace();
      string[] files = dialog.__n4ae1e1a3da472931d6f69e37();
      // While afjg is set, paths without afji open first and paths with it open after. The a and d
      // flags are not passed on here. Clearing afjg afterwards limits this ordering to a single
      // open.
      if (CommandRegistry.adkj.afjg)
      {
        List<string> stringList1 = new List<string>();
        List<string> stringList2 = new List<string>();
        foreach (string path in files)
        {
          if (path.Contains(CommandRegistry.adkj.afji))
            stringList2.Add(path);
          else
            stringList1.Add(path);
        }
        foreach (string path in stringList1)
          FileWorkflow.OpenFile(path, false, false, false, false, null);
        foreach (string path in stringList2)
          FileWorkflow.OpenFile(path, false, false, false, false, null);
        CommandRegistry.adkj.afjg = false;
      }
      else
      {
        foreach (string path in files)
          FileWorkflow.OpenFile(path, false, false, a, d, null);
      }
    }
  }

  public CommandResult OpenPath(PathSettings a)
  {
    // A missing path reports Error. Otherwise the call returns BackgroundWorkStarted once the open
    // has been started.
    if (string.IsNullOrEmpty(a.Path) || a.Path.Length == 0)
    {
      AppHost.ajse(ResourceStrings.GetString(1582374381));
      return CommandResult.Error;
    }
    FileWorkflow.OpenFile(a.Path, false, false, false, false, null);
    return CommandResult.BackgroundWorkStarted;
  }

  public override CommandResult OpenPath(params string[] a)
  {
    PathSettings a1 = new PathSettings();
    // Arguments that fail to parse give InvalidArguments without opening anything.
    return a1.__ndaa998afc9fc027477681189(a) ? this.OpenPath(a1) : CommandResult.InvalidArguments;
  }

  public override void Commit()
  {
    PathSettings settings = new PathSettings();
    AppHost.ajse(this.__n8489a3e36a4dced3fe05c84d().Replace(ResourceStrings.GetString(1582527902), string.Empty) + ResourceStrings.GetString(1582503020) + settings.kgs());
  }
}
