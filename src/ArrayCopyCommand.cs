using FCore.objects;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ArrayCopyCommand : CommandBase
{
    [ImageAttribute(SettingsPage.Move, "You can copy objects easily by giving in the number of desired total copies. Automatic placement will copy the amount in a square raster. Select manual array placement if you would like a different orientation. The copies that are going to be created show in red boxes on the build plate.", 0)]
    public ArrayCopyCommand()
        : base(ResourceStrings.GetString(1582521944))
    {
        this.SetLabel(ResourceStrings.GetString(1582546531));
        this.SetTooltip(ResourceStrings.GetString(1582546531));
        this.SetItemType(typeof(GridPlacer));
        this.SetCategory(ResourceStrings2.ArrayCategory());
    }

    public override string Code() => ResourceStrings2.ArrayCopyCode();

    public override string Description() => ResourceStrings2.ArrayCopyCode();

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // If the dialog host cannot show the chart page, nothing is created and no entry is added.
        if (AppHost.GetDialogHost().CanShow<ChartSimulationPage>())
        {
            ISceneNode node = AppHost.SceneRoot.CreateNode(ResourceStrings.GetString(1582489810), false);
            ChartSimulationPage page = new ChartSimulationPage(node);
            this.AddEntry(page, node);
        }
    }
}
