using System.Collections.Generic;
using System.Linq;
using FCore.fcode.versioncheck;
using Xunit;

/// <summary>Jobs that run through AppHost slots filled late: the new-version notice's update (lsp), the view toolbar's group icons (toolCommand, pluginCommand, supportToolCommand).</summary>
[Collection(nameof(PrinterJobTests))]
public class SlotFillJobTests
{
    [Fact]
    public void TheViewsNewVersionNoticeOpensTheUpdateFormListingTheKnownVersions() => WindowJobTests.WithShownWindow((window, form) =>
    {
        var (available, published) = (SceneState.newVersionAvailable, AppSettings.PublishedVersions);
        SceneState.newVersionAvailable = true;
        AppSettings.PublishedVersions = new List<PublishesDto> { new PublishesDto { Version = 4205, Stable = true, ReleaseNotesDetails = new List<PublishDetailDto>() } };
        try
        {
            // The notice the version check puts in the view's message strip once a newer version is published.
            typeof(SceneState).GetMethod("ShowUpdateNotice", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
            var notice = window.SceneView.GetWidgets().OfType<LabeledButton>().Last();
            string[] listed = null;
            PrinterJobTests.Modal(() => { notice.OnMouseMove((int)notice.X + 1, (int)notice.Y + 1); notice.OnMouseUp((int)notice.X + 1, (int)notice.Y + 1); }, (tick, buttons, f) =>
            {
                listed = PrinterJobTests.Controls(f).OfType<System.Windows.Forms.ComboBox>().First().Items.Cast<PublishesDto>().Select(p => p.Version.ToString()).ToArray();
                return true;
            });
            // The update form (the window of the update command) lists the versions known without checking again; the notice is gone.
            Assert.Equal(new[] { "4205" }, listed);
            Assert.DoesNotContain(notice, window.SceneView.GetWidgets());
        }
        finally { (SceneState.newVersionAvailable, AppSettings.PublishedVersions) = (available, published); }
    });

    /// <summary>The 3D view's widgets made again with a view toolbar of the settings (its name key) holding the commands; the bar's buttons.</summary>
    private static List<TextLabelView> ViewToolbar(DocumentManager window, params string[] commands)
    {
        SceneState.GetSettings().ToolBars.Add(new FCore.pelleria.FToolbar(EncodedStringTable.LookupString(-2032523553)) { CommandsIds = commands.ToList() });
        typeof(ModelView).GetMethod("CreateWidgets", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(window.SceneView, null);
        var bar = window.SceneView.GetWidgets().OfType<ZalvaRa.ButtonBar>().Single(b => b.GetLabel() == EncodedStringTable.LookupString(-2032602835));
        return (List<TextLabelView>)typeof(ZalvaRa.ButtonBar).GetField("items", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(bar);
    }

    [Fact]
    public void TheViewsBottomToolbarGroupsCamerasSupportModesAndMeshModesUnderTheirCommandsIcons() => WindowJobTests.WithShownWindow((window, form) =>
    {
        var items = ViewToolbar(window, nameof(PerspectiveViewCommand), nameof(PointViewModeCommand), nameof(WireframeView), nameof(UndoCommand));
        // Cameras and support tools under the transform command's icon, support draw modes under the support command's, mesh draw
        // modes under the shaded view's; the undo on its own.
        Assert.Equal(new[] { typeof(UserControlMoveByVector), typeof(FrameIcon), typeof(CirclePreview), AppHost.FindCommand(nameof(UndoCommand)).GetElementType() },
            items.Select(i => i.iconType));
        Assert.Equal(new[] { LocalizedStrings.ResourceText1122(), LocalizedStrings.LocalizedText2823(), LocalizedStrings.LocalizedText1692() }, items.Take(3).Select(i => i.labelText));
    });

    [Fact]
    public void TheViewsBottomToolbarShowsOnlyTheGroupsItsCommandsFill() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // Two mesh draw modes: one group, under the shaded view's icon, holding both.
        var group = Assert.Single(ViewToolbar(window, nameof(WireframeView), nameof(FilledFrameTool)));
        Assert.Equal(typeof(CirclePreview), group.iconType);
        Assert.Equal(2, group.GetChildren().Count);
    });
}
