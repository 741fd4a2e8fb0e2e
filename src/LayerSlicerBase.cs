using System.Collections.Generic;
using FCore.pelleria;

/// <summary>
/// A layer plan: the list of layers (thickness and middle Z) a profile's layer mode gives for the
/// models (uniform, adaptive to surface angle, formula). With enabled, locked and default flags
/// as IProfileManager asks. Subclasses compute the plan in ApplyProfile under one of several
/// names; each name's default passes on to the next one.
/// </summary>
public abstract class LayerSlicerBase
{
    private List<BatchItem> layers = new List<BatchItem>();
    private bool enabled;
    private bool locked;
    private bool isDefault;

    protected LayerSlicerBase()
        : this(true, false, false)
    {
    }

    protected LayerSlicerBase(bool enabled, bool locked, bool isDefault)
    {
        this.enabled = enabled;
        this.locked = locked;
        this.isDefault = isDefault;
    }

    public bool IsEnabled() => enabled;
    public void SetEnabled(bool value) => enabled = value;
    public bool IsLocked() => locked;
    public void SetLocked(bool value) => locked = value;
    public bool IsDefault() => isDefault;
    public void SetDefault(bool value) => isDefault = value;

    /// <summary>The planned layers (the live list).</summary>
    public List<BatchItem> GetLayers() => layers;
    public void SetLayers(List<BatchItem> value) => layers = value ?? new List<BatchItem>();
    protected List<BatchItem> GetLayerList() => layers;

    public int GetCount() => layers.Count;

    /// <summary>Layer index, or null when there is none.</summary>
    public BatchItem GetProfile(int index) => index >= 0 && index < layers.Count ? layers[index] : null;
    public List<BatchItem> GetProfiles() => layers;

    /// <summary>Plans the layers for the models with the profile.</summary>
    public virtual void ApplyProfile(List<RenderContext> models, PrintProfile profile) => CalculateLayers(models, profile);

    public virtual void CalculateLayers(List<RenderContext> models, PrintProfile profile) => PlanLayers(models, profile);

    public virtual void PlanLayers(List<RenderContext> models, PrintProfile profile) => BuildLayers(models, profile);

    /// <summary>Uniform layers of the profile's layer height up to the top of the models.</summary>
    public virtual void BuildLayers(List<RenderContext> models, PrintProfile profile)
    {
        BuildUniformLayers(profile, LayerMath.GetMaxHeight(models), profile != null ? profile.LayerThickness / 1000f : 0f);
    }

    /// <summary>Uniform layers of the given thickness (mm) from 0 up to maxZ; the last may pass it.</summary>
    protected void BuildUniformLayers(PrintProfile profile, float maxZ, float thickness)
    {
        layers.Clear();
        if (profile == null || thickness <= 0f)
        {
            return;
        }
        int count = (int)System.Math.Ceiling(maxZ / thickness - 1e-4f);
        for (int i = 0; i < count; i++)
        {
            layers.Add(new BatchItem(thickness, (i + 0.5f) * thickness, i));
        }
    }
}
