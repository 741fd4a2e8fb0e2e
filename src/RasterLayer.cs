/// <summary>
/// Holds a layer's raster image buffer and a list of auxiliary buffers, and turns the layer's
/// contours into pixel output. ProcessLayer draws the contours onto a full-resolution canvas and
/// hands it to a PartitionBuilder. On inkjet machines the support contours go onto a second canvas
/// instead. The builder fills an output made by CreateOutput, and ProcessLayer then records total,
/// exposed and unexposed pixel counts. On DLP SLA machines the contours first pass through peel
/// processing driven by machine and profile custom values. ReplaceTokens reads the stored counts,
/// so it only reports real values after ProcessLayer has run.
/// </summary>
public abstract class RasterLayer : Layer
{
    /// <summary>
    /// Null until SetImageData stores an array; GetMemorySize and Dispose both tolerate null here.
    /// </summary>
    private byte[] imageData;
    
    /// <summary>
    /// In this class ExposedArea, UnexposedArea and TotalArea are written only by ProcessLayer and
    /// stay zero until it runs.
    /// </summary>
    public int ExposedArea;
    
    public int UnexposedArea;
    
    public int TotalArea;
    
    /// <summary>
    /// Starts as an empty list but can become null through SetAuxiliaryBuffers or Dispose, so
    /// readers must check for null.
    /// </summary>
    private System.Collections.Generic.List<byte[]> auxiliaryBuffers = new System.Collections.Generic.List<byte[]>();
    
    /// <summary>
    /// Unless a subclass overrides this or ReadRecord, calling it throws NotSupportedException
    /// naming the concrete type.
    /// </summary>
    public virtual void Serialize(System.IO.Stream stream, ElementContext context) => ReadRecord(stream, context);

    // Serialize (reads the layer record) under the name most layer types override.
    public virtual void ReadRecord(System.IO.Stream stream, ElementContext context) => throw new System.NotSupportedException(GetType().Name + " does not read layer records");
    
    public abstract void Deserialize(System.IO.Stream stream, ElementContext context);
    
    public abstract byte[] ProcessBytes(ElementContext context, byte[] data);
    
    /// <summary>
    /// Forwards to EncodePixels, which throws NotSupportedException unless overridden.
    /// </summary>
    public virtual void LoadBytes(byte[] data, ElementContext context) => EncodePixels(data, context);

    // LoadBytes under the name most layer types override.
    public virtual void EncodePixels(byte[] data, ElementContext context) => throw new System.NotSupportedException(GetType().Name + " does not load layer bytes");
    
    public RasterLayer(int index, float height, float thickness, string name = null) : 
            base(index, height, thickness, name)
    {
    }
    
    /// <summary>
    /// Returns the stored array reference, so writes into it change the layer's image.
    /// </summary>
    public byte[] GetImageData()
    {
        RasterLayer layer = this;
        return layer.imageData;
    }
    
    public void SetImageData(byte[] data)
    {
        this.imageData = data;
    }
    
    public System.Collections.Generic.List<byte[]> GetAuxiliaryBuffers()
    {
        RasterLayer layer = this;
        return layer.auxiliaryBuffers;
    }
    
    public void SetAuxiliaryBuffers(System.Collections.Generic.List<byte[]> buffers)
    {
        this.auxiliaryBuffers = buffers;
    }
    
    /// <summary>
    /// Sizes a SampleBuffer to the context resolution, with First as width and Second as height,
    /// and tags it with this layer's index; subclasses can override it to supply another
    /// ILayerData.
    /// </summary>
    protected virtual ILayerData CreateOutput(ElementContext context, ChunkHeader header)
    {
        int index = Index;
        int width = context.GetResolution().First;
        return new SampleBuffer(index, width, context.GetResolution().Second, header);
    }
    
    public virtual System.Tuple<Vector2, IntPair> GetPositionAndSize(ElementContext context)
    {
        Vector2 origin = context.GetOrigin();
        return new System.Tuple<Vector2, IntPair>(origin, context.GetResolution());
    }
    
