/*
 * A toolbar command for marking mesh regions where supports must not be generated. Its OnChanged
 * handler registers a non-blocking generation request and, if the tool is accepted, loads each
 * active model's existing zone faces into the AppHost marks. When the request runs,
 * GenerateNoSupportZones turns the current marks into a fresh SupportPlan for each shown mesh
 * model. It then records all changes as one undo step and resets the tool. EndSupportGeneration
 * only hides the command.
 */
using System.Collections.Generic;
using System.Linq;
using FCore;
using FCore.cutrings;
using FCore.interfaces;
using FCore.objects;
using ZalvaRa;

[ImageAttribute(SettingsPage.SupportGenerationAdvanced, "With this command you can mark regions where you don't want any supports generated. ", 0)]
internal sealed class NoSupportZoneCommand : CommandBase
{
    public NoSupportZoneCommand()
        : base(ResourceStrings.GetString(1582376640))
    {
        AssignLabel(ResourceStrings.GetString(1582562338));
        AssignTooltip(ResourceStrings.GetString(1582562500));
        AssignItemType(typeof(ModelType));
        SetIsCollapsed(false);
        IsLocked(false);
        ToolbarOrder = 1185;
    }

    public override string Code()
    {
        return ResourceStrings2.lwg();
    }

    public override string GetDescriptionText()
    {
        return ResourceStrings2.lwh();
    }

    protected override void OnChanged(System.EventArgs a)
    {
        base.OnChanged(a);

        // The request carries EndSupportGeneration and GenerateNoSupportZones as callbacks, and is
        // set non-blocking and without autosave.
        GenerationRequest request = new GenerationRequest(GenerationMode.multiple, EndSupportGeneration, GenerateNoSupportZones);
        request.SetBlocking(false);
        request.UseAutoSave(false);

        // The command is enabled and shown, and existing zones are loaded, only when SetTool
        // accepts the request.
        if (AppSettings.SetTool(request, false))
        {
            SetIsEnabled(true);
            SetIsVisible(true);

            foreach (RenderContext model in AppSettings.GetActiveModels())
            {
                // Plans for which IsSupport returns true are skipped, so only existing zone plans
                // become marks.
                if (model.Overlay != null && model.Overlay.GetPlan() != null && !model.Overlay.GetPlan().IsSupport())
                {
                    List<Triangle> mmask = new List<Triangle>();
                    foreach (int i in model.Overlay.GetPlan().GetFaceIndices())
                    {
                        // Each face index becomes a triangle from the model's first mesh, tagged
                        // with model.Id, which GenerateNoSupportZones later matches through
                        // GetUniqueId.
                        var triangle = model.GetMeshList()
                            .First()
                            .CreateFaceTriangle(i, model.Id);
                        mmask.Add(triangle);
                    }

                    AppHost.ajpy()
                       .pdd.aabv.amqy(mmask, false);
                }
            }

            // pem is called once after the loop, even when no model had a plan.
            AppHost.ajpy()
               .pem();
        }
    }

    public void EndSupportGeneration()
    {
        SetIsVisible(false);
    }

    public void GenerateNoSupportZones()
    {
        Profiler.Begin();
        SupportBatch batch = new SupportBatch();
        // Only mesh models whose IsShown flag is set get a plan, and each one gets its own plan even
        // when it has no marks, which clears any earlier zone.
        foreach (RenderContext current in AppSettings.LoadedModels.Where(a => a.GetMode() == (ItemKind3)FObjectType.mesh && a.IsShown))
        {
            var model = current;
            // All marked triangles come back from amqw, and only those whose GetUniqueId equals
            // this model's Id are kept.
            List<Triangle> notes = ((IEnumerable<Triangle>)AppHost.ajpy()
                                  .pdd.aabv.amqw())
                                  .Where(a => a.GetUniqueId() == model.Id)
                                  .ToList();

            if (model.Overlay == null)
            {
                model.Overlay = new SupportData();
            }

            List<int> masks = notes.Select(n => n.GetIndex())
                                   .ToList();
            // The previous plan is disposed before the new one replaces it in the batch.
            if (model.Overlay.GetPlan() != null)
            {
                model.Overlay.GetPlan()
                   .Dispose();
            }

            SupportPlan plan = new SupportPlan(false, ResourceStrings.GetString(1582376679), masks, model);
            // Every model's change goes into the same batch, so undo reverts the whole run at
            // once.
            batch.Add(new SupportPlanChange(current, plan));
        }

        // The batch goes to the undo stack only when HasAny returns true, so a run that adds nothing
        // leaves no empty undo step.
        if (batch.HasAny())
        {
            AppSettings.UndoHistory.AddStep(batch, false);
        }

        Profiler.End();

        // ResetTool runs whether or not a step was recorded.
        AppSettings.ResetTool();
    }
}
