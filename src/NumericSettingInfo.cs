        /// <summary>
        /// Keeps the numeric data for one setting: its current value and default, a min/max range,
        /// separate minimum and maximum alarm values, a step, a count of decimal places, a tooltip,
        /// a display name, a unit, and visible and enable flags. Each property is a direct
        /// pass-through to its field, so values are stored exactly as callers write them.
        /// </summary>
        internal sealed class NumericSettingInfo
        {
            private string _type;
            /// <summary>
            /// No setter here keeps the current value between _minValue and _maxValue or on a
            /// multiple of _stepValue; any double is accepted.
            /// </summary>
            private double _currentValue;
            private double _defaultValue;
            private double _maxValue;
            private double _minValue;
            /// <summary>
            /// The alarm limits are not validated here, neither against the min/max range nor
            /// against each other.
            /// </summary>
            private double _maxAlarmValue;
            private double _minAlarmValue;
            private double _stepValue;
            /// <summary>
            /// Stores an int place count only; no value in this class is rounded or formatted with
            /// it.
            /// </summary>
            private int _decimal;
            private string _tooltip;
            private string _showName;
            private string _unit;
            private bool _visible;
            private bool _enable;

            public string ValueType
            {
                get => this._type;
                set => this._type = value;
            }

            public double currentvalue
            {
                get => this._currentValue;
                set => this._currentValue = value;
            }

            public double defaultvalue
            {
                get => this._defaultValue;
                set => this._defaultValue = value;
            }

            public double maxvalue
            {
                get => this._maxValue;
                set => this._maxValue = value;
            }

            public double minvalue
            {
                get => this._minValue;
                set => this._minValue = value;
            }

            public double maxalarmvalue
            {
                get => this._maxAlarmValue;
                set => this._maxAlarmValue = value;
            }

            public double minalarmvalue
            {
                get => this._minAlarmValue;
                set => this._minAlarmValue = value;
            }

            public double stepvalue
            {
                get => this._stepValue;
                set => this._stepValue = value;
            }

            /// <summary>
            /// The property name decimal needs the @ escape because it is a C# keyword; it holds an
            /// int, not System.Decimal.
            /// </summary>
            public int @decimal
            {
                get => this._decimal;
                set => this._decimal = value;
            }

            public string tooltip
            {
                get => this._tooltip;
                set => this._tooltip = value;
            }

            public string showname
            {
                get => this._showName;
                set => this._showName = value;
            }

            public string Unit
            {
                get => this._unit;
                set => this._unit = value;
            }

            public bool visible
            {
                get => this._visible;
                set => this._visible = value;
            }

            public bool enable
            {
                get => this._enable;
                set => this._enable = value;
            }
        }
