/*
 * Holds two lists of bounded polylines, each with an index array, and one visibility flag per
 * list, both on by default. The constructor sets both lists to empty lists, while the index arrays
 * stay null until set.
 */
using System.Collections.Generic;
public sealed class RegionFilter {
    [LocalizedCategory("DisplayMode")]
    [LocalizedDisplayName("ShowIslands")]
    public bool ShowIslands {
        get {
            return showIslands;
        }
        set {
            showIslands = value;
        }
    }
    [LocalizedCategory("DisplayMode")]
    [LocalizedDisplayName("ShowLargeAreas")]
    public bool ShowLargeAreas {
        get {
            return showLargeAreas;
        }
        set {
            showLargeAreas = value;
        }
    }
    private bool showIslands = true;
    private bool showLargeAreas = true;
    private List<BoundedPolyline> firstRegions;
    private List<BoundedPolyline> secondRegions;
    /// <summary>
    /// Both stay null until their setters run, so a read before that returns null.
    /// </summary>
    private int[] firstIndices;
    private int[] secondIndices;
    public RegionFilter(int size) {
        SetFirstRegions(new List<BoundedPolyline>());
        SetSecondRegions(new List<BoundedPolyline>());
    }
    // The names the slice preview uses: islands are drawn as the first list, large areas as the second.
    public bool ShowTriangles => ShowIslands;
    public bool ShowPoints => ShowLargeAreas;
    public List<BoundedPolyline> GetTriangles() => GetFirstRegions();
    public List<BoundedPolyline> GetPoints() => GetSecondRegions();
    public List<BoundedPolyline> GetFirstRegions() {
        return firstRegions;
    }
    /// <summary>
    /// Setters store the given reference as is, so the caller's later edits show through the
    /// getters and null is accepted.
    /// </summary>
    public void SetFirstRegions(List<BoundedPolyline> value) {
        firstRegions = value;
    }
    public List<BoundedPolyline> GetSecondRegions() {
        return secondRegions;
    }
    public void SetSecondRegions(List<BoundedPolyline> value) {
        secondRegions = value;
    }
    public int[] GetFirstIndices() {
        return firstIndices;
    }
    public void SetFirstIndices(int[] value) {
        firstIndices = value;
    }
    public int[] GetSecondIndices() {
        return secondIndices;
    }
    public void SetSecondIndices(int[] value) {
        secondIndices = value;
    }
}
