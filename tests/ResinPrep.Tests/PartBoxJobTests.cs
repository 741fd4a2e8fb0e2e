using System;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// The selected-parts report the 3D view's pick opens: a left click on a part with no tool open runs the selected-parts command
/// (AppHost.loh), whose panel (PanelRefreshArgs) shows, with its Edit and Help buttons, the active parts through the machine's template; a delete closes it.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class PartBoxJobTests
{
    [Fact]
    public void ALeftClickOnAPartWithNoToolOpenOpensTheSelectedPartsReportAndADeleteClosesIt() => WindowJobTests.WithShownWindow((window, form) =>
    {
        FCore.pelleria.Machine machine = SceneState.GetMachine();
        string template = machine.SelectedPartsTemplate;
        // The report's variable names come from the hidden string table, so the test host's report is the template's text as
        // the builder renders it: an escaped brace loses its backslash and each line ends in a line break.
        machine.SelectedPartsTemplate = "parts \\{cube\\}";
        try
        {
            ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
            cube.Deselect(0u);
            MeshModel mesh = cube.GetMeshes()[0];
            RenderTarget.WriteState(mesh);
            SceneState.ResetTool();
            window.CloseActiveTool();

            AppHost.pickHandler.HandlePick(mesh.GetPickMask(), MouseButtonKind.Left, default(InverseRay), 10, 10, 0, DateTime.Now.Ticks);
            Assert.True(cube.IsSelected());
            var panel = Assert.IsType<PanelRefreshArgs>(window.GetActiveTool());
            var report = (IOptionItem)typeof(PanelRefreshArgs).GetField("reportItem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel);
            Assert.Equal("parts {cube}" + Environment.NewLine, report.GetTitle());
            // The box holds the report, then its Edit and Help buttons: Edit shows the template to edit.
            PrinterJobTests.Click(PrinterJobTests.Controls((System.Windows.Forms.Control)panel.Owner).OfType<ImageButton>().First());
            Assert.Equal(machine.SelectedPartsTemplate, report.GetTitle());

            CommandRegistry.EditCommand5.RaiseChanged();
            Assert.DoesNotContain(cube, SceneState.stlObjects);
            Assert.Null(window.GetActiveTool());
        }
        finally { window.CloseActiveTool(); machine.SelectedPartsTemplate = template; }
    });
}
