/// <summary>
/// Holds one numeric setting with alarm limits: a current and default value, a minimum and maximum,
/// lower and upper alarm values, a step size and a count of decimal places, plus tooltip, display
/// name, unit text, and visible and enabled flags. Every public property reads or writes its
/// private field directly, with no checks or clamping. Nothing here keeps the current value between
/// the minimum and maximum, or places the alarm values relative to that range, so callers must keep
/// those rules themselves.
/// </summary>
sealed class AlarmNumericConfig {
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
        /// The @ prefix lets the C# keyword decimal serve as the property name; it holds an int
        /// count of places, not a value of the decimal type.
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
