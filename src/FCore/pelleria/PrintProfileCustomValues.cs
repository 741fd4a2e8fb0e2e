/*
 * Holds one named custom print-profile value as text with a Guid id, and offers a copy under a new
 * id and a parse of the text as a float.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace FCore.pelleria
{
    [Serializable()]
    public sealed class PrintProfileCustomValues
    {
        private string _pvvalue;
        private string _pvvariablename;
        private Guid _pvcustomvalueid;
        public string PVValue
        {
            get
            {
                return _pvvalue;
            }
            set
            {
                _pvvalue = value;
                return;
            }
        } // PVValue
        public string PVVariableName
        {
            get
            {
                return _pvvariablename;
            }
            set
            {
                _pvvariablename = value;
            }
        } // PVVariableName
        public Guid PVCustomValueId
        {
            get
            {
                return _pvcustomvalueid;
            }
            set
            {
                _pvcustomvalueid = value;
            }
        } // PVCustomValueId
        public PrintProfileCustomValues WithCustomValueId(Guid the_new_id)
        {
            // The shallow clone copies all three fields; strings and a Guid carry no shared
            // mutable state, so the original keeps its own id.
            PrintProfileCustomValues pp = (PrintProfileCustomValues)(this.MemberwiseClone());
            pp.PVCustomValueId = the_new_id;
            return pp;
        } // WithCustomValueId()
       	public bool TryGetFloat(out float value)
       	{
            // Parsing uses the invariant culture, so "2.5" yields 2.5 while "2,5" or a null value
            // returns false with value set to 0.
            return float.TryParse(PVValue, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    	} // TryGetFloat()

    } // PrintProfileCustomValues
}
