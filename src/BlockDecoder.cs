/// <summary>
/// Writes run-coded row data into a BaseEncoder. Each RunSource yields row indexes through its
/// IDeviceSession, and ReadRun turns the entries for that row into literal or repeated writes.
/// ApplyDelta merges a colour stream and an alpha stream row by row, or falls back to DecodeImage
/// when no alpha pair is given. The running totals passed to the encoder live in fields and are
/// never reset, so ByteCount and TotalBits keep growing across calls.
/// </summary>
sealed class BlockDecoder {
    public int ByteCount = 0;
    public long TotalBits = 0;
    double mixLevel = 0;
    /// <summary>
    /// Passed by ref to every WriteLiteral and WriteRepeat call so the encoder can update them;
    /// ReadRun derives ByteCount and TotalBits from valueSum.
    /// </summary>
    long runCount = 0;
    long valueSum = 0;

    public void ApplyDelta(BaseEncoder bmp, RunSource image, IDeviceSession imgDec, RunSource alphaImage, IDeviceSession alphaDec, int flipType)
    {
        if (alphaImage != null && alphaDec != null)
        {
            int i;

            var img_IsIndexed = alphaImage.IsIndexed();

            var bmp_IsIndexed = image.IsIndexed();

            imgDec.Initialize(image.GetData(), image.GetLength());
            alphaDec.Initialize(alphaImage.GetData(), alphaImage.GetLength());

            // -1 means the stream has no pending row; any other value is the row index the stream
            // supplies next.
            int bmp_Fpoint = -1;
            int alpha_Fpoint = -1;
            if (bmp_IsIndexed)
            {
                if (image.MoveNext(imgDec))
                {
                    bmp_Fpoint = imgDec.GetCapacity();
                }
            }

            if (img_IsIndexed && alphaImage.MoveNext(alphaDec))
            {
                alpha_Fpoint = alphaDec.GetCapacity();
            }

            // A pending index is used only when it equals i, so each stream must yield its rows in
            // ascending order and below GetRowCount().
            for (i = 0; i < bmp.GetRowCount(); i++)
            {
                if (bmp_Fpoint > -1 || alpha_Fpoint > -1)
                {
                    if (bmp_Fpoint == i || alpha_Fpoint == i)
                    {
                        bmp.BeginRow(i);
                        // Alpha runs are written first with gray set, then colour runs, both
                        // inside one BeginRow/EndRow pair.
                        if (alpha_Fpoint == i && img_IsIndexed)
                        {
                            ReadRun(alpha_Fpoint, bmp, alphaDec, true);
                            if (alphaImage.MoveNext(alphaDec))
                            {
                                alpha_Fpoint = alphaDec.GetCapacity();
                            }
                            else
                            {
                                alpha_Fpoint = -1;
                            }
                        }
                        if (bmp_Fpoint == i && bmp_IsIndexed)
                        {
                            ReadRun(bmp_Fpoint, bmp, imgDec, false);
                            if (image.MoveNext(imgDec))
                            {
                                bmp_Fpoint = imgDec.GetCapacity();
                            }
                            else
                            {
                                bmp_Fpoint = -1;
                            }
                        }
                        bmp.EndRow(i);
                    }
                }
            }

            return;
        }
        else
        {
            if (image.IsIndexed())
            {
                DecodeImage(image, bmp, imgDec);
            }
        }
    }

    void DecodeImage(RunSource img, BaseEncoder bmp, IDeviceSession imgDec)
    {
        imgDec.Initialize(img.GetData(), img.GetLength());
        while (img.MoveNext(imgDec))
        {
            int row = imgDec.GetCapacity();

            bmp.BeginRow(row);
            ReadRun(row, bmp, imgDec, false);
            bmp.EndRow(row);
        }
    }

    public void ReadRun(int i, BaseEncoder bmp, IDeviceSession imgDec, bool gray)
    {
        // GetIndex gives how many entries the row holds; the first comes from GetFirstEntry and
        // each later one from GetLastPoint.
        int j = imgDec.GetIndex();
        CodeEntry entry = imgDec.GetFirstEntry();
        int repeatCount;
        byte[] buffer = imgDec.GetBuffer();
        while (true)
        {
            if (entry.Length > 0)
            {
                bmp.WriteLiteral(entry.Position, i, entry.Length, buffer, entry.Offset, gray, ref runCount, ref valueSum);
            }
            else
            {
                // A non-positive Length marks a repeat of the single byte at Offset; for example,
                // Position 4 and Length -2 give 4 + 2 - 1 = 5.
                repeatCount = entry.Position - entry.Length - 1;
                bmp.WriteRepeat(entry.Position, i, repeatCount, buffer[entry.Offset], gray, ref runCount, ref valueSum);
            }
            j--; if (j == 0) break;
            entry = imgDec.GetLastPoint();
        }

        // Integer truncation: a valueSum of 1000 gives a ByteCount of 3.
        ByteCount = (int)(valueSum /255d);
        TotalBits = valueSum;
    }
}
