/*
 * Base for per-screen processing. It takes the screen size in pixels from a machine and passes the
 * suffix to TimedOperation. The input, frame and reset hooks do nothing until overridden.
 */
#pragma warning disable IDE1006
using System;
using System.Windows.Forms;

public class ScreenProcessor : TimedOperation
{
    protected int ScreenWidth;
    protected int ScreenHeight;
    public bool ShowOverlay;
    public bool UseCache;

    public ScreenProcessor(FCore.pelleria.Machine machine,string suffix) : base(suffix)
    {
        ScreenWidth = machine.PixelsX;
        ScreenHeight = machine.PixelsY;
    }
    public virtual void HandleInput(SliceBase item, Func<bool> func)
    { }
    public virtual void HandleFrame(SliceBase item, LayerWriter slice, int exp)
    { }
    public virtual void Reset()
    { }
}
