using System;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// The jobs the 3D view's pick runs through AppHost's element slots: a left click on a support with no tool open runs the
/// support dimensions command (AppHost.loi), whose panel shows the clicked support's sizes.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class SlotJoinJobTests
{
    [Fact]
    public void ALeftClickOnASupportWithNoToolOpenOpensTheSupportDimensionsPanelWithItsTipSize() => WindowJobTests.WithShownWindow((window, form) =>
    {
        FCore.pelleria.Machine machine = SceneState.GetMachine(), supports = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "m");
        SceneState.SetMachine(supports);
        SceneState.SelectSupportProfile(supports.supportprofiles[0].SId);
        try
        {
            ObjectGroup part = WindowJobTests.SelectedCube(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f });
            FCore.pelleria.SupportProfile profile = supports.supportprofiles[0];
            profile.PointSampling = FCore.pelleria.PointSampling.Grid;
            SceneState.GetSlicer().CreateZLayers(new System.Collections.Generic.List<ObjectGroup> { part }, SceneState.GetPrintProfile());
            new SupportGenerator(null, null, new System.Collections.Generic.List<ObjectGroup> { part }, profile).StartImmediate(true, true, true);
            SupportLattice lattice = Assert.IsType<SupportLattice>(Assert.Single(part.GetChildren()));
            StructuralMember tip = lattice.GetNodes().First(n => n.Orientation == AxisMode.Tip);
            tip.Size = 0.35f;
            lattice.RebuildRenderGeometry();
            // The tip's ids in the view's pick pass: the node group's ids, node after node (bases apart).
            MeshModel nodes = lattice.GetAllMeshes()[0];
            RenderTarget.WriteState(nodes);
            uint id = nodes.GetPickMask() + (uint)lattice.GetNodes().Where(n => n.Orientation != AxisMode.Base).TakeWhile(n => n != tip).Sum(n => n.GetIndexCount());
            SceneState.ResetTool();
            window.CloseActiveTool();

            AppHost.pickHandler.HandlePick(id, MouseButtonKind.Left, default(InverseRay), 10, 10, 0, DateTime.Now.Ticks);
            var panel = Assert.IsType<ChartRenderer2>(window.GetActiveTool());
            var size = (IFloatSettings)((System.Windows.Forms.Control)panel.Owner).Controls.Find("TipSize", true).Single();
            Assert.Equal(0.35f, size.GetWidth(), 3);
        }
        finally { window.CloseActiveTool(); SceneState.SetMachine(machine); }
    });
}
