using System;
using System.Linq;
using FCore.objects;

/// <summary>
/// Toolbar command that puts the selected parts at a fixed height above the build platform
/// (move-to-height buttons). Subclasses choose the height in OnChanged and call ApplyScale.
/// </summary>
internal abstract class ScaledItemHost : ElementBase2
{
    protected ScaledItemHost(string name)
        : base(name)
    {
    }

    /// <summary>
    /// Moves every selected part so the bottom of its box lies <paramref name="height"/> above
    /// its floor, then redraws.
    /// </summary>
    protected void ApplyScale(float height)
    {
        foreach (ObjectGroup part in SceneState.stlObjects.Where(part => part.GetSelected()).ToList())
        {
            part.ArrangeItems(height);
            part.ResetDisplay();
        }
        EventBus.Instance().Register(new ChangedMessage(false, false, false, true, false, true));
    }
}
