/*
 * Builds a PNG in memory one row at a time using the Pngcs PngWriter. Callers fill rowBuffer with
 * runs through WriteRepeat and WriteLiteral, which also count nonzero pixels and sum the values.
 * BeginRow pads any skipped rows with blank ones. EndRow lets the row filters draw and then writes
 * the row. GetBytes pads the image up to its height, ends the writer and returns the bytes. Rows
 * always go out in order through currentRow.
 */
using System;
using System.IO;
using System.Collections.Generic;

internal sealed class PngImageEncoder : BaseEncoder
{
     private int imageWidth;

     private int imageHeight;

     private List<ByteWriterBase> rowFilters;

     private int interlacePass;

     private byte[] rowBuffer;

     private byte[] outputRow;

     private readonly int bitsPerPixel = 8;

     private MemoryStream stream;

     private Hjg.Pngcs.PngWriter writer;

     private bool isPackedRgb;

     private int currentRow;

     public int ImageWidth
     {
          get
          {
               return imageWidth;
          }
     }

     private void SetImageWidth(int width)
     {
          imageWidth = width;
     }

     public int ImageHeight
     {
          get
          {
               return imageHeight;
          }
     }

     private void SetImageHeight(int height)
     {
          imageHeight = height;
     }

     public bool IsReady
     {
          get
          {
               return true;
          }
     }

     public List<ByteWriterBase> RowFilters
     {
          get
          {
               return rowFilters;
          }
          set
          {
               rowFilters = value;
          }
     }

     public int InterlacePass
     {
          get
          {
               return interlacePass;
          }
          set
          {
               interlacePass = value;
          }
     }

     /// <summary>
     /// IntPair.First is the width and Second is the height; the pixels-per-inch pair is passed
     /// through as the two scale values.
     /// </summary>
     public PngImageEncoder(IntPair size, DPointF pixelsPerInch, int bitsPerPixel, bool packedRgb) : this(size.First, size.Second, pixelsPerInch.X, pixelsPerInch.Y, bitsPerPixel, packedRgb) { }

     public PngImageEncoder(int width, int height, float scaleX, float scaleY, int bitsPerPixel, bool packedRgb)
     {
          // rowBuffer keeps the width as passed in. With packedRgb the image width is a third of
          // that. For example, 300 bytes gives 100 pixels, and outputRow is (24/8)*100 = 300
          // bytes.
          rowBuffer = new byte[width];
          if (packedRgb)
          {
               width /= 3;
          }
          SetImageWidth(width);
          SetImageHeight(height);
          isPackedRgb = packedRgb;
          this.bitsPerPixel = bitsPerPixel;
          outputRow = new byte[(bitsPerPixel / 8) * width];
          stream = new MemoryStream();
          // The Pngcs arguments are columns, rows, bit depth, alpha, grayscale and indexed. The
          // default is 8-bit grayscale, 24 bits gives RGB, and 32 bits gives RGBA.
          Hjg.Pngcs.ImageInfo info = new Hjg.Pngcs.ImageInfo(width, height, 8, false, true, false);
          if (bitsPerPixel == 24)
          {
               info = new Hjg.Pngcs.ImageInfo(width, height, 8, false, false, false);
          }
          else if (bitsPerPixel == 32)
          {
               info = new Hjg.Pngcs.ImageInfo(width, height, 8, true, false, false);
          }
          writer = new Hjg.Pngcs.PngWriter(stream, info);
     }

     public void WriteRowsUntil(int row)
     {
          // The buffer is cleared both before and after padding, so the row being started begins
          // empty.
          Array.Clear(rowBuffer);
          FillRowsUntil(row);
          Array.Clear(rowBuffer);
     }

     private void FillRowsUntil(int row)
     {
          if (row > currentRow)
          {
               // The loop ends only because FlushRow advances currentRow. When row is at or below
               // currentRow, nothing is written.
               while (currentRow < row)
               {
                    Array.Clear(rowBuffer);
                    WriteRow(currentRow);
               }
          }
     }

     public void WriteRow(int row)
     {
          ByteWriterBase filter = default(ByteWriterBase);
          ClearOutputRow();
          if (RowFilters != null)
          {
               foreach (ByteWriterBase candidate in RowFilters)
               {
                    filter = candidate;
                    // Only filters with WorksRowByRow set draw into the row. They receive the row index and
                    // a 1-based pass number.
                    if (!filter.WorksRowByRow)
                    {
                         continue;
                    }
                    // Filters draw into rowBuffer at currentRow rather than at the row argument,
                    // and they receive the pass number plus one.
                    filter.WriteBytesRange(rowBuffer, currentRow, InterlacePass + 1);
               }
          }
          FlushRow();
     }

     public void Finish()
     {
          // Any rows never written are emitted blank, so the PNG always reaches its declared
          // height.
          FillRowsUntil(ImageHeight);
          writer.End();
     }

     public void ReportProgress(ItemPool pool, int progress)
     {
     }

