/*
 * Lets the user pick one machine from the application settings, leaving out the machine whose Id
 * matches the current one, and shows a preview image of whichever entry is selected. Both
 * constructors create the toolkit controls and fill the list, then InitializeView nests the
 * controls and attaches them to the model. A change of list selection redraws the preview. The two
 * overridden base handlers set SelectedMachine to the list's choice or to null. ShowDialog blocks
 * only when the model is a PanelWindow.
 */
using System;
using FCore.pelleria;
using SkiaSharp;
using System.Collections.Generic;

internal sealed class MachineSelectionPanel : ChartViewBase
{
    /// <summary>
    /// Used both as the picture box size and as the size of the generated image, so the preview
    /// fills the box exactly.
    /// </summary>
    private static readonly int PreviewSize = 100;

    public Machine SelectedMachine;
    private IDisplaySettings rootSettings;
    private IImageStyle previewImage;
    private IDisplaySettings listSettings;
    private IColorItem highlightItem;
    private ISelectionList<Machine> machineList;

    /// <summary>
    /// A picker of another machine than the given one (the target of a profile copy). The window
    /// handed in only gives the title; the panel is shown in a window of its own.
    /// </summary>
    public MachineSelectionPanel(IPrintMachine window, Machine current)
        : this(new PanelWindow((window as System.Windows.Forms.Form)?.Text ?? string.Empty, false), current)
    {
        (window as IDisposable)?.Dispose();
    }

    public MachineSelectionPanel(ItemEventArgs model, Machine current)
        : base(model, string.Empty, true, true, false)
    {
        rootSettings = AppHost.ControlToolkit.CreateSelectableItem(null);
        listSettings = AppHost.ControlToolkit.CreateSelectableItem(null);
        previewImage = AppHost.ControlToolkit.CreatePictureBox(PreviewSize, PreviewSize);
        highlightItem = AppHost.ControlToolkit.CreateThemedLabel(string.Empty);
        machineList = AppHost.ControlToolkit.CreateTypedButton<Machine>(new EventHandler(OnMachineChanged), string.Empty, nameof(Machine.Name));
        List<Machine> others = new List<Machine>();
        foreach (Machine machine in AppSettings.GetSettings().Machines2)
        {
            // Machines are compared by Id, not by reference; with no current machine every
            // configured machine is listed.
            if (current == null || machine.Id != current.Id)
                others.Add(machine);
        }
        machineList.FObjects = others;
        InitializeView();
    }

    /// <summary>Shows the picker and waits until it is closed; SelectedMachine then holds the choice.</summary>
    public void ShowDialog()
    {
        // With any other model, such as one passed straight to the second constructor, nothing is
        // shown and the call returns at once.
        if (Model is PanelWindow window)
            window.ShowModal();
    }

    private void OnMachineChanged(object sender, EventArgs e)
    {
        Machine selected = machineList.FSelectedObject;
        previewImage.Image(selected == null ? null : Machine.GenerateMachineImage(selected.Type, PreviewSize));
    }

    private void InitializeView()
    {
        BuildChart(true);
        highlightItem.IsHighlighted(true);
        previewImage.Tint(SKColors.White);
        previewImage.IsChecked(true);
        rootSettings.ConfigureLight(2, false, 100f);
        rootSettings.ConfigureLight(2, true, 110f);
        listSettings.SetPalette(new float[] { 100f });
        listSettings.SetOptions(new object[] { highlightItem });
        listSettings.SetOptions(new object[] { machineList });
        rootSettings.SetOptions(new object[] { listSettings, previewImage });
        ((ISceneNode)Model).AddChildren(new IPropertyBag[] { rootSettings, layout });
    }

    protected override void OnPrimaryChanged(object sender, EventArgs e)
    {
        SelectedMachine = machineList.FSelectedObject;
    }

    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
        SelectedMachine = null;
    }
}
