/*
 * Base for serializable settings groups, giving each a shallow copy.
 */
using System;

namespace FCore.pelleria
{
    [Serializable()]
    public abstract class FSubSettings
    {
        public FSubSettings CloneSettings()
        {
            // MemberwiseClone copies fields, so any reference-type field stays shared with the
            // original.
            return (FSubSettings)MemberwiseClone();
        }
    }
}
