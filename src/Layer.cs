/*
 * Describes one slice layer: its zero-based index and one-based number, center height and
 * thickness in millimetres, exposure time, output filename and contour list. It also derives top,
 * bottom, micron and seconds values. ReplaceTokens fills a text template from these values, the
 * current date and time, the slice count and the first sliced model's name. GetDefaultFilename
 * falls back to a generated name when no filename is set. The members at the end expose the same
 * fields under other names, so setting any alias changes the shared field, and subclasses supply
 * the memory size and disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

[Localized("Layers")]
public abstract partial class Layer : IDisposable, IItemProvider
{
    
    private Guid id;
    
    private int layerIndex;
    
    private int layerNumber;
    
    private float positionZMm;
    
    private float thicknessMm;
    
    private float exposureTimeMs;
    
    private string filename;
    
    private List<Contour> items;
    
    [NamePrefix("LayerNrZeroBased")]
    public int LayerIndex
    {
        get
        {
            int Result = this.layerIndex;
            return Result;
        }
        set
        {
            this.layerIndex = value;
        }
    }
    
    [NamePrefix("LayerNrOneBased")]
    public int LayerNumber
    {
        get
        {
            int Result = this.layerNumber;
            return Result;
        }
        set
        {
            this.layerNumber = value;
        }
    }
    
    [NamePrefix("zMm")]
    public float PositionZMm
    {
        get
        {
            float Result = this.positionZMm;
            return Result;
        }
        set
        {
            this.positionZMm = value;
        }
    }
    
    [NamePrefix("tMm")]
    public float ThicknessMm
    {
        get
        {
            float Result = this.thicknessMm;
            return Result;
        }
        set
        {
            this.thicknessMm = value;
        }
    }
    
    [NamePrefix("zMmTop")]
    public float TopMm
    {
        get
        {
            // The layer is centered on PositionZMm, so top and bottom lie half a thickness to
            // either side. With z at 1.0 mm and a thickness of 0.05 mm, the top is 1.025 and the
            // bottom 0.975.
            float half = 0f + 0.5f * this.ThicknessMm;
            float Result = this.PositionZMm + half;
            return Result;
        }
    }
    
    [NamePrefix("zMmBottom")]
    public float BottomMm
    {
        get
        {
            float half = 0f + 0.5f * this.ThicknessMm;
            float Result = this.PositionZMm - half;
            return Result;
        }
    }
    
    [NamePrefix("tMicron")]
    public float ThicknessMicrons
    {
        get
        {
            // A thickness of 0.05 mm gives 50 microns.
            float Result = this.ThicknessMm * 1000;
            return Result;
        }
    }
    
    [NamePrefix("ExposureTimeMs")]
    public float ExposureTimeMs
    {
        get
        {
            float Result = this.exposureTimeMs;
            return Result;
        }
        set
        {
            this.exposureTimeMs = value;
        }
    }
    
    [NamePrefix("ExposureTimeSeconds")]
    public float ExposureTimeSeconds
    {
        get
        {
            // This is float division, so 2500 ms gives 2.5 s.
            float Result = this.ExposureTimeMs / 1000;
            return Result;
        }
    }
    
    [NamePrefix("Filename")]
    public string Filename
    {
        get
        {
            string Result = this.filename;
            return Result;
        }
        set
        {
            this.filename = value;
        }
    }
    
    public Guid GetId()
    {
        Guid Result = this.id;
        return Result;
    }
    
    public void SetId(Guid value)
    {
        this.id = value;
    }
    
    public List<Contour> GetItems()
    {
        List<Contour> Result = this.items;
        return Result;
    }
    
    public void SetItems(List<Contour> value)
    {
        this.items = value;
    }
    
    /// <summary>
    /// LayerNumber is set one above the given index, so index 0 gives number 1. Later writes to
    /// either property do not update the other.
    /// </summary>
    public Layer(int lnr, float zpos, float tn, string nfile = null) : 
            base()
    {
        this.SetId(System.Guid.NewGuid());
        this.LayerIndex = lnr;
        this.LayerNumber = this.LayerIndex + 1;
        this.PositionZMm = zpos;
        this.ThicknessMm = tn;
        this.Filename = nfile;
    }
    
    public void AssignItems(List<Contour> item)
    {
        this.SetItems(item);
    }
    
    /// <summary>The name some callers use for ReplaceTokens.</summary>
    public string ReplacePlaceholders(string str, DataOptions runinfo) => ReplaceTokens(str, runinfo);

    /// <summary>
    /// The replacements run in sequence on the growing result, so text inserted by one step is seen
    /// by the later steps. Each index and number placeholder has a plain variant and formatted
    /// variants.
    /// </summary>
    public virtual string ReplaceTokens(string str, DataOptions runinfo)
    {
        str = str.Replace(ResourceStrings.GetString(1582535638), this.LayerIndex.ToString());
        str = str.Replace(ResourceStrings.GetString(1582535663), this.LayerNumber.ToString());
        str = str.Replace(ResourceStrings.GetString(1582535571), this.LayerIndex.ToString(ResourceStrings.GetString(1582535597)));
        str = str.Replace(ResourceStrings.GetString(1582535588), this.LayerNumber.ToString(ResourceStrings.GetString(1582535597)));
        str = str.Replace(ResourceStrings.GetString(1582537805), this.LayerIndex.ToString(ResourceStrings.GetString(1582537842)));
        str = str.Replace(ResourceStrings.GetString(1582537829), this.LayerNumber.ToString(ResourceStrings.GetString(1582537842)));
        str = str.Replace(ResourceStrings.GetString(1582537745), this.ThicknessMicrons.ToString(ResourceStrings.GetString(1582506547)));
        str = str.Replace(ResourceStrings.GetString(1582537789), DateTime.Now.Date.ToString(ResourceStrings.GetString(1582503261)));
        // Colons in the formatted time are replaced with hyphens, so the inserted time text
        // contains no colons.
        str = str.Replace(ResourceStrings.GetString(1582537776), DateTime.Now.ToString(ResourceStrings.GetString(1582537767)).Replace(':', '-'));
        str = str.Replace(ResourceStrings.GetString(1582537941), runinfo.SliceCount.ToString());
        // The model-name token is replaced only when at least one sliced model exists, using the
        // first model's name with two substrings removed. Otherwise that token stays in the text.
        List<RenderContext> stlslist = AppSettings.GetSlicedModels(true);
        if (stlslist.Count > 0)
        {
            str = str.Replace(ResourceStrings.GetString(1582537921), System.Linq.Enumerable.First<RenderContext>(stlslist).Name.Replace(ResourceStrings.GetString(1582503163), string.Empty).Replace(ResourceStrings.GetString(1582503020), string.Empty));
        }
        return str;
    }
    
    public virtual string GetDefaultFilename()
    {
        // An explicit non-empty Filename wins. A null or empty Filename falls back to a prefix, a
        // separator and the zero-based index.
        if (!string.IsNullOrEmpty(this.Filename))
        {
            return this.Filename;
        }
        string result = ResourceStrings2.mvp() + ResourceStrings.GetString(1582503020) + this.LayerIndex.ToString();
        
        return result;
    }
    
    public void Touch()
    {
    }
    
    public static List<ListElement> CreatePartList()
    {
        List<ListElement> Result = new List<ListElement>();
        return Result;
    }
    
    /// <summary>
    /// Returns a new empty list on each call.
    /// </summary>
    public List<ListElement> GetVariables()
    {
        return Layer.CreatePartList();
    }
    
    public abstract long GetMemorySize();
    
    public abstract void Dispose();

    // ---- the same values under the names other files use ----

    /// <summary>The layer's contours.</summary>
    public List<Contour> GetContourList() => GetItems();

    /// <summary>
    /// Setting through this alias replaces the list that GetItems, GetContours and QqPolies all
    /// return.
    /// </summary>
    public void SetContourList(List<Contour> value) => SetItems(value);

    public List<Contour> GetContours() => GetItems();

    public List<Contour> QqPolies() => GetItems();

    public float Thickness => ThicknessMm;

    public float LayerHeight => ThicknessMm;

    public float Height => PositionZMm;

    public float Z => PositionZMm;

    /// <summary>
    /// ZPosition and CenterZ both read and write PositionZMm, the same value that Z and Height
    /// return.
    /// </summary>
    public float ZPosition
    {
        get => PositionZMm;
        set => PositionZMm = value;
    }

    /// <summary>Z of the middle of the layer.</summary>
    public float CenterZ
    {
        get => PositionZMm;
        set => PositionZMm = value;
    }

    /// <summary>Layer thickness (negative while unset).</summary>
    public float LayerThickness
    {
        get => ThicknessMm;
        set => ThicknessMm = value;
    }

    /// <summary>
    /// Index and SliceIndex are the zero-based LayerIndex, not LayerNumber.
    /// </summary>
    public int Index => LayerIndex;

    public int SliceIndex => LayerIndex;

    /// <summary>
    /// TopZ and ZTop are TopMm, so they are recomputed on each read from the current center and
    /// thickness.
    /// </summary>
    public float ZTop => TopMm;

    public float TopZ => TopMm;

    public float ZBottom => BottomMm;
}