    public virtual ILayerData ProcessLayer(ChunkHeader header, System.Collections.Generic.List<Contour> contours, ElementContext context, ColorType colorType, System.Collections.Generic.List<ExposureInfo> exposures)
    {
        PathRenderer renderer = new PathRenderer(new DrawTarget(), colorType);
        // A rectangle covering the whole canvas, from (0,0) to the resolution, goes in before any
        // contour segments.
        renderer.AddRectangle(0, 0, context.GetResolution().First, context.GetResolution().Second);
        System.Collections.Generic.List<Contour> filtered = contours;
        // Peel processing may replace the contour list only for DLP SLA machines; every other type
        // uses the contours as given.
        if ((AppSettings.GetMachine().Type == FCore.pelleria.MachineType.DLPSLA))
        {
            filtered = this.ApplyPeelProcessing(filtered);
        }
        foreach (Contour contour in filtered)
        {
            // On inkjet machines support contours are kept out of this renderer and drawn onto
            // supportRenderer below; other machines draw every contour here.
            if (((AppSettings.GetMachine().Type != FCore.pelleria.MachineType.Inkjet) 
                        || (contour.IsSupport == false)))
            {
                renderer.AddSegments(contour.Points, context.GetOrigin(), context.GetResolution());
            }
        }
        PartitionBuilder builder = new PartitionBuilder();
        MatchTableDecoder supportDecoder;
        MatchTableDecoder decoder = new MatchTableDecoder();
        // The output gets its exposures and depth before Build fills it.
        ILayerData output = this.CreateOutput(context, header);
        output.SetLayers(exposures);
        output.SetDepth(Index);
        PathRenderer supportRenderer = null;
        supportDecoder = null;
        // For non-inkjet machines supportRenderer and supportDecoder stay null and reach Build as
        // null.
        if ((AppSettings.GetMachine().Type == FCore.pelleria.MachineType.Inkjet))
        {
            supportRenderer = new PathRenderer(new DrawTarget(), colorType);
            supportRenderer.AddRectangle(0, 0, context.GetResolution().First, context.GetResolution().Second);
            supportDecoder = new MatchTableDecoder();
            foreach (Contour supportContour in filtered)
            {
                if ((supportContour.IsSupport == true))
                {
                    supportRenderer.AddSegments(supportContour.Points, context.GetOrigin(), context.GetResolution());
                }
            }
        }
        // Complete is called only after Build has filled the output, and the main renderer is
        // optimized last.
        builder.Build(output, renderer, decoder, supportRenderer, supportDecoder, Index);
        output.Complete();
        renderer.Optimize();
        // For example, a 1920 by 1080 resolution gives TotalArea 2,073,600; with 500,000 exposed
        // pixels from the builder, UnexposedArea becomes 1,573,600.
        this.TotalArea = (context.GetResolution().First * context.GetResolution().Second);
        this.ExposedArea = builder.ExposedPixels;
        this.UnexposedArea = (this.TotalArea - this.ExposedArea);
        return output;
    }
    
    /// <summary>
    /// Returns the input list unchanged unless a machine custom value named sla_peel_time exists
    /// and at least one of the part or support peel times is non-zero.
    /// </summary>
    private System.Collections.Generic.List<Contour> ApplyPeelProcessing(System.Collections.Generic.List<Contour> contours)
    {
        CustomValuePair values = new CustomValuePair();
        values.MachineValue = System.Linq.Enumerable.FirstOrDefault(AppSettings.GetMachine().customvalues, (System.Func<FCore.pelleria.MachineCustomValues, bool>)((FCore.pelleria.MachineCustomValues item) => {
            FCore.pelleria.MachineCustomValues value = item;
            return value.VVariableName.Trim().Equals("sla_peel_time");
        }));
        // Without sla_peel_time, the supports_sla_peel_time value is never looked up.
        if ((values.MachineValue == null))
        {
            return contours;
        }
        ChannelData partData;
        ChannelData supportData;
        float peelTime = 0f;
        // A profile value whose id matches the machine value takes precedence over the machine's
        // default.
        FCore.pelleria.PrintProfileCustomValues profileValue = System.Linq.Enumerable.FirstOrDefault(AppSettings.GetProfile().customvalues, new System.Func<FCore.pelleria.PrintProfileCustomValues, bool>(values.MatchesMachineValue));
        if ((profileValue == null))
        {
            values.MachineValue.TryParseDefaultFloat(out peelTime);
        }
        else
        {
            profileValue.TryGetFloat(out peelTime);
        }
        // Supports use the part peel time unless a supports_sla_peel_time machine value supplies
        // its own.
        float supportPeelTime = peelTime;
        values.AltMachineValue = System.Linq.Enumerable.FirstOrDefault(AppSettings.GetMachine().customvalues, (System.Func<FCore.pelleria.MachineCustomValues, bool>)((FCore.pelleria.MachineCustomValues item) => {
            FCore.pelleria.MachineCustomValues value = item;
            return value.VVariableName.Trim().Equals("supports_sla_peel_time");
        }));
        if ((values.AltMachineValue != null))
        {
            FCore.pelleria.PrintProfileCustomValues supportProfileValue = System.Linq.Enumerable.FirstOrDefault(AppSettings.GetProfile().customvalues, new System.Func<FCore.pelleria.PrintProfileCustomValues, bool>(values.MatchesAltMachineValue));
            if ((supportProfileValue == null))
            {
                values.AltMachineValue.TryParseDefaultFloat(out supportPeelTime);
            }
            else
            {
                supportProfileValue.TryGetFloat(out supportPeelTime);
            }
        }
        // For example, a part time of 2 and a support time of 0 still processes both groups, with
        // the support processor built on 0; only when both are 0 is the list returned untouched.
        if (((peelTime != 0) 
                    || (supportPeelTime != 0)))
        {
            FilteredProcessor partProcessor = new FilteredProcessor(peelTime);
            System.Collections.Generic.List<Contour> partContours = new System.Collections.Generic.List<Contour>();
            // Contours for which IsImportant is true form the part group; each goes through Copy
            // with its outline and a zero offset before joining the new list.
            foreach (Contour partContour in System.Linq.Enumerable.Where(contours, (System.Func<Contour, bool>)((Contour item) => {
                Contour candidate = item;
                return candidate.IsImportant();
            })))
            {
                partContours.Add(partContour.Copy(partContour.Outline, Point2D.Zero));
            }
            partData = new ChannelData(this.LayerIndex, this.Height, this.Thickness);
            partData.SetContours(partContours);
            partProcessor.Apply(partData);
            FilteredProcessor supportProcessor = new FilteredProcessor(supportPeelTime);
            System.Collections.Generic.List<Contour> supportContours = new System.Collections.Generic.List<Contour>();
            foreach (Contour supportContour in System.Linq.Enumerable.Where(contours, (System.Func<Contour, bool>)((Contour item) => {
                Contour candidate = item;
                return !candidate.IsImportant();
            })))
            {
                supportContours.Add(supportContour.Copy(supportContour.Outline, Point2D.Zero));
            }
            supportData = new ChannelData(this.LayerIndex, this.Height, this.Thickness);
            supportData.SetContours(supportContours);
            // When SLASkipSupports is set, the support group is merged back without its peel
            // processing.
            if ((AppSettings.GetProfile().SLASkipSupports == false))
            {
                supportProcessor.Apply(supportData);
            }
            // Supports are appended after the parts, and DefaultModifier then runs over the
            // combined set, which becomes the result.
            partData.GetContours().AddRange(supportData.GetContours());
            new DefaultModifier().Apply(partData);
            contours = partData.GetContours();
        }
        return contours;
    }
    
