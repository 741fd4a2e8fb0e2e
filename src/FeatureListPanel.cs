/*
 * Lists every MARKER-layer object in a combo box and, on apply, moves each selected OBJECT-layer
 * group along Z until its GetAngle value equals the chosen marker's top Z. The marker list is
 * captured once in the constructor, and the combo entries are built from it in the same order.
 * Each move is recorded as a ScaledState, plus a LinkedCopyMover for every linked copy of the
 * moved group, and all of them join one undo group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.fobject;
using FCore.objects;

internal sealed class FeatureListPanel : PanelBase
{

    private List<string> values;

    private List<ObjectGroup> markers;

    private ComboControl2 scanres;

    private LabelControl container = AppStartup.Controls.CreateLabel(string.Empty, null);

    private IFrameSettings UIupdater = AppStartup.Controls.CreateFrame(null);

    public FeatureListPanel(IPrintMachine _dsk) : base(_dsk, LocalizedStrings.LocalizedText167(), true, true, false)
    {

        // Captured once, so markers added to the scene later do not appear until a new panel is
        // built.
        markers = SceneState.stlObjects.Where(a => a.GetAlignment() == DisplayLayer.MARKER).ToList();

        values = new List<string>();
        // Entry 0 is a fixed first item, so combo selection n maps to markers[n - 1].
        values.Add(LocalizedStrings.ResourceText080());

        foreach (var item in markers)
        {
            values.Add(item.Name);
        }

        update_settings();
    }

    private void update_settings()
    {
        BuildButtons(true);

        UIupdater.SetValues(new float[] { 100 });
        UIupdater.ApplyValues(new object[] { LocalizedStrings.SelectionCaption() });

        scanres = AppStartup.Controls.CreateCombo(EncodedStringTable.LookupString(-2032621987), null, values);
        scanres.SetOrder(300);

        UIupdater.ApplyValues(new object[] { EncodedStringTable.LookupString(-2032513257) });
        UIupdater.ApplyValues(new object[] { scanres });

        container.SetContent(UIupdater);

        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { container, PreviewControl });
    }

    protected override void onBtnApplySettings(object sender, EventArgs e)
    {
        float f = LatestValue();

        List<ICommandTarget> commands = new List<ICommandTarget>();

        SceneState.suspendRedraw = true;
        foreach (ObjectGroup item in SceneState.stlObjects.Where(a => a.IsSelected())
            .Where(a => a.GetAlignment() == DisplayLayer.OBJECT))
        {
            // Groups already at f are skipped. Example: a marker top Z of 12 and a GetAngle of 5
            // give delta 7, a translation by 7 along Z, and ScaledState(item, 5, 12).
            if (item.GetAngle() != f)
            {
                float delta = f - item.GetAngle();
                commands.Add(new ScaledState(item, item.GetAngle(), f));
                item.Translate(0f, 0f, delta);

                foreach (FLinkedCopy copy in SceneState.linkedCopies.Where(a => a.GetSourceId().Equals(item.Id)))
                {
                    // Each linked copy whose source id matches the moved group gets a
                    // LinkedCopyMover from its own scale to f.
                    commands.Add(new LinkedCopyMover(copy, copy.GetScale(), f));
                }
            }
        }
        SceneState.suspendRedraw = false;

        // The moves made while suspendRedraw (isTransformPreview) is set wait as pending transforms: running the group applies them.
        CompositeGroup group = SceneState.BuildUndoCommands(null);
        group.AddChildren(commands);
        SceneState.undoHistory.AddToHistory(group, false);
    }

    public float LatestValue()
    {
        // Selection 0 is the fixed first entry and yields 0f, so applying it targets zero.
        if (scanres.getSelection() == 0)
            return 0f;

        return markers[scanres.getSelection() - 1].GetPrimaryBounds().GetMax().Z;
    }

    protected override void onBtnApplyDefaults(object sender, EventArgs e)
    {
    }

}
