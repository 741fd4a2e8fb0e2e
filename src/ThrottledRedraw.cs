/*
 * Redraws the language control on demand, but only while the panel is shown; outside GUI mode it
 * first blocks the calling thread for DelayMilliseconds.
 */
using System;
using System.Threading;

sealed class ThrottledRedraw : PanelBase
{
    private bool redrawPending;

    public int DelayMilliseconds;

    public void WaitAndRender()
    {
        if (redrawPending)
        {
            // A delay of zero or less skips the sleep, and in GUI mode the redraw is never
            // delayed.
            if (DelayMilliseconds > 0 && !AppStartup.guiMode)
                Thread.Sleep(DelayMilliseconds);
            LanguageControl.Redraw();
        }
    }

    protected override void OnViewShown(object sender, EventArgs e)
    {
        redrawPending = true;
    }

    protected override void OnViewHidden(object sender, EventArgs e)
    {
        redrawPending = false;
    }
}
