/*
 * Holds the description of one numeric setting: its value type, current and default values,
 * allowed minimum and maximum, alarm thresholds, step, number of decimals, tooltip, display name,
 * unit, and visibility and enabled flags. Each property only reads or writes its backing field, so
 * nothing enforces that the minimum stays below the maximum, that the alarm limits or the current
 * value fall inside the range, or that the step is positive. Callers must keep these values
 * consistent themselves. Until assigned, the numeric fields are zero, the strings are null and
 * both flags are false.
 */
namespace ZalvaRa
{
    internal sealed class NumericAlarmSetting
    {
        private string valueType;
        private double currentValue;
        private double defaultValue;
        /// <summary>
        /// Not compared with minValue on assignment; an inverted range is stored as is.
        /// </summary>
        private double maxValue;
        private double minValue;
        /// <summary>
        /// Alarm thresholds are independent of maxValue and minValue and of each other.
        /// </summary>
        private double maxAlarmValue;
        private double minAlarmValue;
        /// <summary>
        /// Any value is accepted, including zero or a negative step.
        /// </summary>
        private double stepValue;
        /// <summary>
        /// Stored as an int, so negative counts are possible.
        /// </summary>
        private int decimals;
        private string tooltipText;
        private string showName;
        private string unitText;
        private bool isVisible;
        private bool isEnabled;

        public string ValueType
        {
            get
            {
                return valueType;
            }
            set
            {
                valueType = value;
            }
        }

        /// <summary>
        /// Holds the live value, separate from defaultvalue; restoring the default means copying
        /// defaultvalue into this property explicitly.
        /// </summary>
        public double currentvalue
        {
            get
            {
                return currentValue;
            }
            set
            {
                currentValue = value;
            }
        }

        public double defaultvalue
        {
            get
            {
                return defaultValue;
            }
            set
            {
                defaultValue = value;
            }
        }

        public double maxvalue
        {
            get
            {
                return maxValue;
            }
            set
            {
                maxValue = value;
            }
        }

        public double minvalue
        {
            get
            {
                return minValue;
            }
            set
            {
                minValue = value;
            }
        }

        public double maxalarmvalue
        {
            get
            {
                return maxAlarmValue;
            }
            set
            {
                maxAlarmValue = value;
            }
        }

        public double minalarmvalue
        {
            get
            {
                return minAlarmValue;
            }
            set
            {
                minAlarmValue = value;
            }
        }

        public double stepvalue
        {
            get
            {
                return stepValue;
            }
            set
            {
                stepValue = value;
            }
        }

        /// <summary>
        /// The @ prefix lets the keyword serve as a name; the member is seen as "decimal" by
        /// reflection.
        /// </summary>
        public int @decimal
        {
            get
            {
                return decimals;
            }
            set
            {
                decimals = value;
            }
        }

        public string tooltip
        {
            get
            {
                return tooltipText;
            }
            set
            {
                tooltipText = value;
            }
        }

        public string showname
        {
            get
            {
                return showName;
            }
            set
            {
                showName = value;
            }
        }

        public string Unit
        {
            get
            {
                return unitText;
            }
            set
            {
                unitText = value;
            }
        }

        /// <summary>
        /// Both flags default to false, so a new instance is hidden and disabled until set.
        /// </summary>
        public bool visible
        {
            get
            {
                return isVisible;
            }
            set
            {
                isVisible = value;
            }
        }

        public bool enable
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
            }
        }
    }
}
