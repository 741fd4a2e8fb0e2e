using System;

/// <summary>
/// The names the text command uses to set up its point-picking tool: selection is the enabled flag,
/// visualization the locked flag, the click handler receives each picked surface point and the
/// finish handler is the start action (run when the tool is confirmed).
/// </summary>
internal sealed partial class SketchTool
{
    public void EnableSelection(bool value) => SetEnabled(value);

    public void EnableVisualization(bool value) => SetLocked(value);

    public void SetClickHandler(Action<PickResult> handler)
    {
        if (handler == null)
        {
            SetSelectionHandler(null);
            return;
        }
        SetSelectionHandler(placement => handler(new PickResult(placement.Mesh, placement.position, placement.offset, 0u)));
    }

    public void SetFinishHandler(Action handler) => SetStartAction(handler);
}
