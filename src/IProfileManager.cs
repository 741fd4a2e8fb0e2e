/*
 * Manages a list of batch profiles with enabled, locked and default flags, applies a print profile
 * to render contexts, computes a per-layer limit for a profile and machine, and renders a preview
 * bitmap over a background color.
 */
#nullable enable
using System.Collections.Generic;
using FCore.pelleria;
using SkiaSharp;

public interface IProfileManager
{
    bool IsEnabled();
    void SetEnabled(bool enabled);
    bool IsLocked();
    void SetLocked(bool locked);
    bool IsDefault();
    void SetDefault(bool isDefault);
    int GetCount();
    BatchItem GetProfile(int index);
    List<BatchItem> GetProfiles();
    void ApplyProfile(List<RenderContext> models, PrintProfile profile);
    int GetLayerLimit(int layer, PrintProfile profile, Machine machine);
    SKBitmap RenderPreview(int width, int height, SKColor background);
}
