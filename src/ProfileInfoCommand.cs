/*
 * Defines two canvas demos and two commands. The demos draw fixed shapes in coordinates between 0
 * and 1. FloorSwitchTool opens a feature panel when it changes. ProfileInfoCommand prints the
 * selected machine's id and name.
 */
using FCore.objects;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class CirclesAndTrianglesDemo : CanvasBase
{
    protected override void DrawContent()
    {
        // Three accent dots of equal radius are drawn first, so the triangle outlines drawn after
        // them sit on top.
        this.DrawDot(new SKPoint(0.2f, 0.3f), 0.35f, ThemeConfig.GetAccentFillColor(), true);
        this.DrawDot(new SKPoint(0.2f, 0.7f), 0.35f, ThemeConfig.GetAccentFillColor(), true);
        this.DrawDot(new SKPoint(0.8f, 0.5f), 0.35f, ThemeConfig.GetAccentFillColor(), true);
        // The outer triangle spans the three dot centres. The triangle on the next line nests
        // inside it with a different colour and the same string argument and width.
        this.DrawPolygon(new SKPoint[] { new SKPoint(0.25f, 0.25f), new SKPoint(0.25f, 0.75f), new SKPoint(0.75f, 0.5f) }, this.InverseColor(), false, ResourceStrings.GetString(1582508818), 1f);
        this.DrawPolygon(new SKPoint[] { new SKPoint(0.35f, 0.35f), new SKPoint(0.35f, 0.66f), new SKPoint(0.65f, 0.5f) }, this.ForegroundColor(), false, ResourceStrings.GetString(1582508818), 1f);
    }
}

internal sealed class CrossLinesDemo : CanvasBase
{
    protected override void DrawContent()
    {
        // The two lines run corner to corner, so together they form an X.
        this.DrawLine(0.2f, 0.2f, 0.8f, 0.8f, this.InverseColor(), 3f);
        this.DrawLine(0.8f, 0.2f, 0.2f, 0.8f, this.InverseColor(), 3f);
    }
}

[ImageAttribute(SettingsPage.Move, "Each part in your build volume is fixed to one floor only. This will determine to which Z coordinate the supports are created but also on which level the part is nested. You can switch the floor for a part by using the 'switch to floor' tool ", 0)]
internal sealed class FloorSwitchTool : CommandBase
{
    public FloorSwitchTool()
        : base(ResourceStrings.GetString(1582521606))
    {
        this.SetLabel(ResourceStrings.GetString(1582434013));
        this.SetTooltip(ResourceStrings.GetString(1582543182));
        this.SetItemType(typeof(ArrowMarkerPainter));
        // Base name, label, tooltip, item type and category are all set once here; Code and
        // Description return separate help strings.
        this.SetCategory(ResourceStrings2.FloorCategory());
    }

    public override string Code() => ResourceStrings2.FloorSwitchCode();

    public override string Description() => ResourceStrings2.FloorSwitchHelp();

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        List<RenderContext> models = AppSettings.LoadedModels;
        Enumerable.ToList<RenderContext>(Enumerable.Where<RenderContext>((IEnumerable<RenderContext>)models, model => model.GetMode() == ItemKind3.FirstFloor));
        // The panel is built around the machine returned for a resource key and is shown each time
        // the tool changes.
        new FeatureListPanel(AppStartup.dialogFactory.GetMachine(ResourceStrings.GetString(1582376495), true)).ShowWindow();
    }
}


internal sealed class ProfileInfoCommand : CommandBase
{
    public ProfileInfoCommand()
        : base(ResourceStrings.GetString(1582374661))
    {
        this.SetLabel(ResourceStrings.GetString(1582374701));
        this.SetTooltip(ResourceStrings.GetString(1582374701));
        // The command starts unlocked, loaded and at index 0. Code and Description both return the
        // label's resource string.
        this.IsLocked(false);
        this.SetIsLoaded(true);
        this.SetIndex(0);
    }

    public override string Code()
    {
        return ResourceStrings.GetString(1582374701);
    }

    public override string Description()
    {
        return ResourceStrings.GetString(1582374701);
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
    }

    public override CommandResult Execute(params string[] args)
    {
        // Execute returns Error when no machine is selected. Otherwise it writes the machine's Id,
        // a separator and its Name as one output line.
        if (AppSettings.GetSelectedMachine() != null)
        {
            AppHost.WriteOutput(AppSettings.GetSelectedMachine().Id.ToString() + ResourceStrings.GetString(1582503020) +
                                AppSettings.GetSelectedMachine().Name);
            return CommandResult.Success;
        }
        return CommandResult.Error;
    }

    public override void Commit()
    {
        // Commit writes the current label with every occurrence of one resource substring removed.
        AppHost.WriteOutput(this.GetLabel().Replace(ResourceStrings.GetString(1582527902), string.Empty));
    }
}
