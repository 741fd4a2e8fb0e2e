using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

[ImageAttribute(".slc", SettingsPage.Open, "\n      (Slice file). A binary file consisting of 2D Curves at different Z levels. Can be converted to PNG slices after import or alternatively it can be converted to a mesh.\n    ", 0)]
internal sealed class SlcModelImporter : ModelImporter
{
  private bool convertToMesh;
  private bool surfaceOption;
  private float surfaceTolerance;
  private bool keepSlices;
  private bool optimizeMesh = true;
  private int optimizeThreshold = 80;
  private bool splitParts;

  public SlcModelImporter(CommandCallback commandCallback, LogCallback logCallback, string filePath, bool convertToMesh, float surfaceTolerance, bool keepSlices, bool optimizeMesh, int optimizeThreshold, bool surfaceOption, bool splitParts)
    : base(commandCallback, logCallback, filePath)
  {
    this.convertToMesh = convertToMesh;
    this.surfaceTolerance = surfaceTolerance;
    this.keepSlices = keepSlices;
    this.optimizeMesh = optimizeMesh;
    this.optimizeThreshold = optimizeThreshold;
    this.scaleOnImport = false;
    this.autoArrangeParts = false;
    this.surfaceOption = surfaceOption;
    this.splitParts = splitParts;
  }

  protected override void Execute()
  {
    using (Stream input = File.OpenRead(this.GetFilePath()))
      this.ParseStream(input);
  }

