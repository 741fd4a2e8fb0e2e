/*
 * Lets the user mark regions where no supports are generated, in two stages. When the command
 * changes, it installs a SelectionTool that is given ResetSupportFlags and ApplyRegionMarkers as
 * callbacks. If the scene accepts that tool, the command hides and locks itself and fills the
 * shared scaleLayer with the faces already stored in each selected object's non-flipped support
 * settings. ApplyRegionMarkers later reads the triangles back out of scaleLayer and splits them by
 * object Id. It replaces each object's support settings with a new SupportSurface and records all
 * the changes as a single undo step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

[ToolbarHint(CommandCategory.SupportGenerationAdvanced, "With this command you can mark regions where you don't want any supports generated. ", 0)]
internal sealed class NoSupportRegionCommand : ElementBase2
{
    public NoSupportRegionCommand() : base(EncodedStringTable.LookupString(-2032648843))
    {
        SetCategory(EncodedStringTable.LookupString(-2032444715));
        SetDescription(EncodedStringTable.LookupString(-2032445121));
        SetElementType(typeof(MarkerIconDrawing));
        SetCompressed(false);
        SetPreview(false);
        Priority = 1185;
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText059();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText060();
    }

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        SelectionTool fValidation = new SelectionTool(DialogMode.Confirm, ResetSupportFlags, ApplyRegionMarkers);
        fValidation.SetKeepSelection(false);
        fValidation.SetIsRunning(false);
        // Everything in this block depends on SetTool returning true; when the scene rejects the
        // tool, the command stays visible and editable.
        if (SceneState.SetTool(fValidation, false))
        {
            SetHidden(true);
            SetReadOnly(true);
            List<Triangle6> fParams;
            Triangle6 subRequest10;
            foreach (ObjectGroup item in SceneState.GetSelectedObjects())
            {
                // Objects with no support parameters, with no settings, or with flipped settings
                // add nothing to the initial selection.
                if (item.SupportParams != null && item.SupportParams.GetSupportSettings() != null && !item.SupportParams.GetSupportSettings().GetIsFlipped())
                {
                    fParams = new List<Triangle6>();
                    foreach (int i in item.SupportParams.GetSupportSettings().GetElementIds())
                    {
                        // Each stored element id becomes a face on the first model part, tagged
                        // with the object's Id; ApplyRegionMarkers filters scaleLayer by that tag
                        // to give each object its own faces back.
                        subRequest10 = item.getModelParts().First().CreateFace(i, item.Id);
                        fParams.Add(subRequest10);
                    }
                    AppStartup.GetMainWindow().MainObject.scaleLayer.SetTriangles(fParams, false);
                }
            }
            AppStartup.GetMainWindow().CloseActiveTool();
        }
    }

    public void ResetSupportFlags()
    {
        // Undoes only the read-only state set in OnChanged; the command stays hidden.
        SetReadOnly(false);
    }

    public void ApplyRegionMarkers()
    {
        SelectionHelper.SetModeThree();
        CompositeGroup fBatch = new CompositeGroup();
        // Only shown objects aligned to DisplayLayer.Single receive new settings; all other
        // objects keep theirs untouched.
        foreach (ObjectGroup item2 in SceneState.stlObjects.Where((ObjectGroup FParam) => FParam.GetAlignment() == DisplayLayer.Single && FParam.IsShown))
        {
            List<Triangle6> source = AppStartup.GetMainWindow().MainObject.scaleLayer.GetTriangles().Where(delegate(Triangle6 a)
            {
                Triangle6 polyData = a;
                return polyData.GetId() == item2.Id;
            }).ToList();
            if (item2.SupportParams == null)
            {
                item2.SupportParams = new SupportObjectSet();
            }
            // The layer value of each tagged triangle becomes an element id of the new surface; an
            // object with no tagged triangles still gets a SupportSurface, with an empty list.
            List<int> value = source.Select((Triangle6 FParam) => FParam.GetLayer()).ToList();
            if (item2.SupportParams.GetSupportSettings() != null)
            {
                // The previous settings are disposed before the replacement is built, so the old
                // settings object must not be used afterwards.
                item2.SupportParams.GetSupportSettings().Dispose();
            }
            SupportSurface fPolygonList = new SupportSurface(false, EncodedStringTable.LookupString(-2032648870), value, item2);
            // Collecting each object's change in one CompositeGroup lets a single undo step revert
            // all objects together.
            fBatch.AddChild(new SettingsBinding(item2, fPolygonList));
        }
        // No undo step is recorded when no object matched the filter.
        if (fBatch.HasChildren())
        {
            SceneState.undoHistory.RunStep(fBatch, false);
        }
        // Selection mode and the scene tool are restored whether or not anything was recorded.
        SelectionHelper.SetModeOne();
        SceneState.ResetTool();
    }
}
