using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>Support editing jobs of the scene layer that no other test ran from their command in the shown window.</summary>
[Collection(nameof(PrinterJobTests))]
public class SupportEditAuditJobTests
{
    public SupportEditAuditJobTests() => new SceneJobTests();

    [Fact]
    public void BaseConnectorFromAWorkflowStepLaysAPadUnderEachSelectedPartAsOneUndoStep() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup a = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        ObjectGroup b = WindowJobTests.SelectedCube(new[] { 20f, 0f, 0f }, new[] { 30f, 20f, 10f });
        ObjectGroup loose = WindowJobTests.SelectedCube(new[] { 40f, 0f, 0f }, new[] { 50f, 10f, 10f });
        loose.SetSelected(false);
        // Selected, but a generated part (a floor), not a model part.
        ObjectGroup floor = WindowJobTests.SelectedCube(new[] { 60f, 0f, 0f }, new[] { 70f, 10f, 1f });
        floor.SetAlignment(DisplayLayer.Generated);
        // A workflow step holding the command, as the workflows page stores it (the command's name).
        var flow = new FCore.pelleria.workflow.FWorkFlow("flow", false) { Steps = { new FCore.pelleria.FWorkFlowStep("a") } };
        flow.Steps[0].AddCommandId(AppHost.FindCommand(nameof(BaseConnectorCommand)));
        List<FCore.pelleria.workflow.FWorkFlow> flows = SceneState.GetSettings().WorkFlows;
        SceneState.GetSettings().WorkFlows = new List<FCore.pelleria.workflow.FWorkFlow> { flow };
        try
        {
            window.SceneView.BuildWorkFlowMenu();
            SceneState.SetActiveWorkFlow(flow);
            int steps = SceneState.undoHistory.GetCount();
            WorkflowAuditJobTests.Items<TextLabelView>(WorkflowAuditJobTests.Widget<ZalvaRa.ButtonBar>(window.SceneView, -2032602458), "items").Single().Activated(null, EventArgs.Empty);

            // A pad of the profile's base connector (Width square, Height thick) centred under each selected part on the plate.
            FSupportBaseConnectorSettings s = SceneState.GetSupportProfile().SupportBaseConnectorSetting;
            float w = s.Width / 2;
            Assert.Equal(new[] { 5f - w, 5f - w, 0f, 5f + w, 5f + w, s.Height }, SupportEditJobTests.Bounds(Assert.Single(Assert.IsType<SupportPad>(Assert.Single(a.GetChildren())).GetMeshes())));
            Assert.Equal(new[] { 25f - w, 10f - w, 0f, 25f + w, 10f + w, s.Height }, SupportEditJobTests.Bounds(Assert.Single(Assert.IsType<SupportPad>(Assert.Single(b.GetChildren())).GetMeshes())));
            Assert.Empty(loose.GetChildren().Concat(floor.GetChildren()));
            Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
            new UndoCommand().Run(new string[0]);
            Assert.Empty(a.GetChildren().Concat(b.GetChildren()));
        }
        finally
        {
            SceneState.SetActiveWorkFlow(null);
            SceneState.GetSettings().WorkFlows = flows;
            window.SceneView.BuildWorkFlowMenu();
            foreach (ObjectGroup part in new[] { a, b, loose, floor })
                SceneState.stlObjects.Remove(part);
        }
    });

    [Fact]
    public void TheObjectTreeGivesAModelPartItsColourAndShownStateAndAGeneratedPartNeither()
    {
        ObjectGroup cube = SceneJobTests.Cube("cube", new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        var node = new ObjectTreeNode(cube);
        Assert.Equal(DrawingHelpers.ToHexString(cube.GetMeshes()[0].GetColor()), node.GetColorLabel());
        Assert.Equal(EncodedStringTable.LookupString(-2032610682), node.GetVisibilityLabel());
        cube.SetAlignment(DisplayLayer.Generated);
        node = new ObjectTreeNode(cube);
        Assert.Equal("", node.GetColorLabel());
        Assert.Equal(EncodedStringTable.LookupString(-2032610672), node.GetVisibilityLabel());
    }
}
