/*
 * A command whose code and description both return the same resource text. Its static helper
 * applies a height to each standard-mode display model while the slice flag is raised, then lowers
 * the flag and runs a workflow update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

internal class ModelProcessor : CommandBase
{
    public ModelProcessor(string name) : base(name) { }

    public override string Code()
    {
        return ResourceStrings2.ModelProcessorText();
    }

    public override string Description()
    {
        return ResourceStrings2.ModelProcessorText();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
    }

    internal static void ProcessModels(float height)
    {
        // With no display models it only warns, so the slice flag and the workflow update are left
        // untouched.
        if (AppSettings.CountDisplayModels() == 0)
        {
            Profiler.WarnNoModels();
            return;
        }

        // The flag is set only around the AdjustHeight loop and is cleared before
        // RunWorkflowUpdate runs.
        AppSettings.IsSliceEnabled = true;
        List<RenderContext> models = AppSettings.GetDisplayModels();
        foreach (RenderContext model in models.Where(m => m.GetMode() == ItemKind3.Standard))
        {
            model.AdjustHeight(height);
        }
        AppSettings.IsSliceEnabled = false;
        AppSettings.RunWorkflowUpdate(false);
    }
}
