/*
 * Holds the latest status fields reported for one printer of this kind and renders them as a
 * multi-line text report. Every property passes straight through to its backing field with no
 * validation, so strings stay null and numbers stay zero until assigned. GetStatusDetail hands the
 * raw status text to callers of the base class. ToString combines the inherited printer type,
 * address and update time with these fields.
 */
using System;

namespace FCore.fprinterconnect.evrevia
{
    /// <summary>
    /// Extends FDeviceStatus, whose PrinterType, IpAddress and lastUpdate members feed the report
    /// alongside the fields declared here.
    /// </summary>
    internal class FEvreViaStatus : FDeviceStatus
    {
        private bool enable_stl_;

        /// <summary>
        /// A long, so sizes beyond the Int32 range fit; ToString prints the raw number with no unit
        /// conversion.
        /// </summary>
        private long free_space_;

        private string id_;

        private int progress_;

        private string selected_model_name_;

        private string serial_;

        private string software_version_;

        private string status_;

        public bool enable_stl
        {
            get
            {
                return enable_stl_;
            }
            set
            {
                enable_stl_ = value;
            }
        }

        public long free_space
        {
            get
            {
                return free_space_;
            }
            set
            {
                free_space_ = value;
            }
        }

        public string id
        {
            get
            {
                return id_;
            }
            set
            {
                id_ = value;
            }
        }

        public int progress
        {
            get
            {
                return progress_;
            }
            set
            {
                progress_ = value;
            }
        }

        public string selected_model_name
        {
            get
            {
                return selected_model_name_;
            }
            set
            {
                selected_model_name_ = value;
            }
        }

        public string serial
        {
            get
            {
                return serial_;
            }
            set
            {
                serial_ = value;
            }
        }

        public string software_version
        {
            get
            {
                return software_version_;
            }
            set
            {
                software_version_ = value;
            }
        }

        public string status
        {
            get
            {
                return status_;
            }
            set
            {
                status_ = value;
            }
        }

        /// <summary>
        /// Overrides the base hook by returning the status string unchanged, so an unset status
        /// comes back as null.
        /// </summary>
        public override string GetStatusDetail()
        {
            return status;
        }

        public override string ToString()
        {
            // Each report line is a label, a value and a line break. The labels come from
            // EncodedStringTable by fixed keys, so any change to their wording belongs in that
            // table, not here.
            string text = EncodedStringTable.LookupString(-2032434487) + ListUtil.ToStringSafe(PrinterType) + Environment.NewLine;
            text += EncodedStringTable.LookupString(-2032434471) + ListUtil.ToStringSafe(IpAddress) + Environment.NewLine;
            text += EncodedStringTable.LookupString(-2032434906) + lastUpdate.ToString() + Environment.NewLine;
            // String concatenation turns a null serial, id or software version into empty text
            // instead of throwing.
            text += EncodedStringTable.LookupString(-2032434894) + serial + Environment.NewLine;
            text += EncodedStringTable.LookupString(-2032434943) + id + Environment.NewLine;
            text += EncodedStringTable.LookupString(-2032434924) + software_version + Environment.NewLine;
            text += EncodedStringTable.LookupString(-2032434819) + free_space.ToString() + Environment.NewLine;
            // Three line breaks after enable_stl split the device identity lines from the job
            // section, which follows under a localized heading.
            text += EncodedStringTable.LookupString(-2032434872) + enable_stl.ToString() + Environment.NewLine + Environment.NewLine + Environment.NewLine;
            text = text + LocalizedStrings.LocalizedText1873() + Environment.NewLine;
            // selected_model_name goes through ListUtil.ToStringSafe like the inherited values,
            // while status and progress below are converted directly.
            text += EncodedStringTable.LookupString(-2032434853) + ListUtil.ToStringSafe(selected_model_name) + Environment.NewLine;
            text += EncodedStringTable.LookupString(-2032434753) + status.ToString() + Environment.NewLine;
            return text + EncodedStringTable.LookupString(-2032434811) + progress.ToString() + Environment.NewLine;
        }
    }
}
