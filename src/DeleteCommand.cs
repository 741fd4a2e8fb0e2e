/*
 * Deletes the current selection. The constructor registers the command and binds it to the Delete
 * key. OnChanged does the work and follows one of two paths. While the mark tool is active, it
 * removes mark items and their matching nodes, one undo step per selected object. Otherwise it
 * gathers whole objects, linked copies, attached objects and partial lattice selections into one
 * composite undo step, pushes a second batch onto the AppSettings undo stack, and disposes ready
 * extra objects. Both paths end by publishing refresh messages and refreshing two panels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.fobject;
using FCore.fservices;
using FCore.objects;

/**
 * Command which deletes the current selection in the scene graph.
 */
[ToolbarHint("Delete", CommandCategory.Edit,
    "Will delete the current selection.", 0)]
internal sealed class DeleteCommand : ElementBase2
{
    public DeleteCommand() :
        base(EncodedStringTable.LookupString(-2032532135))
    {
        SetCategory(EncodedStringTable.LookupString(-2032478363));
        SetDescription(EncodedStringTable.LookupString(-2032496320));
        SetElementType(typeof(LineOverlay));

        SetKeyCode(KeyService.FKey.Delete);
        SetAllowKeyPreventDefault(true);
        // The help text is the same localized string that GetTag returns.
        SetHelpText(LocalizedStrings.LocalizedText2032478363());
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText2032478363();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText2032496320();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // Mark-tool path: each selected object gets its own composite, so undo restores one
        // object's mark edits at a time.
        if (SceneState.IsToolOfType(typeof(ObjectMarkPage)))
        {
            DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032634353));

