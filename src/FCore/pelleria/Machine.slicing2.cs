using System.Collections.Generic;

namespace FCore.pelleria
{
    /// <summary>The machine as a source of template variables (job names, text export files).</summary>
    public sealed partial class Machine : IExtraVariableProvider
    {
        /// <summary>
        /// The machine adds no variables besides its properties: its custom values only define
        /// variables, whose values come from the print profile (PrintProfile.GetExtraVariables).
        /// </summary>
        public List<Expression> GetExtraVariables() => new List<Expression>();
    }
}
