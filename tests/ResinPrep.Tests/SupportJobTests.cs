using System.Collections.Generic;
using System.IO;
using System.Linq;
using FCore.objects;
using FCore.pelleria;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class SupportJobTests
{
    /// <summary>A GL device with no window: every call does nothing and gives zero, so the support meshes can be built without a context.</summary>
    private sealed class NoGl : System.Runtime.Remoting.Proxies.RealProxy
    {
        public NoGl() : base(typeof(GlApi)) { }

        public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage message)
        {
            var call = (System.Runtime.Remoting.Messaging.IMethodCallMessage)message;
            System.Type type = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
            object result = type != typeof(void) && type.IsValueType ? System.Activator.CreateInstance(type) : null;
            return new System.Runtime.Remoting.Messaging.ReturnMessage(result, call.Args, call.ArgCount, call.LogicalCallContext, call);
        }
    }

    public SupportJobTests()
    {
        if (SceneState.GetSettings() == null)
        {
            var settings = new FCore.code.PelleRia();
            settings.ApplyWhiteLabelDefaults();
            SceneState.SetSettings(settings);
        }
        if (AppStartup.GetErrorLogger() == null)
            AppStartup.SetErrorLogger(new bct());
        if (ThemeConfig.GetTitleLabel() == null)
            ThemeConfig.ApplyDefaults();
        SceneState.undoHistory ??= new ProfileRegistry();
        if (Drawing2.Cone == null)
        {
            if (AppStartup.GetThemeManager() == null)
                AppStartup.SetThemeManager((GlApi)new NoGl().GetTransparentProxy());
            Drawing2.Initialize();
        }
        if (SceneState.GetMachine() == null)
            SceneState.SetMachine(new Machine());
    }

    private static RenderContext ImportBox(float[] min, float[] max)
    {
        string path = BinaryStlBox.Write(min, max);
        var importer = new ModelStlImporter(null, null, path);
        importer.Run(true);
        importer.skipPlacement = true;
        importer.FinishImport();
        File.Delete(path);
        return importer.importedObjects.Single();
    }

    [Fact]
    public void AutoSupportJobSupportsTheUndersideOfARaisedCubeFromThePlate()
    {
        Machine previous = SceneState.GetMachine();
        PrintProfile previousProfile = SceneState.GetPrintProfile();
        var machine = new Machine(MachineType.DLP, "m");
        SceneState.SetMachine(machine);
        SceneState.SetPrintProfile(machine.printprofiles[0]);
        SceneState.RefreshSlicing();
        SceneState.SelectSupportProfile(machine.supportprofiles[0].SId);
        try
        {
            RenderContext cube = ImportBox(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 10f });
            machine.supportprofiles[0].PointSampling = PointSampling.Grid;
            bool? failed = null;
            new AutoSupportJob(null, (f, m) => failed = f, new List<RenderContext> { cube }, machine.supportprofiles[0], false).fvk(true, true, true);

            Assert.False(failed);
            Assert.Equal(8f, cube.GetPrimaryBox().GetMin().Z, 3);
            Mesh lattice = Assert.Single(Assert.Single(cube.GetChildren()).GetChildren());
            Assert.Equal(0f, lattice.ComputeBounds(null).Min.Z, 3);
            Assert.Equal(8f, lattice.ComputeBounds(null).Max.Z, 3);
            var tips = lattice.GetVertices().Where(v => System.Math.Abs(v.Z - 8f) < 1e-3f).GroupBy(v => ((int)(v.X / 2f), (int)(v.Y / 2f))).ToList();
            Assert.Equal(25, tips.Count);
            Assert.All(tips, t => Assert.Equal(new[] { 2 * t.Key.Item1 + 1.0, 2 * t.Key.Item2 + 1.0 }, new[] { Math.Round(t.Average(v => v.X), 2), Math.Round(t.Average(v => v.Y), 2) }));
        }
        finally
        {
            SceneState.SetMachine(previous);
            SceneState.SetPrintProfile(previousProfile);
        }
    }

    [Fact]
    public void SingleSupportPlacesTipJointAndFootUnderTheClickedPoint()
    {
        Machine previous = AppSettings.GetSelectedMachine();
        UndoRedoHistory previousUndo = AppSettings.UndoStack;
        var machine = new Machine(MachineType.DLP, "m");
        AppSettings.SetSelectedMachine(machine);
        AppSettings.SelectSupportProfile(machine.supportprofiles[0].SId);
        AppSettings.UndoStack = new UndoRedoHistory();
        try
        {
            RenderContext cube = ImportBox(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 15f });
            // The single-support tool's click (SupportTool2.MakeLiveSettings) builds this support and pushes this command;
            // the push's end step needs the project document and main window, so the command runs here by itself.
            new ModelCommand(cube, new SupportSingleObject(cube, new Vector3(5f, 5f, 10f), new Vector3(0f, 0f, -1f), true, AppSettings.GetSupportProfile().SupportSingleSetting)).Execute();

            var support = Assert.IsType<SupportSingleObject>(Assert.Single(cube.GetChildren()));
            FSupportSingleSettings settings = machine.supportprofiles[0].SupportSingleSetting;
            Assert.Equal(new[] { SegmentKind.Tip, SegmentKind.Joint, SegmentKind.Base }, support.Nodes().Select(n => n.GetKind()).ToArray());
            Assert.Equal(10f + settings.TipContactDepth, support.Nodes()[0].Position().Z, 4);
            Assert.Equal(10f - settings.TopBeamLength, support.Nodes()[1].Position().Z, 4);
            Assert.Equal(settings.FootHeight / 2f, support.Nodes()[2].Position().Z, 4);
            Assert.All(support.Nodes(), n => Assert.Equal(new[] { 5f, 5f }, new[] { n.Position().X, n.Position().Y }));
        }
        finally
        {
            AppSettings.SetSelectedMachine(previous);
            AppSettings.UndoStack = previousUndo;
        }
    }
}
