/// <summary>The pixel step's line in the slice report.</summary>
public abstract partial class ExposureInfo
{
    /// <summary>Name and total time, as HandlerBase.Describe gives it for the geometry steps.</summary>
    public string BuildReport() => GeometryExtensions.ToStringOrEmpty(GetName()) + ResourceStrings.GetString(1582509573) + ElapsedMs.ToString() + ResourceStrings.GetString(1582507890);
}
