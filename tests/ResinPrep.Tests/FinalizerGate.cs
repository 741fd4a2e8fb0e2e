using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>
/// Holds Mono's finalizer thread while a test's window lives. Debian's cairo 1.16 adds an Xlib surface to its
/// screen's list, and takes it off again, outside its display lock; Mono's WinForms makes such a surface in every paint and
/// leaves undisposed the Graphics that every Form's constructor measures on (XplatUIX11.GetAutoScaleSize), so the finalizer
/// thread deleting those while the window paints corrupts the native heap. What becomes garbage meanwhile is finalized once
/// the window is disposed.
/// </summary>
internal sealed class FinalizerGate
{
    private static readonly ManualResetEventSlim Entered = new ManualResetEventSlim(), Released = new ManualResetEventSlim(true), Left = new ManualResetEventSlim(true);
    private static int depth, owner;
    // futex's system call number, which /proc's syscall file starts with: 202 on x86-64, 98 on arm64.
    private static readonly string Futex = RuntimeInformation.ProcessArchitecture == Architecture.Arm64 ? "98 " : "202 ";

    ~FinalizerGate()
    {
        Left.Reset();
        Entered.Set();
        // Mono's finalizer thread also reports the end of child processes, so a child that ended lets it go on; so does the
        // test's thread waiting (in a futex) for a fifth of a second, as it does in GC.WaitForPendingFinalizers (the renderer's
        // memory guard) or for a task: it paints nothing meanwhile, and it may be waiting for this finalizer.
        DateTime deadline = DateTime.UtcNow.AddMinutes(1);
        string syscall = "/proc/self/task/" + owner + "/syscall";
        int waited = 0;
        while (!Released.Wait(10) && !ChildEnded() && waited < 200 && DateTime.UtcNow < deadline)
        {
            waited = File.ReadAllText(syscall).StartsWith(Futex) ? waited + 10 : 0;
        }
        Entered.Reset();
        Left.Set();
    }

    /// <summary>Returns once the finalizer thread has run the finalizers that were due and waits in the gate's own; a nested
    /// call holds it again when a child process or a wait of the test's thread let it go.</summary>
    internal static void Enter()
    {
        depth++;
        if (Entered.IsSet || Type.GetType("Mono.Runtime") == null) return;
        Left.Wait();
        owner = gettid();
        Released.Reset();
        // A nursery collection first ends Mono's degraded mode (objects made in the old generation), so that the gate is made
        // new and the next nursery collection finds it; it is made on a thread of its own, which no stale reference on this
        // thread's stack keeps. Only collections until it is queued: the finalizers due before it run first.
        GC.Collect(0);
        WeakReference gate = null;
        var maker = new Thread(() => gate = new WeakReference(new FinalizerGate()));
        maker.Start();
        maker.Join();
        for (int i = 0; i < 500 && gate.IsAlive; i++) GC.Collect(i < 2 ? 0 : GC.MaxGeneration);
        Entered.Wait(60000);
    }

    /// <summary>Lets the finalizer thread go on once the outermost window is disposed.</summary>
    internal static void Exit()
    {
        if (--depth > 0) return;
        Released.Set();
        Left.Wait();
    }

    [DllImport("libc")]
    private static extern int gettid();

    [DllImport("libc")]
    private static extern int waitid(int idtype, int id, byte[] info, int options);

    /// <summary>A child process ended and is not reaped yet (P_ALL; WEXITED | WNOHANG | WNOWAIT, so Mono still reaps it).</summary>
    private static bool ChildEnded()
    {
        var info = new byte[128];
        return waitid(0, 0, info, 4 | 1 | 0x01000000) == 0 && BitConverter.ToInt32(info, 16) != 0;
    }
}
