/*
 * Toggles the shared DrawCriticalArea setting and keeps this command's icon, element type and
 * read-only flag in step with it. Close does the syncing: the constructor calls it once at
 * creation, and OnChanged calls it after flipping the setting. The aliased getters and setters all
 * forward to GetState and SetState.
 */
using System;
using SkiaSharp;

[ToolbarHint(CommandCategory.View, "With the critical surface preview you can quickly enable or disable the visibilty of critical build area's on your parts. You can find this setting also in the configuration window.", 0)]
internal sealed class CriticalSurfacePreview : Command
{
    // Names the registry's callers use (CommandRegistry.adXX).
    public int GetPreviewState() => GetState();

    public void SetPreviewState(int state) => SetState(state);

    public int GetMode() => GetState();

    public int qmf() => GetState();

    public void SetMode(int state) => SetState(state);

    private int state;

    public CriticalSurfacePreview() : base(EncodedStringTable.LookupString(-2032662375))
    {

        SetCategory(EncodedStringTable.LookupString(-2032498131));
        SetDescription(EncodedStringTable.LookupString(-2032498121));
        SetElementType(typeof(ArcDemoPanel));

        // When the setting is off, this replaces the ArcDemoPanel element type set just above.
        Close();
    }

    public override string GetTag()
    { return LocalizedStrings.LocalizedText2032498131(); }

    public override string GetDescription()
    { return LocalizedStrings.LocalizedText2032498121(); }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // The setting is flipped rather than set from this command's state, so each change event
        // toggles it once; Close then re-syncs the icon before the publish.
        SceneState.GetSettings().DrawCriticalArea = !SceneState.GetSettings().DrawCriticalArea;
        Close();
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, false, false, true));
    }

    public override void Close()
    {
        SKBitmap bm;

        if (SceneState.GetSettings().DrawCriticalArea)
            bm = IconCache.GetIcon(typeof(ArcDemoPanel), null);
        else
            bm = IconCache.GetIcon(typeof(CircleAndArcLayout), null);

        SetIcon(bm);

        if (SceneState.GetSettings().DrawCriticalArea)
            SetElementType(typeof(ArcDemoPanel));
        else
            SetElementType(typeof(CircleAndArcLayout));

        SetReadOnly(SceneState.GetSettings().DrawCriticalArea);
    }

    /// <summary>
    /// Return the stored state, or 0 while collapsed
    /// </summary>
    public int GetState()
    {
        // A collapsed command reports 0 whatever was stored, while SetState stores its value
        // regardless.
        if (!IsExpanded())
            return 0;
        return state;
    }

    /// <summary>
    /// Define the stored state
    /// </summary>
    public void SetState(int r)
    {
        state = r;
    }

}
