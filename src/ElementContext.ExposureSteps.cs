using System.Collections.Generic;

public abstract partial class ElementContext
{
    /// <summary>The slice job's pixel steps become the exposure steps of every rendered layer (exposureSteps).</summary>
    protected override void SetExposureSteps(List<ExposureInfo> steps) => exposureSteps = steps ?? new List<ExposureInfo>();
}
