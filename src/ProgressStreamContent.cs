/*
 * Sends a Stream as an HTTP request body, copying it chunk by chunk on a thread-pool task and
 * reporting progress through a LogCallback. The copy stops early when the caller's cancelled
 * predicate returns true or the cancellation token is signalled. A second send works only if the
 * source can seek, because the source is rewound to position 0 first. The reported content length
 * is the source's Length, and disposing the content also disposes the source.
 */
using FCore.io;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

internal sealed class ProgressStreamContent : HttpContent
{
    private Stream content;
    private int bufferSize;
    private bool contentConsumed;
    private LogCallback progress;
    private Func<bool> isCancelled;

    /// <summary>
    /// The callback may be null, since every report goes through ?. calls. The cancelled predicate
    /// is called on each loop pass without a null check, so it must be given.
    /// </summary>
    public ProgressStreamContent(Stream source, int size, LogCallback callback, Func<bool> cancelled)
    {
        if (source == null)
        {
            throw new ArgumentNullException(EncodedStringTable.LookupString(-2032484238));
        }
        if (size <= 0)
        {
            throw new ArgumentOutOfRangeException(EncodedStringTable.LookupString(-2032484283));
        }
        content = source;
        bufferSize = size;
        progress = callback;
        isCancelled = cancelled;
    }

    /// <summary>
    /// The default token is never signalled, so on this path only the cancelled predicate can stop
    /// the copy.
    /// </summary>
    protected override Task SerializeToStreamAsync(Stream stream, TransportContext context)
    {
        return SerializeToStreamAsync(stream, context, default(CancellationToken));
    }

    // net48's HttpContent has no overload with a token; the two-argument override calls this one.
    protected Task SerializeToStreamAsync(Stream stream, TransportContext context, CancellationToken cancellationToken)
    {
        ProgressStreamContent.CopyState state = new ProgressStreamContent.CopyState();
        state.owner = this;
        state.cancellationToken = cancellationToken;
        state.destination = stream;
        // Runs on the calling thread before the task starts, so sending a non-seekable source a
        // second time throws to the caller instead of failing inside the task.
        PrepareContent();
        Task task = Task.Run(new Action(state.CopyWithProgress));
        return task;
    }

    /// <summary>
    /// Always reports a known length taken from the source, so the source must support Length.
    /// </summary>
    protected override bool TryComputeLength(out long length)
    {
        length = content.Length;
        return true;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            content.Dispose();
        }
        base.Dispose(disposing);
    }

    private void PrepareContent()
    {
        if (contentConsumed)
        {
            if (content.CanSeek)
            {
                content.Position = 0L;
            }
            else
            {
                throw new InvalidOperationException(EncodedStringTable.LookupString(-2032484264));
            }
        }
        contentConsumed = true;
    }

    private sealed class CopyState
    {
        public ProgressStreamContent owner;
        public CancellationToken cancellationToken;
        public Stream destination;

        internal void CopyWithProgress()
        {
            byte[] buffer = new byte[owner.bufferSize];
            long totalLength = owner.content.Length;
            int copied = 0;
            // A report is due each time the byte count passes the next multiple of one percent,
            // and at most one report is made per read. For example, with 1,000,000 bytes the step
            // is 10,000. With a 4096-byte buffer, reports come after the reads ending at 4096 and
            // 12288 bytes. A 50-byte source gives 50/100 = 0, which is raised to a step of 1.
            int step = (int)Math.Max(1L, totalLength / 100L);
            int reports = 0;
            owner.progress?.Invoke(LocalizedStrings.LocalizedText1793(), 0, 100, string.Empty);
            Stream source = owner.content;
            {
                while (true)
                {
                    // An early return skips the final 100% report and leaves the destination
                    // holding only the bytes already written.
                    if (owner.isCancelled.Invoke())
                    {
                        return;
                    }
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }
                    int read = source.Read(buffer, 0, buffer.Length);
                    if (read <= 0)
                    {
                        break;
                    }
                    destination.Write(buffer, 0, read);
                    copied += read;
                    if (copied > reports * step)
                    {
                        reports++;
                        owner.progress?.Invoke(LocalizedStrings.ResourceText0722() + EncodedStringTable.LookupString(-2032513257) + copied.ToString() + EncodedStringTable.LookupString(-2032513870) + totalLength.ToString() + EncodedStringTable.LookupString(-2032484227), MathUtil.GetPercentage((long)copied, totalLength), 100, string.Empty);
                    }
                }
            }
            // Sent only after a read returns 0 or less, meaning the source is used up.
            owner.progress?.Invoke(LocalizedStrings.ResourceText0722(), 100, 100, string.Empty);
        }
    }
}
