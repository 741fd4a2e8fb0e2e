/*
 * Holds a set of device parameters for one printer of this kind as a plain data object. Each
 * property reads and writes its own backing field with no validation, conversion or cross-checks
 * between fields. Text values start as null and numeric values as zero until assigned, so callers
 * cannot tell an unset number from a real zero.
 */
namespace FCore.fprinterconnect.miicraft
{
    internal class FMiiCraftDeviceParam
    {
        private string name_;

        private string serial_number_;

        /// <summary>
        /// serial_number and LE_serial_number are separate strings, and nothing here links or
        /// compares them.
        /// </summary>
        private string LE_serial_number_;

        /// <summary>
        /// The version and revision fields are strings, so they are kept exactly as given and never
        /// parsed or compared as numbers.
        /// </summary>
        private string FW_version_;

        private string FW_revision_;

        private string FB_version_;

        private string FPGA_version_;

        private string UI_version_;

        /// <summary>
        /// upgrade_result is a raw int, and this class attaches no meaning to any of its values.
        /// </summary>
        private int upgrade_result_;

        /// <summary>
        /// clean_time and gap are plain ints with no unit or range enforced here.
        /// </summary>
        private int clean_time_;

        private int gap_;

        /// <summary>
        /// local_time is held as text rather than a DateTime, so no time zone handling or format
        /// checking happens when it is set or read.
        /// </summary>
        private string local_time_;

        /// <summary>
        /// resin_pw is an int like the other numeric settings, and like them it is not checked.
        /// </summary>
        private int resin_pw_;

        public string name
        {
            get
            {
                return name_;
            }
            set
            {
                name_ = value;
            }
        }

        public string serial_number
        {
            get
            {
                return serial_number_;
            }
            set
            {
                serial_number_ = value;
            }
        }

        public string LE_serial_number
        {
            get
            {
                return LE_serial_number_;
            }
            set
            {
                LE_serial_number_ = value;
            }
        }

        public string FW_version
        {
            get
            {
                return FW_version_;
            }
            set
            {
                FW_version_ = value;
            }
        }

        public string FW_revision
        {
            get
            {
                return FW_revision_;
            }
            set
            {
                FW_revision_ = value;
            }
        }

        public string FB_version
        {
            get
            {
                return FB_version_;
            }
            set
            {
                FB_version_ = value;
            }
        }

        public string FPGA_version
        {
            get
            {
                return FPGA_version_;
            }
            set
            {
                FPGA_version_ = value;
            }
        }

        public string UI_version
        {
            get
            {
                return UI_version_;
            }
            set
            {
                UI_version_ = value;
            }
        }

        public int upgrade_result
        {
            get
            {
                return upgrade_result_;
            }
            set
            {
                upgrade_result_ = value;
            }
        }

        public int clean_time
        {
            get
            {
                return clean_time_;
            }
            set
            {
                clean_time_ = value;
            }
        }

        public int gap
        {
            get
            {
                return gap_;
            }
            set
            {
                gap_ = value;
            }
        }

        public string local_time
        {
            get
            {
                return local_time_;
            }
            set
            {
                local_time_ = value;
            }
        }

        public int resin_pw
        {
            get
            {
                return resin_pw_;
            }
            set
            {
                resin_pw_ = value;
            }
        }
    }
}
