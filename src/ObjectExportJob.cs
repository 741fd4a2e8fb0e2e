/*
 * Walks the given object groups and, for each group that holds at least one model, invokes the
 * context callback with the shared composite group and a progress text. It stops as soon as
 * cancelled is set and then sends one final callback with no text.
 */
using System;
using System.Linq;

internal sealed class ObjectExportJob(LogCallback grplog, MessageCallback owner, System.Collections.Generic.List<FCore.objects.ObjectGroup> nlayers, bool fixq)
    : ContextBase(owner, grplog), IProgressReporter, IDisposable
{

    
    private System.Collections.Generic.List<FCore.objects.ObjectGroup> layers = nlayers;

    private CompositeGroup mslist = new CompositeGroup();

    protected override void Execute()
    {
        foreach (FCore.objects.ObjectGroup layer in layers)
        {
            if (cancelled)
            {
                break;
            }

            MeshModel c = layer.GetModels().FirstOrDefault();
            if (c != null) {

                if (cancelled)
                {
                    break;
                }

                Context.Invoke(cancelled, mslist, LocalizedStrings.LocalizedText219());

                if (cancelled)
                {
                    break;
                }
            }
        }

        // isRunning is cleared before the final callback, so the handler already sees the job as
        // finished.
        isRunning = false;

        Context.Invoke(cancelled, mslist, null);
    }
}
