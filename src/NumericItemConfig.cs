/// <summary>
/// Holds one numeric setting: current and default values, a minimum and maximum, lower and upper
/// alarm values, a step size, a decimal-place count, and tooltip, display name, unit text, and
/// visible and enabled flags. Its fields and accessors match AlarmNumericConfig one for one, yet
/// the two are separate sealed types, so neither can stand in for the other. Every property writes
/// its field unchecked, so the current value may fall outside the minimum and maximum, and the
/// alarm values may lie anywhere.
/// </summary>
sealed class NumericItemConfig {
        string valueType;
        double currentValue;
        double defaultValue;
        double maxValue;
        double minValue;
        double maxAlarmValue;
        double minAlarmValue;
        double stepValue;
        int decimalPlaces;
        string toolTipText;
        string displayName;
        string unitText;
        bool isVisible;
        bool isEnabled;
        public string ValueType {
            get { return valueType; }
            set { valueType = value; }
        }
        public double currentvalue {
            get { return currentValue; }
            set { currentValue = value; }
        }
        public double defaultvalue {
            get { return defaultValue; }
            set { defaultValue = value; }
        }
        public double maxvalue {
            get { return maxValue; }
            set { maxValue = value; }
        }
        public double minvalue {
            get { return minValue; }
            set { minValue = value; }
        }
        public double maxalarmvalue {
            get { return maxAlarmValue; }
            set { maxAlarmValue = value; }
        }
        public double minalarmvalue {
            get { return minAlarmValue; }
            set { minAlarmValue = value; }
        }
        public double stepvalue {
            get { return stepValue; }
            set { stepValue = value; }
        }
        /// <summary>
        /// The @ prefix lets the keyword decimal name this int property, which holds the number of
        /// decimal places.
        /// </summary>
        public int @decimal {
            get { return decimalPlaces; }
            set { decimalPlaces = value; }
        }
        public string tooltip {
            get { return toolTipText; }
            set { toolTipText = value; }
        }
        public string showname {
            get { return displayName; }
            set { displayName = value; }
        }
        public string Unit {
            get { return unitText; }
            set { unitText = value; }
        }
        public bool visible {
            get { return isVisible; }
            set { isVisible = value; }
        }
        public bool enable {
            get { return isEnabled; }
            set { isEnabled = value; }
        }
    }
