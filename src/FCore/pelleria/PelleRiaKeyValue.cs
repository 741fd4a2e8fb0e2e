/*
 * A serializable string key and value pair.
 */
using System;

namespace FCore.pelleria
{
    [Serializable()]
    public sealed class PelleRiaKeyValue
    {
        public string Key { get; set; }

        public string Value { get; set; }

        public PelleRiaKeyValue()
        {
            // The parameterless constructor starts both at empty strings; the other stores
            // whatever it is given, null included.
            Key = string.Empty;
            Value = string.Empty;
        }

        public PelleRiaKeyValue(string x, string y)
        {
            Key = x;
            Value = y;
        }
    }
}
