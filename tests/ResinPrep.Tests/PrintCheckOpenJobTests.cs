using System.Collections.Generic;
using System.Linq;
using FCore.code;
using FCore.objects;
using Xunit;

/// <summary>Print checks and view modes that no other test runs.</summary>
[Collection(nameof(PrinterJobTests))]
public class PrintCheckOpenJobTests
{
    // A support of one beam from a tip at (x, 5, 20) down to the plate, on a 10 mm cube lifted to z 5-15.
    private static Bendable Support(RenderContext part, float x)
    {
        var support = new Bendable(part, new FAttachedObjectSettings(), "support", false);
        BeamNode tip = new BeamNode(part, SegmentKind.Tip, new Vector3(x, 5f, 20f), 1f, 0f, AnchorKind.None, 1f), foot = new BeamNode(part, SegmentKind.Other, new Vector3(x, 5f, 0f), 1f, 0f, AnchorKind.None, 1f);
        support.AddNode(tip);
        support.AddNode(foot);
        support.AddSegment(new Connection(LinkKind.Beam, tip, foot, 1f, LinkMode.Cylinder));
        part.GetChildren().Add(support);
        return support;
    }

    [Fact]
    public void IntersectionCheckMarksTheSupportThatRunsThroughThePart() => SceneJobTests.InShownWindow(view =>
    {
        PelleRia settings = AppSettings.GetSettings();
        var colours = (settings.IntersectingSupportColor, settings.NodeLineColor);
        (settings.IntersectingSupportColor, settings.NodeLineColor) = (SkiaSharp.SKColors.Red, SkiaSharp.SKColors.Gray);
        try
        {
            RenderContext through = SceneJobTests.Import(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f }), beside = SceneJobTests.Import(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
            Bendable inside = Support(through, 5f), outside = Support(beside, 20f);
            // The print checks' support-part intersection step (the print checks page's run starts it with the others) on both parts.
            var checks = new SupportGenerator2(null, (c, e) => { }, new List<RenderContext> { through, beside }, false, false, true, false, false, false, false);
            checks.Run(true);

            Assert.True(checks.HasBridgeByPart[through.Id]);
            Assert.False(checks.HasBridgeByPart[beside.Id]);
            Assert.Equal(SkiaSharp.SKColors.Red, inside.Segments().Single().GetShape().GetColor());
            Assert.Equal(SkiaSharp.SKColors.Gray, outside.Segments().Single().GetShape().GetColor());
        }
        finally { (settings.IntersectingSupportColor, settings.NodeLineColor) = colours; }
    });

    [Fact]
    public void PointLineModeFromItsToolbarEntrySetsTheModeThePartsSupportsAreDrawnIn() => SceneJobTests.InShownWindow(view =>
    {
        SelectionMode before = AppSettings.Selection;
        try
        {
            // The support view group's third entry (point-line); Bendable's drawing takes SelectionMode.Default as lines between node points.
            CommandRegistry.FirstTab.IsVisible(true);
            CommandRegistry.ThirdTab.Execute();
            Assert.Equal(SelectionMode.Default, AppSettings.Selection);
            Assert.True(CommandRegistry.ThirdTab.IsVisible());
            Assert.False(CommandRegistry.FirstTab.IsVisible());
            CommandRegistry.ThirdTab.Execute();
            Assert.Equal(SelectionMode.None, AppSettings.Selection);
            Assert.False(CommandRegistry.ThirdTab.IsVisible());
        }
        finally { AppSettings.Selection = before; }
    });
}