  /// <summary>
  /// Reads a text header, skips 256 bytes, reads a one-byte-counted table, then reads layers up to
  /// the end marker. A stream that ends early throws from BinaryReader.
  /// </summary>
  public void ParseStream(Stream stream)
  {
    SlcDocument info = new SlcDocument(this.GetFileName());
    using (BinaryReader binaryReader = new BinaryReader(stream))
    {
      List<string> headerLines = new List<string>();
      bool headerDone = false;
      while (!headerDone)
      {
        List<byte> lineBytes = new List<byte>();
        bool lineDone = false;
        while (!lineDone)
        {
          byte value = binaryReader.ReadByte();
          // Byte 26 ends the header only at the start of a line. Inside a line it is kept as text.
          if (value == (byte) 26 && lineBytes.Count == 0)
          {
            headerDone = true;
            lineDone = true;
          }
          else
          {
            lineBytes.Add(value);
            // A line ends at CR LF (13, 10). Both bytes are stripped before decoding.
            if (lineBytes.Count > 1 && (int) lineBytes[lineBytes.Count - 2] == 13 && (int) lineBytes[lineBytes.Count - 1] == 10)
            {
              lineDone = true;
              lineBytes.RemoveAt(lineBytes.Count - 1);
              lineBytes.RemoveAt(lineBytes.Count - 1);
              headerLines.Add(Encoding.Default.GetString(lineBytes.ToArray()));
              lineBytes.Clear();
            }
          }
        }
      }
      info.SetObjectNames(headerLines);
      float scale = 1f;
      foreach (string str in headerLines)
      {
        // If any header line contains this text, every coordinate read below, z included, is
        // multiplied by 25.4. Otherwise the factor is 1.
        if (str.ToLower().Contains(ResourceStrings.GetString(1582409972)))
          scale = 25.4f;
      }
      binaryReader.ReadBytes(256);
      int itemCount = (int) binaryReader.ReadByte();
      for (int index = 0; index < itemCount; ++index)
        info.GetObjectItems().Add(new ObjectReference(binaryReader.ReadSingle() * scale, binaryReader.ReadSingle() * scale, binaryReader.ReadSingle() * scale, binaryReader.ReadSingle() * scale));
      if (info.GetObjectItems().Count > 0)
        info.SetScaleValue(info.GetObjectItems().First<ObjectReference>().GetTop() * 1000f);
      int steps = 400;
      string s = info.GetObjectNames().Where<string>(name => name.ToLower().Contains(ResourceStrings.GetString(1582409927))).FirstOrDefault<string>();
      if (!string.IsNullOrEmpty(s))
      {
        string[] strArray = s.ToLower().Split(new string[1]
        {
          ResourceStrings.GetString(1582409927)
        }, StringSplitOptions.RemoveEmptyEntries).Last<string>().Split(new string[1]
        {
          ResourceStrings.GetString(1582508260)
        }, StringSplitOptions.RemoveEmptyEntries);
        float minZ;
        float maxZ;
        if (strArray.Length >= 6 && float.TryParse(strArray[4].Replace(ResourceStrings.GetString(1582409956), string.Empty).Trim(), out minZ) && float.TryParse(strArray[5].Replace(ResourceStrings.GetString(1582409956), string.Empty).Trim(), out maxZ))
          steps = (int) (1000f * (maxZ - minZ) / info.GetScaleValue());
      }
      bool endReached = false;
      int layerIndex = 0;
      SortedDictionary<float, List<Vector2[]>> sortedDictionary = new SortedDictionary<float, List<Vector2[]>>();
      int pointCount = 0;
      while (!endReached)
      {
        float z = binaryReader.ReadSingle() * scale;
        uint contourCount = binaryReader.ReadUInt32();
        // A contour count of 0xFFFFFFFF marks the end. Its z was read, but no layer is added.
        if (contourCount == uint.MaxValue)
        {
          endReached = true;
          break;
        }
        ++layerIndex;
        ProgressReporter.Log(layerIndex, steps, ResourceStrings2.ReadingLayersText());
        List<Vector2[]> contours = new List<Vector2[]>();
        for (int index1 = 0; index1 < contourCount; ++index1)
        {
          uint vertexCount = binaryReader.ReadUInt32();
          Stream baseStream = binaryReader.BaseStream;
          // Before allocating, this rejects a count of zero or one above int.MaxValue. On seekable
          // streams it also rejects a count needing more bytes than remain, at 8 per vertex.
          if (vertexCount == 0U || vertexCount > (uint) int.MaxValue || baseStream.CanSeek && (long) vertexCount * 8L > baseStream.Length - baseStream.Position)
            throw new InvalidDataException();
          binaryReader.ReadUInt32();
          // The last vertex is read after the loop and dropped, so a contour keeps vertexCount - 1
          // points. A count of 1 gives an empty contour.
          Vector2[] contour = new Vector2[(int) vertexCount - 1];
          for (int index2 = 0; index2 < (int) vertexCount - 1; ++index2)
          {
            float x = binaryReader.ReadSingle() * scale;
            float y = binaryReader.ReadSingle() * scale;
            contour[index2].X = x;
            contour[index2].Y = y;
            ++pointCount;
          }
          binaryReader.ReadSingle();
          binaryReader.ReadSingle();
          contours.Add(contour);
        }
        // Layers come out in ascending z whatever the file order. Layers with exactly equal z are
        // merged into one contour list.
        if (!sortedDictionary.ContainsKey(z))
          sortedDictionary.Add(z, contours);
        else
          sortedDictionary[z].AddRange(contours);
      }
      List<SlcDocument> slices = new List<SlcDocument>();
      CurveGroup curveGroup = new CurveGroup(pointCount);
      curveGroup.SetLayers(sortedDictionary);
      curveGroup.ComputeBounds();
      info.GetMeshes().Add((Mesh) curveGroup);
      slices.Add(info);
      Stopwatch stopwatch = new Stopwatch();
      stopwatch.Start();
      // Splitting replaces the whole-file document with one document per group. Only this step is
      // timed.
      if (this.splitParts)
      {
        slices.Clear();
        List<CurveGroup> curveGroups = CurveGroup.SplitIntoGroups(curveGroup, null);
        int partIndex = 1;
        foreach (CurveGroup part in curveGroups)
        {
          SlcDocument partDocument = new SlcDocument(this.GetFileName().Replace(ResourceStrings.GetString(1582508414), string.Empty) + ResourceStrings.GetString(1582508459) + partIndex.ToString() + ResourceStrings.GetString(1582508414));
          partDocument.SetObjectNames(info.GetObjectNames().ToList<string>());
          partDocument.SetScaleValue(info.GetScaleValue());
          partDocument.GetMeshes().Add((Mesh) part);
          slices.Add(partDocument);
          ++partIndex;
        }
      }
      stopwatch.Stop();
      DebugDrawing.LogDebugTiming(ResourceStrings.GetString(1582409884), stopwatch);
      if (this.convertToMesh)
      {
        foreach (SlcDocument slice in slices)
        {
          // This cast relies on the curve group being the first child, as added above.
          CurveGroup sliceCurves = (CurveGroup) slice.GetMeshes().First<Mesh>();
          SurfaceBuilder converter = new SurfaceBuilder(slice.Name, sliceCurves, true, this.surfaceTolerance, this.surfaceOption);
          converter.Build();
          Mesh pieces = converter.ToMesh();
          if (this.optimizeMesh)
          {
            MeshEdgeFlipOptimizer optimizer = new MeshEdgeFlipOptimizer(null, null, new List<RenderContext>(), this.optimizeThreshold, true);
            pieces = optimizer.OptimizeMesh(pieces, this.optimizeThreshold, true, new Func<bool>(this.IsCancelled));
          }
          RenderContext objectBase = new RenderContext(slice.Name + ResourceStrings.GetString(1582375827));
          objectBase.GetMeshes().Add(pieces);
          this.importedObjects.Add(objectBase);
          if (this.keepSlices)
            this.importedObjects.Add((RenderContext) slice);
        }
      }
      else
        this.importedObjects.AddRange((IEnumerable<RenderContext>) slices);
    }
  }

  public override void QueueImportedObject(RenderContext item)
  {
    // Only slice documents are checked, so mesh objects skip this. A scale value of 0.05 against
    // 0.1 differs by more than 0.01 and prompts.
    if (item is SlcDocument document && Math.Abs(document.GetScaleValue() - AppSettings.GetPrintProfile().LayerThickness) > 0.01f)
    {
      string str = string.Format(ResourceStrings2.LayerThicknessMismatchFormat(), (object) document.GetScaleValue(), (object) AppSettings.GetPrintProfile().LayerThickness);
      if (AppHost.GetDialogs().Confirm(str, ResourceStrings2.LayerThicknessTitle()))
      {
        AppSettings.GetPrintProfile().LayerThickness = document.GetScaleValue();
        ProjectActions.SaveSettings(AppSettings.GetSettings(), string.Empty);
      }
    }
    // The item is queued whether or not the new thickness was accepted.
    this.commandQueue.Add(new StlItemHolder(item));
  }

  private bool IsCancelled() => this.IsFailed();
}
