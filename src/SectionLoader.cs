/// <summary>
/// Sets the inputs of a drawing tool in one of three modes before a draw, and restores line width
/// and viewport state afterwards. Each Apply method sets line width 1, enables face culling, loads
/// the transform matrix and passes the viewport's width and height. It then writes mode 0, 1 or 2
/// and a thickness; mode 1 also submits a vertex, and mode 2 also sets a count.
/// </summary>
sealed class SectionLoader : ToolBase
{
    public PointWriter nodeSource = new(EncodedStringTable.LookupString(-2032456704));
    public IntInput modeSelector = new(EncodedStringTable.LookupString(-2032418539));
    public CounterControl thicknessSlider = new(EncodedStringTable.LookupString(-2032418459));
    public CounterControl rangeMaxSlider = new(EncodedStringTable.LookupString(-2032418443));
    public CounterControl rangeMinSlider = new(EncodedStringTable.LookupString(-2032418489));
    public IntInput countSelector = new(EncodedStringTable.LookupString(-2032457917));

    public SectionLoader() : base(EncodedStringTable.LookupString(-2032418478))
    {
        AddAttributes(EncodedStringTable.LookupString(-2032418605), new string[] { EncodedStringTable.LookupString(-2032457959), EncodedStringTable.LookupString(-2032404219), EncodedStringTable.LookupString(-2032417698) });
        AddOutput(EncodedStringTable.LookupString(-2032418381));
    }

    public void ApplyTexturedStyle(Matrix42 a, Vector4 d, float mfSizePx)
    {
        AppStartup.GetThemeManager().SetLineWidth(1f);

        AppStartup.GetThemeManager().SetCapability(EnableCap.CullFace);
        SetTransform(ref a);
        // Viewport width and height are read on every call, so a resized window is picked up on
        // the next apply.
        rangeMinSlider.SetValue(AppStartup.GetMainWindow().Viewport.ViewWidth());
        rangeMaxSlider.SetValue(AppStartup.GetMainWindow().Viewport.ViewHeight());
        modeSelector.SetInt(1);
        // Only this mode passes the extra vector, together with a size given in pixels.
        nodeSource.SubmitVertex(ref d);
        thicknessSlider.SetValue(mfSizePx);
    }

    public void ApplyStyle(Matrix42 a, float mfThicknessPx)
    {
        AppStartup.GetThemeManager().SetLineWidth(1f);

        AppStartup.GetThemeManager().SetCapability(EnableCap.CullFace);
        SetTransform(ref a);
        rangeMinSlider.SetValue(AppStartup.GetMainWindow().Viewport.ViewWidth());
        rangeMaxSlider.SetValue(AppStartup.GetMainWindow().Viewport.ViewHeight());
        modeSelector.SetInt(0);
        thicknessSlider.SetValue(mfThicknessPx);
    }

    public void ApplyIndexedStyle(Matrix42 a, uint miPageBBoxOpaqueFill)
    {
        SetTransform(ref a);
        AppStartup.GetThemeManager().SetLineWidth(1f);

        AppStartup.GetThemeManager().SetCapability(EnableCap.CullFace);
        SetTransform(ref a);
        rangeMinSlider.SetValue(AppStartup.GetMainWindow().Viewport.ViewWidth());
        rangeMaxSlider.SetValue(AppStartup.GetMainWindow().Viewport.ViewHeight());
        modeSelector.SetInt(2);
        // Mode 2 uses a fixed thickness of 20. The uint is cast to int, which in the default
        // unchecked context turns values above int.MaxValue negative.
        thicknessSlider.SetValue(20f);
        countSelector.SetInt((int)miPageBBoxOpaqueFill);
    }

    public override void Reset()
    {
        // The base state is reset before the line width returns to 1.
        base.Reset();

        AppStartup.GetThemeManager().SetLineWidth(1f);

        // Reset restores the line width and the view's own face culling.
        AppStartup.GetMainWindow().Viewport.ResetState();
    }
}