    /// <summary>
    /// The cast needs options to be an ElementContext. Only the X component of the compensation is
    /// written, with up to four decimals: 1.23456 becomes "1.2346" and 0.5 becomes "0.5". The two
    /// area tokens receive the integer counts from ProcessLayer. These tokens are replaced before
    /// the base method runs.
    /// </summary>
    public override string ReplaceTokens(string text, DataOptions options)
    {
        Vector2 compensation = default;
        compensation = ((ElementContext)(options)).GetCompensation();
        text = text.Replace("[sla_dynamic_planar_compensation]", compensation.X.ToString("0.####"));
        text = text.Replace("[sla_dynamic_white_exposed_pixels_in_mm2]", this.ExposedArea.ToString());
        text = text.Replace("[sla_dynamic_black_unexposed_pixels_in_mm2]", this.UnexposedArea.ToString());
        return base.ReplaceTokens(text, options);
    }
    
    /// <summary>
    /// Counts only array lengths and skips null buffers; for example, an image of 1000 bytes and
    /// buffers of 200, null and 300 give 1500.
    /// </summary>
    public override long GetMemorySize()
    {
        long size = 0;
        if ((this.GetImageData() != null))
        {
            size = (size + this.GetImageData().Length);
        }
        if ((this.GetAuxiliaryBuffers() != null))
        {
            foreach (byte[] buffer in this.GetAuxiliaryBuffers())
            {
                if ((buffer != null))
                {
                    size = (size + buffer.Length);
                }
            }
        }
        return size;
    }
    
    /// <summary>
    /// After Dispose, GetMemorySize returns 0 because both references are null.
    /// </summary>
    public override void Dispose()
    {
        this.SetImageData(null);
        this.SetAuxiliaryBuffers(null);
    }

    /// <summary>
    /// Holds the machine values found by name so the profile-value predicates can compare ids
    /// against them.
    /// </summary>
    private sealed class CustomValuePair
    {
        public FCore.pelleria.MachineCustomValues MachineValue;

        public FCore.pelleria.MachineCustomValues AltMachineValue;

        /// <summary>
        /// Used only after MachineValue has been checked for null.
        /// </summary>
        internal bool MatchesMachineValue(FCore.pelleria.PrintProfileCustomValues value)
        {
            return value.PVCustomValueId.Equals(MachineValue.Id);
        }

        /// <summary>
        /// Used only after AltMachineValue has been checked for null.
        /// </summary>
        internal bool MatchesAltMachineValue(FCore.pelleria.PrintProfileCustomValues value)
        {
            return value.PVCustomValueId.Equals(AltMachineValue.Id);
        }
    }

    [System.Serializable]
    private sealed class DelegateCache
    {
        public static readonly DelegateCache Instance = new DelegateCache();

        public static System.Func<FCore.pelleria.MachineCustomValues, bool> CachedNameMatch;

        public static System.Func<FCore.pelleria.MachineCustomValues, bool> CachedNameFilter;

        public static System.Func<Contour, bool> CachedBlockFilter;

        public static System.Func<Contour, bool> CachedNotImpFilter;

        /// <summary>
        /// Returns the negation of Contour.IsImportant.
        /// </summary>
        internal bool IsNotImportant(Contour contour)
        {
            Contour candidate = contour;
            return !candidate.IsImportant();
        }
    }
}