     private void FlushRow()
     {
          if (bitsPerPixel == 8)
          {
               Array.Copy(rowBuffer, outputRow, rowBuffer.Length);
          }
          else if (bitsPerPixel == 24)
          {
               if (isPackedRgb)
               {
                    Array.Copy(rowBuffer, outputRow, rowBuffer.Length);
               }
               else
               {
                    // Unpacked 24-bit output repeats each gray byte into R, G and B, so a value of
                    // 40 becomes 40, 40, 40.
                    int target = 0;
                    byte value = 0;
                    target = 0;
                    for (int i = 0; i < rowBuffer.Length; i++)
                    {
                         value = rowBuffer[i];
                         outputRow[target] = value;
                         outputRow[target + 1] = value;
                         outputRow[target + 2] = value;
                         target += 3;
                    }
               }
          }
          else if (bitsPerPixel == 32)
          {
               // 32-bit output is gray RGB with alpha always set to 255.
               byte value = 0;
               int target = 0;
               for (int i = 0; i < rowBuffer.Length; i++)
               {
                    value = rowBuffer[i];
                    outputRow[target] = value;
                    outputRow[target + 1] = value;
                    outputRow[target + 2] = value;
                    outputRow[target + 3] = 255;
                    target += 4;
               }
          }
          // The row is handed to Pngcs at currentRow, and currentRow advances only after that
          // write.
          writer.WriteRowByte(outputRow, currentRow);
          currentRow++;
     }

     private void ClearOutputRow()
     {
          // A cleared 32-bit row is opaque black rather than fully zero.
          if (bitsPerPixel == 32)
          {
               int target = 0;
               for (int i = 0; i < outputRow.Length / 4; i++)
               {
                    outputRow[target] = 0;
                    outputRow[target + 1] = 0;
                    outputRow[target + 2] = 0;
                    outputRow[target + 3] = 255;
                    target += 4;
               }
          }
          else
          {
               Array.Clear(outputRow);
          }
     }

     public byte[] CloseAndGetBytes()
     {
          // The bytes are copied out before the stream is closed.
          byte[] bytes = stream.ToArray();
          stream.Close();
          return bytes;
     }

     public void FillRangeAndCount(int start, int unused, int end, byte value, bool merge, ref long pixelCount, ref long valueSum)
     {
          // The end index is inclusive, so start 10 and end 12 fill three bytes.
          int remaining = end - start + 1;
          int index = start;
          byte pixel = PixelPacker.Pack(value);
          long increment = 0L;
          if (pixel > 0)
          {
               increment = 1L;
          }
          // In merge mode any nonzero packed value becomes 127 and only fills cells that are still
          // zero. The count and the sum still grow for every cell in the range, adding 127 per
          // cell when the value is nonzero.
          if (merge)
          {
               if (pixel > 0)
               {
                    pixel = 127;
               }
               do
               {
                    if (rowBuffer[index] == 0 && pixel == 127)
                    {
                         rowBuffer[index] = pixel;
                    }
                    index++;
                    pixelCount += increment;
                    valueSum += pixel;
               }
               while (--remaining != 0);
               return;
          }
          do
          {
               rowBuffer[index] = pixel;
               index++;
               pixelCount += increment;
               valueSum += pixel;
          }
          while (--remaining != 0);
     }

     public void CopyBytesAndCount(int start, int unused, int length, byte[] values, int valueIndex, bool merge, ref long pixelCount, ref long valueSum)
     {
          int index = start;
          // Merge mode counts and sums the packed value before capping it to 127, and then writes
          // only into cells that are still zero.
          if (merge)
          {
               do
               {
                    byte pixel = PixelPacker.Pack(values[valueIndex]);
                    if (pixel > 0)
                    {
                         pixelCount += 1L;
                    }
                    valueSum += pixel;
                    if (pixel > 0)
                    {
                         pixel = 127;
                    }
                    if (rowBuffer[index] == 0 && pixel == 127)
                    {
                         rowBuffer[index] = pixel;
                    }
                    index++;
                    valueIndex++;
               }
               while (--length != 0);
               return;
          }
          do
          {
               byte pixel = PixelPacker.Pack(values[valueIndex]);
               if (pixel > 0)
               {
                    pixelCount += 1L;
               }
               valueSum += pixel;
               rowBuffer[index] = pixel;
               index++;
               valueIndex++;
          }
          while (--length != 0);
     }

   private void ReleaseBuffers()
   {
       if (outputRow != null)
       {
            outputRow = null;
       }
       if (rowBuffer != null)
       {
            rowBuffer = null;
       }
   }

     /// <summary>
     /// The layer index is stored as InterlacePass, which WriteRow passes to the filters plus one.
     /// </summary>
     public override void SetRowFilters(List<ByteWriterBase> filters, int layerIndex) { RowFilters = filters; InterlacePass = layerIndex; }
     public override int GetRowCount() => ImageHeight;
     public override void BeginRow(int row) => WriteRowsUntil(row);
     public override void EndRow(int row) => WriteRow(row);
     /// <summary>
     /// The row argument fills the ignored second parameter; the write always goes to the row in
     /// progress.
     /// </summary>
     public override void WriteRepeat(int startX, int row, int endX, byte value, bool gray, ref long runCount, ref long valueSum) => FillRangeAndCount(startX, row, endX, value, gray, ref runCount, ref valueSum);
     public override void WriteLiteral(int x, int row, int count, byte[] data, int offset, bool gray, ref long runCount, ref long valueSum) => CopyBytesAndCount(x, row, count, data, offset, gray, ref runCount, ref valueSum);
     public override bool IsPrecomputed() => IsReady;
     public override byte[] GetBytes() { Finish(); return CloseAndGetBytes(); }
     public override void ReturnToPool(ItemPool pool, int key) => ReportProgress(pool, key);
}
