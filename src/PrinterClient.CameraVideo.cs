using System;
using System.IO;
using System.Net.Http;
using SkiaSharp;

internal sealed partial class PrinterClient
{
    /// <summary>
    /// Reads the printer's camera feed (an MJPEG stream: JPEG images one after another) from url
    /// and hands every decoded frame to PreviewReceived. Once the feed answers, isStopping is set
    /// (the video is on); the loop runs until HomeAsync clears it or the stream ends.
    /// </summary>
    private void LoadCameraVideo(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        using (HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan })
        using (Stream stream = client.GetStreamAsync(url).GetAwaiter().GetResult())
        {
            isStopping = true;
            byte[] buffer = new byte[64 * 1024];
            MemoryStream frame = new MemoryStream();
            bool inFrame = false;
            int previous = -1;
            while (isStopping)
            {
                int read = stream.Read(buffer, 0, buffer.Length);
                if (read <= 0)
                {
                    break;
                }
                for (int i = 0; i < read; i++)
                {
                    int current = buffer[i];
                    if (!inFrame)
                    {
                        // A frame starts at the JPEG start marker FF D8.
                        if (previous == 0xFF && current == 0xD8)
                        {
                            inFrame = true;
                            frame.SetLength(0);
                            frame.WriteByte(0xFF);
                            frame.WriteByte(0xD8);
                        }
                    }
                    else
                    {
                        frame.WriteByte((byte)current);
                        // ... and ends at the end marker FF D9.
                        if (previous == 0xFF && current == 0xD9)
                        {
                            inFrame = false;
                            SKBitmap bitmap = SKBitmap.Decode(frame.ToArray());
                            if (bitmap != null)
                            {
                                PreviewReceived?.Invoke(bitmap);
                            }
                            current = -1;
                        }
                    }
                    previous = current;
                }
            }
        }
    }
}
