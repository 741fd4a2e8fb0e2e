using SkiaSharp;
using System;
using System.Collections.Generic;

[ImageAttribute(SettingsPage.Mesh, "\r\nThis command allows you to smooth the mesh. You can either do that locally or use the function globally to smooth the entire mesh. \r\n", 0)]
sealed class MeshSmoothCommand : CommandBase
{
    public MeshSmoothCommand()
      : base(ResourceStrings.GetString(1582522292))
    {
        SetLabel(ResourceStrings.GetString(1582445198));
        SetTooltip(ResourceStrings.GetString(1582445241));
        DefaultSize = 1070;
        SetItemType(typeof(CirclePainter));
        SetCategory(ResourceStrings2.MeshCategory());
    }

    public override string Code()
    {
        return ResourceStrings2.MeshCode();
    }
    public override string Get_ScriptMethodHelp()
    {
        return ResourceStrings2.MeshHelp();
    }
    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);

        // The command becomes modifiable and visible only when SetTool accepts the tool.
        // ResetState is the tool's action and hides the command again.
        if (AppSettings.SetTool(new SupportTool(new Action(ResetState), null), false))
        {
            CanModify(true);
            IsVisible(true);
            // The smoothing panel is added only when the panel host can show it.
            if (AppHost.Instance().HasCommand<SmoothingPanel>())
            {
                ISceneNode locfile = AppHost.Shell.FindNode(ResourceStrings.GetString(1582445198), false);
                SmoothingPanel command = new SmoothingPanel(locfile);
                AddEntry(command, locfile);
            }
        }
    }

    public void ResetState()
    {
        IsVisible(false);
    }
}
