using System.Collections.Generic;

namespace FCore.pelleria
{
    /// <summary>
    /// The profile as a template value source (job names, text export files), as Machine is: the
    /// renderer reads its properties; it has no extra variables of this kind.
    /// </summary>
    public sealed partial class PrintProfile : IItemProvider
    {
        List<ListElement> IItemProvider.GetVariables() => new List<ListElement>();
    }
}
