using System;
using System.Collections.Generic;
using SkiaSharp;

class MachineSelectionPanel : PanelBase
{
    public FCore.pelleria.Machine SelectedMachine;
    private IFrameSettings frameSettings;
    private ColorBrush colorBrush;
    private IFrameSettings innerSettings;
    private INamedColorItem colorItem;
	private static readonly int previewSize = 100;
    private MachineSelectorBase<FCore.pelleria.Machine> machineSelector;
    private void BuildLayout()
    {
		SetReady(true);
        colorItem.SetLocked(true);
        colorBrush.SetColor(SKColors.White);
        colorBrush.SetEnabled(true);
        frameSettings.ConfigureFloat(2, false, 100);
        frameSettings.ConfigureFloat(2, true, 110);
        innerSettings.SetValues(new float[] {100});
        innerSettings.ApplyValues(new object[] { colorItem });
        innerSettings.ApplyValues(new object[] { machineSelector });
        frameSettings.ApplyValues(new object[] { innerSettings, colorBrush});
        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { frameSettings, PreviewControl });
    }
    protected override void OnSelectionChanged(object sender, EventArgs e)
    {
        SelectedMachine = machineSelector.FSelectedObject;
    }
    protected override void OnSelectionCleared(object sender, EventArgs e)
    {
        SelectedMachine = null;
    }
}
