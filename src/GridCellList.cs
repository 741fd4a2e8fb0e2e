/*
 * Keeps three flags and a list of BatchItem entries, one per layer of a model sliced at a fixed
 * layer height. The constructor installs an empty list first. A subclass then calls RebuildItems
 * to refill it, and readers use GetCount, GetProfile or GetProfiles.
 */
#pragma warning disable
#nullable disable

internal class GridCellList {
    /// <summary>
    /// Backs IsEnabled and SetEnabled; _modelAutobottom backs IsLocked and _enableCustomParams
    /// backs IsDefault.
    /// </summary>
    private bool _customPlateIndented = false;
    private bool _modelAutobottom = false;
    private bool _enableCustomParams = false;

    private System.Collections.Generic.List<BatchItem> _visibleLayerHeightInfo;

    public GridCellList(bool enabled, bool locked, bool isDefault)
    {
        // Installing an empty list first means Clear and Count never meet a null list unless
        // SetItems(null) is called later.
        SetItems(new System.Collections.Generic.List<BatchItem>());
        SetEnabled(enabled);
        SetLocked(locked);
        SetDefault(isDefault);
    }

    public bool IsEnabled() => _customPlateIndented;

    public void SetEnabled(bool value) => _customPlateIndented = value;

    public bool IsLocked() => _modelAutobottom;

    public void SetLocked(bool value) => _modelAutobottom = value;

    public bool IsDefault() => _enableCustomParams;

    public void SetDefault(bool value) => _enableCustomParams = value;

    protected System.Collections.Generic.List<BatchItem> GetItems() => _visibleLayerHeightInfo;

    protected void SetItems(System.Collections.Generic.List<BatchItem> value) => _visibleLayerHeightInfo = value;

    protected void RebuildItems(FCore.pelleria.PrintProfile pprofile, float modelHeight, float layerHeight)
    {
        // Stays 0 when pprofile is null, so the list is just emptied; the profile is not read
        // beyond this null check.
        System.Int32 adjustmetPlatesCount = 0;
        if (pprofile != null)
        {
            adjustmetPlatesCount = LayerMath.ComputeLayerIndex(layerHeight, modelHeight);
        }

        adjustmetPlatesCount = System.Math.Max(adjustmetPlatesCount, 0);

        GetItems().Clear();
        for (int i = 0; i < adjustmetPlatesCount; i++)
        {
            // Each item gets the layer's midpoint height: with layerHeight 0.05, item 0 sits at
            // 0.025 and item 3 at 0.175.
            BatchItem lhd = new BatchItem(layerHeight, (i + 0.5f) * layerHeight, i);
            GetItems().Add(lhd);
        }
    }

    public int GetCount()
    {
        if (GetItems() == null)
        {
            return 0;
        }
        return GetItems().Count;
    }

    public BatchItem GetProfile(System.Int32 index)
    {
        if (GetItems().Count == 0)
        {
            return null;
        }
        // Out-of-range indexes snap to the ends instead of throwing: with 10 items, index 15
        // returns item 9 and index -2 returns item 0.
        System.Int32 safe_index = MathUtil.Clamp(index, 0, GetItems().Count - 1);
        return GetItems()[safe_index];
    }

    public System.Collections.Generic.List<BatchItem> GetProfiles()
    {
        // Returns the live list, not a copy, so changes made by the caller show up in GetCount and
        // GetProfile.
        return GetItems();
    }
}
