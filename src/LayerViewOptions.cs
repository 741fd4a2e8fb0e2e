/*
 * Holds per-view display settings for layer areas: two flags that default to true and two settings
 * keyed by name, plus two lists and two index arrays reached through get and set pairs. The
 * constructor starts both lists empty, while the index arrays stay null until their setters run.
 * The getters hand back the stored objects themselves, so callers share state with this instance.
 */
#region Using

using System;
using System.Collections.Generic;

#endregion

public sealed class LayerViewOptions
{
    #region Constructors and destructors

    /// <summary>
    /// Both area lists start empty, so GetIslands and GetLargeAreas return a list rather than null
    /// straight after construction.
    /// </summary>
    public LayerViewOptions(int layers)
    {
        this.SetIslands(new List<LayerArea>());
        this.SetLargeAreas(new List<LayerArea>());
    }

    #endregion

    #region Properties


    [LocalizedCategory("DisplayMode")]
    [SettingKey("ShowIslands")]
    public Boolean ShowIslands
    {
        get
        {
            return this.showIslands;
        }

        set
        {
            this.showIslands = value;
        }
    }

    /// <summary>
    /// Defaults to true, so islands show until the setting is turned off.
    /// </summary>
    private Boolean showIslands = true;

    [LocalizedCategory("DisplayMode")]
    [SettingKey("ShowLargeAreas")]
    public Boolean ShowLargeAreas
    {
        get
        {
            return this.showLargeAreas;
        }

        set
        {
            this.showLargeAreas = value;
        }
    }

    private Boolean showLargeAreas = true;




    /// <summary>
    /// Returns the field itself, not a copy, so adding to the result changes this object's list.
    /// </summary>
    public List<LayerArea> GetIslands()
    {
        return this.islands;
    }

    public void SetIslands(List<LayerArea> value)
    {
        this.islands = value;
    }

    private List<LayerArea> islands;

    public List<LayerArea> GetLargeAreas()
    {
        return this.largeAreas;
    }

    public void SetLargeAreas(List<LayerArea> value)
    {
        this.largeAreas = value;
    }

    private List<LayerArea> largeAreas;

    /// <summary>
    /// Null until SetIslandIndices is called, because no constructor step assigns it.
    /// </summary>
    public Int32[] GetIslandIndices()
    {
        return this.islandIndices;
    }

    public void SetIslandIndices(Int32[] value)
    {
        this.islandIndices = value;
    }

    private Int32[] islandIndices;

    public Int32[] GetLargeAreaIndices()
    {
        return this.largeAreaIndices;
    }

    public void SetLargeAreaIndices(Int32[] value)
    {
        this.largeAreaIndices = value;
    }

    private Int32[] largeAreaIndices;

    #endregion
}
