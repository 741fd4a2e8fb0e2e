/*
 * Renders an image row by row into a PNG held in memory, using the Pngcs writer. ReadRegion (a run
 * of one value) and WriteRegion (a copied range) write parts of the current row into a buffer with
 * one byte per value, and add counts to the caller's alpha and totalOpacity. ResizeWidth or
 * ResizeHeight then renders each visible layer over that buffer, expands it into the output pixel
 * format and writes it as the next PNG row, advancing the row index. ApplyToSaveBmp writes any
 * remaining rows and ends the PNG; GetTestFrame then returns its bytes.
 */
using System;
using System.Collections.Generic;
using Hjg.Pngcs;


internal sealed partial class PngImageWriter : ILayerData
{
    // the bitmap dimensions
    private int _width;
    private int _height;

    /// <summary>
    /// Set from outside through SetLayers; while it is null, rows are written with no layer
    /// rendering.
    /// </summary>
    private List<ExposureInfo> _layers;

    /// <summary>
    /// Set by SetDepth and read back by GetHeight; ResizeHeight passes it plus one to each layer's
    /// Render. It is separate from the image height held in _height.
    /// </summary>
    private int size;

    // holds the opacity levels of the current row
    private byte[] _blurContent;

    // the current row in the output pixel format
    private byte[] _originalScanline;

    private System.IO.MemoryStream _pngStreamObj;
    private PngWriter _pngWriterObj;


    /// <summary>
    /// When set, the row buffer holds three bytes per pixel, so WriteRow copies triplets instead of
    /// repeating one grey value.
    /// </summary>
    private bool displayAlpha;

    // index of the next row to be written
    private int _rowIndex;

    /// <summary>
    /// WriteRow fills the output row only for 8, 24 and 32; for any other value the row is written
    /// as ClearOutputRow left it.
    /// </summary>
    private int _bitsPerPixel = 8;

    public PngImageWriter(int width, int height, float dpiX, float dpiY,
        int bitsPerPixel, bool displayAlpha)
    {
        // Sized with the width as passed, before the division below, because with displayAlpha it
        // holds three bytes for each output pixel.
        _blurContent = new byte[width];

        if (displayAlpha)
        {
            // Example: width 300 with displayAlpha gives a 100-pixel image while the row buffer
            // keeps 300 bytes.
            width /= 3;
        }

        SetWidth(width);
        SetHeight(height);
        this.displayAlpha = displayAlpha;
        this._bitsPerPixel = bitsPerPixel;

        // Bytes per output pixel times pixels: 32 bits and 100 pixels give 400 bytes.
        _originalScanline = new byte[bitsPerPixel / 8 * width];

        _pngStreamObj = new System.IO.MemoryStream();

        // greyscale unless 24 or 32 bits per pixel are requested
        ImageInfo
            pngImgInfoObj = new ImageInfo(width, height, 8, false, true, false);

        // The ImageInfo flags are alpha, greyscale and indexed, so 24 bits gives 8-bit RGB and 32
        // bits gives 8-bit RGBA.
        if (bitsPerPixel == 24)
        {
            pngImgInfoObj = new ImageInfo(width, height, 8, false, false, false);
        }
        else if (bitsPerPixel == 32)
        {
            pngImgInfoObj = new ImageInfo(width, height, 8, true, false, false);
        }

        _pngWriterObj = new PngWriter(_pngStreamObj, pngImgInfoObj);
    }

    #region accessors 

    /// <summary>
    /// Returns the image width in pixels, after any division by three in the constructor.
    /// </summary>
    public int GetLayerCount()
    {
        return this._width;
    }

    private void SetWidth(int value)
    {
        this._width = value;
    }

    public int Height
    {
        get { return this._height; }
    }

    private void SetHeight(int value)
    {
        this._height = value;
    }

    public bool IsSupported()
    {
        return true;
    }

    public List<ExposureInfo> GetLayers()
    {
        return this._layers;
    }

    public void SetLayers(List<ExposureInfo> layers)
    {
        this._layers = layers;
    }

    public int GetHeight()
    {
        return this.size;
    }

    public void SetDepth(int value)
    {
        this.size = value;
    }

    #endregion

    #region filters

    public void ResizeWidth(int y)
    {
        Array.Clear(_blurContent);
        // Writes every row before y, so callers can skip rows; the clear afterwards leaves the
        // buffer empty for the next row's regions.
        FlushRows(y);
        Array.Clear(_blurContent);
    }

    // writes every row up to the given one
    private void FlushRows(int y)
    {
        if (y > _rowIndex)
        {
            // WriteRow advances _rowIndex, which ends the loop, and each skipped row is cleared
            // first so it holds only layer content. Example: _rowIndex 3 and y 6 write rows 3, 4
            // and 5.
            while (_rowIndex < y)
            {
                Array.Clear(_blurContent);
                ResizeHeight(_rowIndex);
            }
        }
    }

    public void ResizeHeight(int y)
    {
        ClearOutputRow();

        if (GetLayers() != null)
        {
            foreach (ExposureInfo layer in GetLayers())
            {
                if (!layer.IsVisible)
                {
                    continue;
                }

                // Layers draw at _rowIndex, the row about to be written, not at the y argument.
                layer.Render(_blurContent, _rowIndex, GetHeight() + 1);
            }
        }

        WriteRow();
    }

    public void ApplyToSaveBmp()
    {
        // Writes all rows not yet written, then End finishes the PNG data in the stream.
        FlushRows(Height);
        this._pngWriterObj.End();
    }

    public void CopyFrom(ChunkHeader header, int index)
    {
    }

