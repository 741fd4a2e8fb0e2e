using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// The support tools' live help drawn: with live support help on, a tool started from its toolbar button and the pointer over
/// a part, a frame of the shown window's view draws the preview (its points, the picks) without throwing.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class PreviewDrawJobTests
{
    private static readonly Vector3 Down = new Vector3(0f, 0f, -1f);

    /// <summary>The GL device the frame draws on: each call goes on to the window's GL recorder and is noted (name, arguments).</summary>
    internal sealed class NotedGl : System.Runtime.Remoting.Proxies.RealProxy
    {
        private readonly GlApi gl;
        public readonly List<object[]> Calls = new List<object[]>();

        public NotedGl(GlApi gl) : base(typeof(GlApi)) => this.gl = gl;

        public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage message)
        {
            var call = (System.Runtime.Remoting.Messaging.IMethodCallMessage)message;
            object[] args = call.Args;
            object result = call.MethodBase.Invoke(gl, args);
            Calls.Add(new object[] { call.MethodName }.Concat(args).ToArray());
            return new System.Runtime.Remoting.Messaging.ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
        }
    }

    /// <summary>
    /// With live support help on, clicks the toolbar button of tool T, picks the given points on the underside of a 10 mm cube
    /// 20 above the plate and moves the pointer there; then draws a frame of the view (its paint) and gives the frame's
    /// glDrawArrays calls (name, mode, first, count).
    /// </summary>
    private static List<object[]> DrawnPreview<T>(Container view, Vector3 pointer, params Vector3[] picks) where T : CommandBase
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 20f }, new[] { 10f, 10f, 30f });
        bool live = AppSettings.GetSettings().LiveSupportHelp;
        AppSettings.GetSettings().LiveSupportHelp = true;
        GlApi gl = AppStartup.GetThemeManager();
        // The view draws a frame only with a print profile selected (the window's, as the scene layer has it).
        FCore.pelleria.PrintProfile profile = AppSettings.GetPrintProfile();
        AppSettings.SetPrintProfile(SceneState.GetPrintProfile());
        var noted = new NotedGl(gl);
        try
        {
            ToolbarClickJobTests4.ClickToolbar<T>();
            foreach (Vector3 p in picks)
                EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, p, Down, null, 0, default(Ray)));
            view.ClearOverlays();
            EventBus.Instance().Publish(new StlPlacement(cube, pointer, pointer, 0, null));
            AppStartup.SetThemeManager((GlApi)noted.GetTransparentProxy());
            // The frame: what the view's GL surface runs when it paints (GlView's paint handlers, Container.OnRender among them).
            object surface = view.GetType().GetField("awForm", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view);
            ((EventHandler)surface.GetType().GetField("paintRequested", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(surface))(surface, EventArgs.Empty);
            return noted.Calls.Where(c => (string)c[0] == "DrawArrays").ToList();
        }
        finally
        {
            AppStartup.SetThemeManager(gl);
            AppSettings.SetPrintProfile(profile);
            view.ClearOverlays();
            AppHost.GetToolHost().CloseActiveContext();
            AppSettings.GetSettings().LiveSupportHelp = live;
        }
    }

    [Fact]
    public void TreeButtonsLiveHelpIsDrawnInAFrameOfTheView() => SceneJobTests.InShownWindow(view =>
    {
        var drawn = DrawnPreview<TreeSupportTool>(view, new Vector3(7f, 5f, 20f), new Vector3(3f, 5f, 20f));
        // The tree's four nodes as dots, one draw each, then its five lines (foot to hub, hub to two junctions, junctions to pointer and pick).
        Assert.Equal(4, drawn.Count(c => (DrawMode)c[1] == DrawMode.Points && (int)c[3] == 1));
        Assert.Contains(drawn, c => (DrawMode)c[1] == DrawMode.Lines && (int)c[3] == 10);
    });

    [Fact]
    public void BasicSupportButtonsLiveHelpIsDrawnInAFrameOfTheView() => SceneJobTests.InShownWindow(view =>
    {
        var drawn = DrawnPreview<BasicSupport>(view, new Vector3(5f, 5f, 20f));
        // The column's path (BasicSupport.DrawSupportPath): the pointer, the tip's end, the foot on the plate as dots, and its two lines.
        Assert.Equal(3, drawn.Count(c => (DrawMode)c[1] == DrawMode.Points && (int)c[3] == 1));
        Assert.Contains(drawn, c => (DrawMode)c[1] == DrawMode.Lines && (int)c[3] == 4);
    });
}
