/*
 * Reads the dimensions of the visible support lattices attached to the selected scene objects,
 * shows the most frequent value of each dimension in float inputs, and turns an edit of any input
 * into one undoable batch. RefreshValues rebuilds m_lattices from the selection, then fills the
 * inputs while m_updating_values is set, so the change handlers ignore those writes. Each handler
 * walks the same lattices through EnumerateSeries, EnumerateBars or EnumerateLines and hands its
 * commands to ApplyCommands. Entering or moving over an input redraws a preview bitmap through
 * RenderChart. Dispose sets m_disposing before it releases the bitmap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using FCore.objects;

/// <summary>
/// Panel showing and editing the dimensions of the selected support lattices
/// </summary>
internal sealed partial class ChartRenderer2 : PersistentControl
{
    /// <summary>
    /// Lattices gathered by the last RefreshValues call. Every enumerator and ApplyCommands read
    /// this list, so edits act on the selection as of that refresh. RefreshValues must have run
    /// once before any handler or Dispose uses it.
    /// </summary>
    private List<SupportLattice> m_lattices;
    /// <summary>
    /// True only while RefreshValues writes into the inputs. Every change handler returns at once
    /// while it is set, so filling the inputs pushes no undo batches.
    /// </summary>
    private bool m_updating_values;
    /// <summary>
    /// Offscreen target reused between renders. It is replaced only when the preview size changes,
    /// and this panel disposes it.
    /// </summary>
    private SKBitmap m_preview_bitmap;
    /// <summary>
    /// Set by Dispose so that RenderChart stops before it touches the bitmap being released.
    /// </summary>
    private bool m_disposing;

    /// <summary>
    /// Receives the rendered diagram. Its current size sets the bitmap size.
    /// </summary>
    private ColorBrush m_preview;
    private IDocumentStore m_document;
    private IFrameSettings m_frameMain;
    /// <summary>
    /// When checked, a partly selected lattice contributes all its parts instead of only its active
    /// ones.
    /// </summary>
    private CheckBoxInput m_showAll;

    private LabelControl m_tipLabel;
    private IFrameSettings m_frameTips;
    private IFloatSettings m_tipSize;
    private IFloatSettings m_tipContactWidth;
    private IFloatSettings m_tipBeamWidth;

    private LabelControl m_beamLabel;
    private IFrameSettings m_frameBeams;
    private IFloatSettings m_beamTopWidth;
    private IFloatSettings m_beamBottomWidth;

    private LabelControl m_braceLabel;
    private IFrameSettings m_frameBraces;
    private IFloatSettings m_braceWidth;
    private IFloatSettings m_braceHeight;

    private LabelControl m_baseLabel;
    private IFrameSettings m_frameBases;
    private IFloatSettings m_baseHeight;
    private IFloatSettings m_baseTopRadius;
    private IFloatSettings m_baseSize;

    private Button2 m_firstButton;
    private Button2 m_secondButton;
    private Button2 m_thirdButton;

    /// <summary>
    /// Collects the visible support lattices of all selected objects
    /// </summary>
    public static List<SupportLattice> CollectSeries()
    {
        // Keeps only children that are visible and are SupportLattice instances. A group without
        // such children adds nothing, and an empty selection gives an empty list.
        List<SupportLattice> lattices = new List<SupportLattice>();
        foreach (ObjectGroup group in SceneState.GetSelectedObjects())
        {
            List<AttachedObjectGroup> children = group.GetChildren();
            foreach (AttachedObjectGroup child in children.Where(c => c.IsVisible))
            {
                SupportLattice lattice = child as SupportLattice;
                if (lattice != null)
                {
                    lattices.Add(lattice);
                }
            }
        }
        return lattices;
    }

    /// <summary>
    /// Returns true only when the lattice is partly selected and show-all is unchecked. A lattice
    /// that is not partly selected always contributes all its parts.
    /// </summary>
    private bool UsesActiveParts(SupportLattice lattice)
    {
        if (!lattice.IsPartlySelected())
        {
            return false;
        }
        if (m_showAll.IsChecked())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Lazily yields the nodes whose Orientation matches mode, lattice by lattice. Because it is
    /// lazy, UsesActiveParts and the show-all box are read again on each enumeration.
    /// </summary>
    public IEnumerable<StructuralMember> EnumerateSeries(AxisMode mode)
    {
        foreach (SupportLattice lattice in m_lattices)
        {
            List<StructuralMember> nodes = UsesActiveParts(lattice) ? lattice.GetActiveNodes() : lattice.GetNodes();
            foreach (StructuralMember node in nodes)
            {
                if (node.Orientation == mode)
                {
                    yield return node;
                }
            }
        }
    }

    /// <summary>
    /// Yields every brace of each lattice with no kind filter, taking only the active plates when
    /// UsesActiveParts is true.
    /// </summary>
    public IEnumerable<BraceElement> EnumerateBars()
    {
        foreach (SupportLattice lattice in m_lattices)
        {
            List<BraceElement> braces = UsesActiveParts(lattice) ? lattice.GetActivePlates() : lattice.plates;
            foreach (BraceElement brace in braces)
            {
                yield return brace;
            }
        }
    }

    /// <summary>
    /// Follows the same active-or-all choice for beams and yields only those whose EndKind equals
    /// kind.
    /// </summary>
    public IEnumerable<NodeLine> EnumerateLines(BeamKind kind)
    {
        foreach (SupportLattice lattice in m_lattices)
        {
            List<NodeLine> beams = UsesActiveParts(lattice) ? lattice.GetActiveBeams() : lattice.GetBeams();
            foreach (NodeLine beam in beams)
            {
                if (beam.EndKind == kind)
                {
                    yield return beam;
                }
            }
        }
    }

    /// <summary>
    /// Fills all inputs with the most frequent values of the selected supports
    /// </summary>
    public void RefreshValues()
    {
        // Set before any SetWidth call below, because those writes may raise change events that
        // would otherwise push undo commands. It is cleared at the end.
        m_updating_values = true;
        // Refreshing the list here ties all later edits to the current selection.
        m_lattices = CollectSeries();

        int braceCount = 0;
        int beamCount = 0;
        int tipCount = 0;
        int baseCount = 0;
        List<float> tipSizes = new List<float>();
        List<float> tipContactWidths = new List<float>();
        List<float> tipBeamWidths = new List<float>();
        List<float> beamTopWidths = new List<float>();
        List<float> beamBottomWidths = new List<float>();
        List<float> braceHeights = new List<float>();
        List<float> braceWidths = new List<float>();
        List<float> baseTopRadii = new List<float>();
        List<float> baseSizes = new List<float>();
        List<float> baseHeights = new List<float>();

        foreach (StructuralMember tip in EnumerateSeries(AxisMode.Tip))
        {
            tipCount++;
            tipSizes.Add(tip.Size);
            // Contact and beam widths are read only for tips with exactly one connection. The
            // connection's width at the tip gives the contact width, and its width at the far node
            // gives the beam width. Tips with zero or several connections still count toward
            // tipCount and still add a size.
            if (tip.Connections.Count == 1)
            {
                tipContactWidths.Add(tip.Connections[0].GetWidthAt(tip));
                tipBeamWidths.Add(tip.Connections[0].GetWidthAt(tip.Connections[0].GetOtherNode(tip)));
            }
        }

        foreach (BraceElement brace in EnumerateBars())
        {
            // Brace height is read from Scale and brace width from Width. OnBraceHeightChanged and
            // OnBraceWidthChanged write these back through RedoHeight and RedoWidth.
            braceHeights.Add(brace.Scale);
            braceWidths.Add(brace.Width);
            braceCount++;
        }

        foreach (NodeLine beam in EnumerateLines(BeamKind.Trunk))
        {
            beamTopWidths.Add(beam.GetWidthAtTop());
            beamBottomWidths.Add(beam.GetWidthAtBottom());
            beamCount++;
        }

        foreach (StructuralMember node in EnumerateSeries(AxisMode.Base))
        {
            baseTopRadii.Add(node.TopRadius);
            baseSizes.Add(node.Size);
            // The shown base height is twice the node's Z position, so Z = 1.5 gives 3.
            // OnBaseHeightChanged halves the value again.
            baseHeights.Add(node.Position.Z * 2f);
            baseCount++;
        }

        // Each input receives the most frequent value of its list. The input's current value is
        // passed along with the list.
        m_tipSize.SetWidth(RandomUtils.MostFrequentValue(tipSizes, m_tipSize.GetWidth()));
        m_tipContactWidth.SetWidth(RandomUtils.MostFrequentValue(tipContactWidths, m_tipContactWidth.GetWidth()));
        m_tipBeamWidth.SetWidth(RandomUtils.MostFrequentValue(tipBeamWidths, m_tipBeamWidth.GetWidth()));
        m_beamTopWidth.SetWidth(RandomUtils.MostFrequentValue(beamTopWidths, m_beamTopWidth.GetWidth()));
        m_beamBottomWidth.SetWidth(RandomUtils.MostFrequentValue(beamBottomWidths, m_beamBottomWidth.GetWidth()));
        m_braceWidth.SetWidth(RandomUtils.MostFrequentValue(braceWidths, m_braceWidth.GetWidth()));
        m_braceHeight.SetWidth(RandomUtils.MostFrequentValue(braceHeights, m_braceHeight.GetWidth()));
        m_baseTopRadius.SetWidth(RandomUtils.MostFrequentValue(baseTopRadii, m_baseTopRadius.GetWidth()));
        m_baseSize.SetWidth(RandomUtils.MostFrequentValue(baseSizes, m_baseSize.GetWidth()));
        m_baseHeight.SetWidth(RandomUtils.MostFrequentValue(baseHeights, m_baseHeight.GetWidth()));

        // Each header joins a localized section name, the number of items found for that section
        // and a shared localized word, with fixed lookup strings between them.
        m_tipLabel.SetText(LocalizedStrings.LocalizedText0032() + EncodedStringTable.LookupString(-2032504282) + tipCount.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText2762() + EncodedStringTable.LookupString(-2032505053));
        m_beamLabel.SetText(LocalizedStrings.LocalizedText2023() + EncodedStringTable.LookupString(-2032504282) + beamCount.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText2762() + EncodedStringTable.LookupString(-2032505053));
        m_braceLabel.SetText(LocalizedStrings.BracesText() + EncodedStringTable.LookupString(-2032504282) + braceCount.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText2762() + EncodedStringTable.LookupString(-2032505053));
        m_baseLabel.SetText(LocalizedStrings.LocalizedText2032484369() + EncodedStringTable.LookupString(-2032504282) + baseCount.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText2762() + EncodedStringTable.LookupString(-2032505053));

        m_updating_values = false;
    }

    protected override void OnInitializeLayout()
    {
        // Connects each input's change event to a handler that builds undo commands. The entered
        // and moved events only trigger a preview redraw.
        primaryAction.AddClick(new EventHandler(OnPrimaryClicked));
        m_showAll.AddCheckedChanged(new EventHandler(OnShowAllChanged));
        m_tipSize.AddChanged(new EventHandler(OnTipSizeChanged));
        // The contact width belongs to the tip's end of its single connection. It goes to newX
        // when the tip is the connection's StartNode and to newY otherwise.
        m_tipContactWidth.AddChanged(new EventHandler((sender, e) =>
        {
            if (m_updating_values) return;

            List<UndoCommand2> commands = new List<UndoCommand2>();
            float value = m_tipContactWidth.GetWidth();
            foreach (StructuralMember tip in EnumerateSeries(AxisMode.Tip))
            {
                if (tip.Connections.Count == 1)
                {
                    if (tip.Connections[0].StartNode == tip)
                    {
                        commands.Add(new PositionMemento(tip.Connections[0]) { newX = value });
                    }
                    else
                    {
                        commands.Add(new PositionMemento(tip.Connections[0]) { newY = value });
                    }
                }
            }
            ApplyCommands(commands);
        }));
        // The beam width goes to the end opposite the one the contact width uses. The same value
        // is also set as NewYaw on the far node, the field OnTipSizeChanged uses for tip size, so
        // each tip adds two commands.
        m_tipBeamWidth.AddChanged(new EventHandler((sender, e) =>
        {
            if (m_updating_values) return;

            List<UndoCommand2> commands = new List<UndoCommand2>();
            float value = m_tipBeamWidth.GetWidth();
            foreach (StructuralMember tip in EnumerateSeries(AxisMode.Tip))
            {
                if (tip.Connections.Count == 1)
                {
                    if (tip.Connections[0].StartNode == tip)
                    {
                        commands.Add(new PositionMemento(tip.Connections[0]) { newY = value });
                    }
                    else
                    {
                        commands.Add(new PositionMemento(tip.Connections[0]) { newX = value });
                    }
                    commands.Add(new TransformUndoCommand(tip.Connections[0].GetOtherNode(tip)) { NewYaw = value });
                }
            }
            ApplyCommands(commands);
        }));
        m_beamTopWidth.AddChanged(new EventHandler(OnBeamTopWidthChanged));
        m_beamBottomWidth.AddChanged(new EventHandler(OnBeamBottomWidthChanged));
        m_braceWidth.AddChanged(new EventHandler(OnBraceWidthChanged));
        m_braceHeight.AddChanged(new EventHandler(OnBraceHeightChanged));
        // The top radius, read from TopRadius in RefreshValues, is written through NewPitch on
        // each base node.
        m_baseTopRadius.AddChanged(new EventHandler((sender, e) =>
        {
            if (m_updating_values) return;

            List<UndoCommand2> commands = new List<UndoCommand2>();
            float value = m_baseTopRadius.GetWidth();
            foreach (StructuralMember node in EnumerateSeries(AxisMode.Base))
            {
                commands.Add(new TransformUndoCommand(node) { NewPitch = value });
            }
            ApplyCommands(commands);
        }));
        m_baseSize.AddChanged(new EventHandler(OnBaseSizeChanged));
        m_baseHeight.AddChanged(new EventHandler(OnBaseHeightChanged));

        // Entering or moving over any input only redraws the preview. Values change only through
        // the changed events above.
        m_tipSize.AddEntered(new EventHandler(OnHighlightChanged));
        m_tipContactWidth.AddEntered(new EventHandler(OnHighlightChanged));
        m_tipBeamWidth.AddEntered(new EventHandler(OnHighlightChanged));
        m_beamTopWidth.AddEntered(new EventHandler(OnHighlightChanged));
        m_beamBottomWidth.AddEntered(new EventHandler(OnHighlightChanged));
        m_braceWidth.AddEntered(new EventHandler(OnHighlightChanged));
        m_braceHeight.AddEntered(new EventHandler(OnHighlightChanged));
        m_baseTopRadius.AddEntered(new EventHandler(OnHighlightChanged));
        m_baseSize.AddEntered(new EventHandler(OnHighlightChanged));
        m_baseHeight.AddEntered(new EventHandler(OnHighlightChanged));

        m_tipSize.AddMoved(new EventHandler(OnHighlightChanged));
        m_tipContactWidth.AddMoved(new EventHandler(OnHighlightChanged));
        m_tipBeamWidth.AddMoved(new EventHandler(OnHighlightChanged));
        m_beamTopWidth.AddMoved(new EventHandler(OnHighlightChanged));
        m_beamBottomWidth.AddMoved(new EventHandler(OnHighlightChanged));
        m_braceWidth.AddMoved(new EventHandler(OnHighlightChanged));
        m_braceHeight.AddMoved(new EventHandler(OnHighlightChanged));
        m_baseTopRadius.AddMoved(new EventHandler(OnHighlightChanged));
        m_baseSize.AddMoved(new EventHandler(OnHighlightChanged));
        m_baseHeight.AddMoved(new EventHandler(OnHighlightChanged));

        // The base class runs after all handlers are attached.
        base.OnInitializeLayout();
    }

    /// <summary>
    /// Toggling show-all changes which parts the enumerators yield, so the inputs are refilled from
    /// the new set.
    /// </summary>
    private void OnShowAllChanged(object sender, EventArgs e)
    {
        RefreshValues();
    }

    private void OnHighlightChanged(object sender, EventArgs e)
    {
        RefreshView();
    }

    /// <summary>
    /// Halves the entered height back into a Z coordinate and keeps the node's X and Y. An input of
    /// 6 moves the base node to Z = 3.
    /// </summary>
    private void OnBaseHeightChanged(object sender, EventArgs e)
    {
        if (m_updating_values) return;

        List<UndoCommand2> commands = new List<UndoCommand2>();
        float value = m_baseHeight.GetWidth();
        foreach (StructuralMember node in EnumerateSeries(AxisMode.Base))
        {
            commands.Add(new TransformUndoCommand(node) { NewRotation = new Vector33(node.Position.GetXY(), value / 2f) });
        }
        ApplyCommands(commands);
    }

    /// <summary>
    /// Base size is written through NewYaw, the same field that tip size uses.
    /// </summary>
    private void OnBaseSizeChanged(object sender, EventArgs e)
    {
        if (m_updating_values) return;

        List<UndoCommand2> commands = new List<UndoCommand2>();
        float value = m_baseSize.GetWidth();
        foreach (StructuralMember node in EnumerateSeries(AxisMode.Base))
        {
            commands.Add(new TransformUndoCommand(node) { NewYaw = value });
        }
        ApplyCommands(commands);
    }

    /// <summary>
    /// The bottom width goes to whichever end of each trunk beam is lower. It is written to newX
    /// when the lower node is StartNode and to newY otherwise, so a beam whose end node lies lower
    /// gets newY.
    /// </summary>
    private void OnBeamBottomWidthChanged(object sender, EventArgs e)
    {
        if (m_updating_values) return;

        List<UndoCommand2> commands = new List<UndoCommand2>();
        float value = m_beamBottomWidth.GetWidth();
        foreach (NodeLine beam in EnumerateLines(BeamKind.Trunk))
        {
            if (beam.GetLowerNode() == beam.StartNode)
            {
                commands.Add(new PositionMemento(beam) { newX = value });
            }
            else
            {
                commands.Add(new PositionMemento(beam) { newY = value });
            }
        }
        ApplyCommands(commands);
    }

    /// <summary>
    /// Mirrors the bottom-width handler and targets the upper node's end of each trunk beam.
    /// </summary>
    private void OnBeamTopWidthChanged(object sender, EventArgs e)
    {
        if (m_updating_values) return;

        List<UndoCommand2> commands = new List<UndoCommand2>();
        float value = m_beamTopWidth.GetWidth();
        foreach (NodeLine beam in EnumerateLines(BeamKind.Trunk))
        {
            if (beam.GetUpperNode() == beam.StartNode)
            {
                commands.Add(new PositionMemento(beam) { newX = value });
            }
            else
            {
                commands.Add(new PositionMemento(beam) { newY = value });
            }
        }
        ApplyCommands(commands);
    }

    /// <summary>
    /// Writes the new size as NewYaw on every tip node yielded by the current filter.
    /// </summary>
    private void OnTipSizeChanged(object sender, EventArgs e)
    {
        if (m_updating_values) return;

        List<UndoCommand2> commands = new List<UndoCommand2>();
        float value = m_tipSize.GetWidth();
        foreach (StructuralMember tip in EnumerateSeries(AxisMode.Tip))
        {
            commands.Add(new TransformUndoCommand(tip) { NewYaw = value });
        }
        ApplyCommands(commands);
    }

    /// <summary>
    /// Sets only RedoHeight on each brace. Width is left to OnBraceWidthChanged.
    /// </summary>
    private void OnBraceHeightChanged(object sender, EventArgs e)
    {
        if (m_updating_values) return;

        List<UndoCommand2> commands = new List<UndoCommand2>();
        float value = m_braceHeight.GetWidth();
        foreach (BraceElement brace in EnumerateBars())
        {
            commands.Add(new SizeUndoAction(brace) { RedoHeight = value });
        }
        ApplyCommands(commands);
    }

    private void OnBraceWidthChanged(object sender, EventArgs e)
    {
        if (m_updating_values) return;

        List<UndoCommand2> commands = new List<UndoCommand2>();
        float value = m_braceWidth.GetWidth();
        foreach (BraceElement brace in EnumerateBars())
        {
            commands.Add(new SizeUndoAction(brace) { RedoWidth = value });
        }
        ApplyCommands(commands);
    }

    /// <summary>
    /// Pushes the commands as one undoable batch
    /// </summary>
    private void ApplyCommands(List<UndoCommand2> commands)
    {
        if (commands == null || commands.Count == 0) return;

        int hash = 17;
        foreach (UndoCommand2 command in commands)
        {
            command.AccumulateHash(ref hash);
        }

        // The batch carries the current lattice list together with the commands and their combined
        // hash.
        ActionBatch batch = new ActionBatch(m_lattices, commands, hash);
        SceneState.undoHistory.Push(batch, false);
    }

    /// <summary>
    /// Refills the inputs when the license records change.
    /// </summary>
    private void OnLicenseRecordsChanged(LicenseRecordList records)
    {
        RefreshValues();
    }

    /// <summary>
    /// Refills the inputs after a change message, so the shown values follow the model.
    /// </summary>
    private void OnChangedMessage(ChangedMessage2 message)
    {
        RefreshValues();
    }

    /// <summary>
    /// Every view refresh redraws the diagram.
    /// </summary>
    protected override void RefreshView()
    {
        RenderChart();
    }

    /// <summary>
    /// Renders the support diagram into the preview
    /// </summary>
    public void RenderChart()
    {
        // Stops once Dispose has begun.
        if (m_disposing) return;

        int width = m_preview.GetWidth();
        int height = m_preview.GetHeight();
        // A zero-size preview, for example a collapsed one, skips drawing and keeps the previous
        // bitmap.
        if (width <= 0 || height <= 0) return;

        // A new bitmap is made only on the first render or after a resize, and the old one is
        // disposed first.
        if (m_preview_bitmap == null || width != m_preview_bitmap.Width || height != m_preview_bitmap.Height)
        {
            if (m_preview_bitmap != null)
            {
                m_preview_bitmap.Dispose();
            }
            m_preview_bitmap = DrawingHelpers.CreateBlankBitmap(width, height);
        }

        using (SKCanvas canvas = new SKCanvas(m_preview_bitmap))
        {
            // Cleared to transparent on each render so no earlier frame remains.
            canvas.Clear(SKColors.Transparent);
            DrawDiagram(width, height, canvas);
        }

        m_preview.SetImage(m_preview_bitmap);
    }

    /// <summary>
    /// Draws a fixed schematic of one support, not the selected data. Integer division places the
    /// points. With width 200 and height 240, the tip is at (50,20), the joint at (100,60), the
    /// base top at 11*20-40 = 180 and the base bottom at 210.
    /// </summary>
    private void DrawDiagram(int width, int height, SKCanvas canvas)
    {
        float baseOffset = 40f;
        float tipSize = 20f;
        float jointSize = 30f;
        float beamBottomSize = 40f;
        float baseTopSize = 80f;
        float baseBottomSize = 100f;

        SKPoint tip = new SKPoint(width / 4, height / 12);
        SKPoint joint = new SKPoint(width / 2, height / 4);
        SKPoint baseTop = new SKPoint(width / 2, 11 * (height / 12) - (int)baseOffset);
        SKPoint baseBottom = new SKPoint(width / 2, 11 * (height / 12) - 10);

        // The backdrop is the quadrilateral from the tip to (0, 2*tip.Y), the origin and (2*tip.X,
        // 0), around the top-left corner.
        SKPoint[] backdrop = new SKPoint[] { tip, new SKPoint(0f, tip.Y * 2f), new SKPoint(0f, 0f), new SKPoint(tip.X * 2f, 0f) };
        DrawingHelpers.DrawNodeBackdrop(canvas, backdrop, false, false, false);

        // Arrows run tip to joint, joint to base top and base top to base bottom, with a width
        // given for each end.
        DrawingHelpers.DrawArrow(canvas, tip, joint, tipSize, jointSize);
        DrawingHelpers.DrawArrow(canvas, joint, baseTop, jointSize, beamBottomSize);
        DrawingHelpers.DrawArrow(canvas, baseTop, baseBottom, baseTopSize, baseBottomSize);
        DrawingHelpers.DrawNodeDot(canvas, tip, tipSize);
        DrawingHelpers.DrawNodeDot(canvas, joint, jointSize);

        // Each dimension line takes the highlight color when its input is enabled. Each sits at a
        // fixed offset from its point, and the base height line runs at x = 4 from base top to
        // base bottom.
        DrawingHelpers.DrawDimensionLine(GetHighlightColor(m_tipSize.IsEnabled()), canvas, new SKPoint(tip.X - tipSize / 2, tip.Y), new SKPoint(tip.X + tipSize / 2, tip.Y), null);
        DrawingHelpers.DrawDimensionLine(GetHighlightColor(m_tipContactWidth.IsEnabled()), canvas, new SKPoint(tip.X - tipSize / 2 + 10f, tip.Y + 20f), new SKPoint(tip.X + tipSize / 2 + 10f, tip.Y + 10f), null);
        DrawingHelpers.DrawDimensionLine(GetHighlightColor(m_tipBeamWidth.IsEnabled()), canvas, new SKPoint(joint.X - jointSize / 2, joint.Y), new SKPoint(joint.X + jointSize / 2, joint.Y), null);
        DrawingHelpers.DrawDimensionLine(GetHighlightColor(m_beamTopWidth.IsEnabled()), canvas, new SKPoint(joint.X - jointSize / 2, joint.Y + 30f), new SKPoint(joint.X + jointSize / 2, joint.Y + 30f), null);
        DrawingHelpers.DrawDimensionLine(GetHighlightColor(m_beamBottomWidth.IsEnabled()), canvas, new SKPoint(baseTop.X - beamBottomSize / 2, baseTop.Y - 50f), new SKPoint(baseTop.X + beamBottomSize / 2, baseTop.Y - 50f), null);
        DrawingHelpers.DrawDimensionLine(GetHighlightColor(m_baseHeight.IsEnabled()), canvas, new SKPoint(4f, baseTop.Y), new SKPoint(4f, baseBottom.Y), null);
        DrawingHelpers.DrawDimensionLine(GetHighlightColor(m_baseTopRadius.IsEnabled()), canvas, new SKPoint(baseTop.X - baseTopSize / 2, baseTop.Y - 25f), new SKPoint(baseTop.X + baseTopSize / 2, baseTop.Y - 25f), null);
        DrawingHelpers.DrawDimensionLine(GetHighlightColor(m_baseSize.IsEnabled()), canvas, new SKPoint(baseBottom.X - baseBottomSize / 2, baseBottom.Y + 15f), new SKPoint(baseBottom.X + baseBottomSize / 2, baseBottom.Y + 15f), null);
    }

    /// <summary>
    /// Returns the settings' selection color when highlighted and the palette line color otherwise.
    /// </summary>
    private SKColor GetHighlightColor(bool highlighted)
    {
        if (highlighted)
        {
            return SceneState.GetSettings().SelectionColor;
        }
        return ColorPalette.GetLineColor();
    }

    public void SaveSettings()
    {
    }

    private static void OnLoad(object sender, EventArgs e)
    {
    }

    protected override void OnSaveRequested(object sender, EventArgs e)
    {
    }

    public override void Dispose()
    {
        // The profile save runs only when a non-default tool is active, the support profile can be
        // edited and the settings ask for saving on change.
        if (SceneState.HasNonDefaultTool() && SceneState.CanEditSupportProfile() && SceneState.GetSettings().SupportingSaveManualSettingsToProfileOnChange)
        {
            SaveSettings();
        }

        // Set before the bitmap is released so that a render arriving later returns early.
        m_disposing = true;

        if (m_preview_bitmap != null)
        {
            m_preview_bitmap.Dispose();
        }

        // Drops the references to the lattices. This relies on RefreshValues having set the list.
        m_lattices.Clear();

        // The base class is disposed last, after this panel's own resources are released.
        base.Dispose();
    }
}
