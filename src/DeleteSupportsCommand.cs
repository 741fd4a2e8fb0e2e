/*
 * Defines a command that collects what ExtractChildren returns from every display model into one
 * batch and pushes that batch onto the undo stack as a single step. When there are no display
 * models, it warns and stops. Otherwise it goes on only when the error logger call with two
 * resource strings returns true.
 */
using System;
using FCore.objects;

[ImageAttribute(SettingsPage.Supports, "This command will delete supports on selected parts.", 0)]
sealed class DeleteSupportsCommand2 : CommandBase3
{
    public DeleteSupportsCommand2() : base(ResourceStrings.GetString(1582378484))
    {
        SetLabel(ResourceStrings.GetString(1582548584));
        SetTooltip(ResourceStrings.GetString(1582548584));
        SetItemType(typeof(TargetSketch));
        SetCategory(ResourceStrings2.lcd());
    }

    public override string Code() {
        return ResourceStrings2.kyq();
    }

    public override string GetDescriptionText() {
        return ResourceStrings2.kyq();
    }

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);

        if (AppSettings.CountDisplayModels() == 0)
        {
            Profiler.WarnNoModels();
            return;
        }

        if (AppHost.GetErrorLogger().__nf5859e0acd80433d6a308163(ResourceStrings2.ncp(), ResourceStrings2.koi()))
        {
            // All parts go into one batch, so a single AddStep call records the whole deletion.
            var workList = new SupportBatch();
                
            foreach (RenderContext model in AppSettings.GetDisplayModels())
            {
                var workPart = model.ExtractChildren(true, true);
                // Models whose extraction is empty are skipped, so the batch holds only non-empty
                // results.
                if (workPart.HasAny()) { workList.AddRange(workPart.Commands); }
            }

            // An empty batch adds no undo step.
            if (workList.HasAny())
                AppSettings.UndoStack.AddStep(workList, false);
        }
    }
}