    private void WriteRow()
    {
        if (_bitsPerPixel == 8)
        {
            Array.Copy(_blurContent, _originalScanline, _blurContent.Length);
        }
        else if (_bitsPerPixel == 24)
        {
            if (displayAlpha)
            {
                Array.Copy(_blurContent, _originalScanline, _blurContent.Length);
            }
            else
            {
                // maintain 24 bit format by making sure each channel is the same value
                int k = 0;
                byte val = 0;

                // Example: a grey value 200 at index 2 becomes bytes 6, 7 and 8 of the output row.
                for (int i = 0; i < _blurContent.Length; i++)
                {
                    val = _blurContent[i];
                    _originalScanline[k] = val;
                    _originalScanline[k + 1] = val;
                    _originalScanline[k + 2] = val;
                    k += 3;
                }
            }
        }
        else if (_bitsPerPixel == 32)
        {
            int k = 0;
            byte val = 0;

            if (displayAlpha)
            {
                // Here the row buffer holds three bytes per pixel; alpha is always set to 255.
                for (int i = 0; i + 2 < _blurContent.Length; i += 3)
                {
                    _originalScanline[k] = _blurContent[i];
                    _originalScanline[k + 1] = _blurContent[i + 1];
                    _originalScanline[k + 2] = _blurContent[i + 2];
                    _originalScanline[k + 3] = 255;
                    k += 4;
                }
            }
            else
            for (int i = 0; i < _blurContent.Length; i++)
            {
                // Each grey value becomes three equal colour bytes plus an opaque alpha, so index
                // 2 fills bytes 8 to 11.
                val = _blurContent[i];
                _originalScanline[k] = val;
                _originalScanline[k + 1] = val;
                _originalScanline[k + 2] = val;
                _originalScanline[k + 3] = 255;
                k += 4;
            }
        }

        // _rowIndex is the next row in sequence and moves on only after the write.
        this._pngWriterObj.WriteRowByte(_originalScanline, _rowIndex);
        _rowIndex++;
    }

    private void ClearOutputRow()
    {
        if (_bitsPerPixel == 32)
        {
            // black and fully opaque
            int k = 0;

            for (int i = 0; i < _originalScanline.Length / 4; i++)
            {
                _originalScanline[k] = 0;
                _originalScanline[k + 1] = 0;
                _originalScanline[k + 2] = 0;
                _originalScanline[k + 3] = 255;
                k += 4;
            }

            return;
        }

        Array.Clear(_originalScanline);
    }

    public byte[] GetTestFrame()
    {
        byte[] pngFragment = _pngStreamObj.ToArray();
        _pngStreamObj.Close();

        return pngFragment;
    }

    public void ReadRegion(int x, int y, int right, byte value, bool marker,
        ref long alpha, ref long totalOpacity)
    {
        // The run includes both ends: x 10 and right 14 cover five pixels.
        int
            run = right - x + 1,
            tempX = x;

        byte val = ByteCodec.GetByteWithLowerLimitOf0(value);

        long increment = 0L;

        if (val > 0)
        {
            increment = 1L;
        }

        if (marker)
        {
            if (val > 0)
            {
                // In marker mode a nonzero value becomes 127 and only fills pixels still at 0, and
                // totalOpacity adds 127 per pixel. Example: five pixels of value 200 add 5 to
                // alpha and 635 to totalOpacity.
                val = 127;
            }

            do
            {
                if (_blurContent[tempX] == 0 && val == 127)
                {
                    _blurContent[tempX] = val;
                }

                tempX++;
                alpha += increment;
                totalOpacity += val;
                run--;
            } while (run != 0);

            return;
        }

        do
        {
            // Otherwise the value overwrites each pixel; the same five pixels of 200 add 5 to
            // alpha and 1000.
            _blurContent[tempX] = val;

            tempX++;
            alpha += increment;
            totalOpacity += val;
            run--;
        } while (run != 0);
    }

    /// <summary>
    /// copies a range of values into the current row
    /// </summary>
    /// <param name="x1">start index</param>
    /// <param name="y"></param>
    /// <param name="length">number of values</param>
    /// <param name="values">source values</param>
    /// <param name="offset">start index in the source values</param>
    public void WriteRegion(int x1, int y, int length, byte[] values, int offset,
        bool marker, ref long alpha,
        ref long totalOpacity)
    {
        // Copies length values from values, starting at offset, into the row starting at x1; y is
        // not read.
        int i = x1;

        if (marker)
        {
            do
            {
                byte value = ByteCodec.GetByteWithLowerLimitOf0(values[offset]);

                if (value > 0)
                {
                    alpha += 1L;
                }

                // In marker mode this adds the source value before it turns into 127, unlike
                // ReadRegion.
                totalOpacity += value;

                if (value > 0)
                {
                    value = 127;
                }

                // Only empty pixels take the 127 marker; a zero value leaves the pixel unchanged.
                if (_blurContent[i] == 0 && value == 127)
                {
                    _blurContent[i] = value;
                }

                i++;
                offset++;
                length--;
            } while (length != 0);

            return;
        }

        do
        {
            byte value = ByteCodec.GetByteWithLowerLimitOf0(values[offset]);

            if (value > 0)
            {
                alpha += 1L;
            }

            totalOpacity += value;
            _blurContent[i] = value;

            i++;
            offset++;
            length--;
        } while (length != 0);
    }

    private void FreeMemory()
    {
        if (_originalScanline != null)
        {
            this._originalScanline = null;
        }

        if (_blurContent != null)
        {
            this._blurContent = null;
        }
    }

    #endregion

    // ILayerData names for the members above.
    public int GetWidth() => Height;
    public bool IsLoaded() => IsSupported();
    /// <summary>
    /// GetData returns the stream bytes, so Complete has to run first for them to form a finished
    /// PNG.
    /// </summary>
    public byte[] GetData() => GetTestFrame();
    public void Complete() => ApplyToSaveBmp();
}
