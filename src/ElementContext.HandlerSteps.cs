using System.Collections.Generic;
using System.Linq;

public abstract partial class ElementContext
{
    /// <summary>
    /// Takes the pass's pixel steps: the exposure steps among the handlers become the steps applied
    /// to every rendered layer image (exposureSteps). With none among them, the steps already set stay.
    /// </summary>
    protected void TakeExposureSteps(List<HandlerBase> handlers)
    {
        if (handlers == null)
        {
            return;
        }
        List<ExposureInfo> steps = handlers.Cast<object>().OfType<ExposureInfo>().Where(step => step.IsVisible).ToList();
        if (steps.Count > 0)
        {
            exposureSteps = steps;
        }
    }
}