            foreach (ObjectGroup fStl in SceneState.GetSelectedObjects())
            {
                // Objects without mark data have nothing to remove and are skipped.
                if (fStl.MarkData == null)
                {
                    continue;
                }

                CompositeGroup commandManager = new CompositeGroup();
                // The items are copied with ToList before the loop. Only items whose IsLocked
                // returns true are queued; all others are passed over.
                foreach (ModelItem element in fStl.MarkData.GetItems().ToList())
                {
                    if (!element.IsLocked())
                    {
                        continue;
                    }

                    List<Node> nodes = fStl.MarkData.GetNodes();
                    // Every node whose Id equals the item's id is queued before the item itself,
                    // so an item and its nodes are removed and restored together.
                    foreach (Node node in nodes.Where(n => n.Id.Equals(element.GetItemId())))
                    {
                        commandManager.AddChild(new TreeItemAdapter(fStl, node));
                    }

                    commandManager.AddChild(new SceneObjectBinding(fStl, element));
                }

                // Objects that yielded no commands add nothing to the undo history and publish no
                // refresh event.
                if (commandManager.HasChildren())
                {
                    SceneState.undoHistory.Execute(commandManager, false);
                    MessageBus.GetInstance().Publish<RefreshEvent>(new RefreshEvent());
                }
            }
        }
        else
        {
            // Every deletion in this branch is added to this composite, so one undo restores all
            // of it.
            CompositeGroup commandUndo = new CompositeGroup();

            foreach (ObjectGroup fStl in SceneState.stlObjects)
            {
                if (fStl.IsSelected())
                {
                    // The whole object is removed only when every mesh is selected. For example,
                    // with 2 of 3 meshes selected, nothing is queued and one message is logged per
                    // selected mesh. An object with zero meshes passes the check, since 0 equals
                    // 0.
                    if (fStl.GetMeshes().Count(m => m.IsSelected()) != fStl.GetMeshes().Count)
                    {
                        foreach (MeshModel element in fStl.GetMeshes().Where(m => m.IsSelected()).ToList())
                        {
                            DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032634249));
                        }
                    }
                    else
                    {
                        commandUndo.AddChild(new StlListCommand(fStl));
                        // Linked copies whose source is the deleted object are removed along with
                        // it.
                        foreach (FLinkedCopy flc in SceneState.linkedCopies.Where(c => c.GetSourceId().Equals(fStl.Id)))
                        {
                            commandUndo.AddChild(new LinkedCopyItem(flc));
                        }
                    }
                }

                // Children are checked on every object, not just selected ones, so a selected
                // attachment is deleted even when its parent is not.
                foreach (AttachedObjectGroup attached in fStl.GetChildren().Where(c => c.IsSelected()).ToList())
                {
                    SupportLattice lattice = attached as SupportLattice;
                    if (lattice == null)
                    {
                        commandUndo.AddChild(new ItemRegistration(fStl, attached));
                        continue;
                    }

                    // A lattice with no partial selection is removed as a whole, in the same way
                    // as any other attachment.
                    if (!lattice.HasPartialSelection())
                    {
                        commandUndo.AddChild(new ItemRegistration(fStl, attached));
                        continue;
                    }

                    List<StructuralMember> nodes = lattice.GetActiveNodes().ToList();
                    List<NodeLine> beams = lattice.GetActiveBeams().ToList();
                    List<BraceElement> plates = lattice.GetActivePlates().ToList();
                    // The parts start as the active nodes, beams and plates. When the overlay is
                    // visible, the selected parts are used instead.
                    if (SceneState.IsOverlayVisible())
                    {
                        nodes = lattice.GetSelectedNodes().ToList();
                        beams = lattice.GetSelectedBeams().ToList();
                        plates = lattice.GetSelectedPlates().ToList();
                    }

                    foreach (NodeLine beam in beams)
                    {
                        // An end node with exactly one connection would be left hanging, so it is
                        // deleted with the beam. AddUnique keeps the lists free of duplicates.
                        if (beam.StartNode.Connections.Count == 1)
                        {
                            ListUtil.AddUnique<StructuralMember>(nodes, beam.StartNode);
                        }

                        if (beam.EndNode.Connections.Count == 1)
                        {
                            ListUtil.AddUnique<StructuralMember>(nodes, beam.EndNode);
                        }

                        foreach (BraceElement brace in beam.Branches)
                        {
                            ListUtil.AddUnique<BraceElement>(plates, brace);
                        }
                    }

                    commandUndo.AddChild(new ExportBatch(lattice, nodes, beams, plates, true));
                    // If the selection covers every plate, beam and node, the lattice object
                    // itself is also removed.
                    if (lattice.plates.Count == plates.Count && beams.Count == lattice.GetBeams().Count &&
                        lattice.GetNodes().Count == nodes.Count)
                    {
                        commandUndo.AddChild(new ItemRegistration(fStl, attached));
                    }

                    // The attachment is deselected once its removal is queued.
                    attached.Deselect(0u);
                }
            }

            foreach (FLinkedCopy flc in SceneState.linkedCopies.Where(c => c.IsSelected()))
            {
                commandUndo.AddChild(new LinkedCopyItem(flc));
            }

            // The composite runs even when it has no children.
            SceneState.undoHistory.Execute(commandUndo, false);
            // The drawn view's selected models and linked copies (AppSettings) are removed as one AppSettings undo step.
            SupportBatch models = new SupportBatch();
            models.AddRange(AppSettings.LoadedModels.Where(m => m.IsSelected()).Select(m => new FStlRegistration(m)).ToList());
            models.AddRange(AppSettings.LinkedCopies.Where(c => c.IsMarked()).Select(c => new LinkedCopyRegistration(c)).ToList());
            // The batch is pushed only when it has at least one item.
            if (models.HasItems())
            {
                AppSettings.UndoStack.Push(models, false);
            }
            MessageBus.GetInstance().SetSticky<ChangedMessage2>(new ChangedMessage2());

            int removed = 0;
            // ToList takes a snapshot, so extraObjects can be changed inside the loop. Only jobs
            // whose IsReady returns true are disposed and removed.
            foreach (PrintJob toRemove in SceneState.extraObjects.Where(j => j.IsReady()).ToList())
            {
                toRemove.Dispose();
                SceneState.extraObjects.Remove(toRemove);
                removed++;
            }

            // The change event is published only when something was removed.
            if (removed > 0)
            {
                MessageBus.GetInstance().Publish<ExtraObjectsChangedEvent>(new ExtraObjectsChangedEvent());
            }
        }

        // Runs after either branch, so the panels refresh whichever path was taken.
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, true, false, true, false, true));
        AppStartup.GetMainWindow().RefreshPanel<PanelRefreshArgs>();
        AppStartup.GetMainWindow().RefreshPanel<AttachedObjectEditor>();
    }
}
