    /// <summary>
    /// 用于设置界面的数据
    /// </summary>
    sealed class ParameterDescriptor5
    {
        public string ValueType
        {
            get =>this.valueType; 
            set =>this.valueType = value;
        } 
        /// <summary>
        /// No setter checks range or order, so callers must keep minvalue &lt;= currentvalue &lt;=
        /// maxvalue and the alarm limits sensible themselves; nothing here clamps or rounds.
        /// </summary>
        public double currentvalue
        {
            get =>this.currentValue; 
            set =>this.currentValue = value;
        } 
        public double defaultvalue
        {
            get =>this.defaultValue; 
            set =>this.defaultValue = value;
        } 
        public double maxvalue
        {
            get =>this.maxValue; 
            set =>this.maxValue = value;
        } 
        public double minvalue
        {
            get => this.minValue;
            set => this.minValue = value;
        } 
        /// <summary>
        /// Alarm limits are separate from min/max, so a value can be allowed yet still alarm, for
        /// example min 0, max 100, alarm above 90.
        /// </summary>
        public double maxalarmvalue
        {
            get =>this.maxAlarmValue; 
            set =>this.maxAlarmValue = value;
        } // 超过这个值报警
        public double minalarmvalue
        {
            get =>this.minAlarmValue; 
            set =>this.minAlarmValue = value;
        } // 低于这个值报警
        public double stepvalue
        {
            get =>this.stepValue; 
            set =>this.stepValue = value;
        } // 间隔
        /// <summary>
        /// Escaped with @ because decimal is a C# keyword; callers use the plain name decimal
        /// through the object.
        /// </summary>
        public int @decimal
        {
            get =>this.decimalPlaces; 
            set =>this.decimalPlaces = value;
        } // 小数点后位数
        public string tooltip
        {
            get =>this.toolTip; 
            set =>this.toolTip = value; 
        }  // 描述
        public string showname
        {
            get => this.showName;
            set => this.showName = value;
        } // 变量名称
        public string Unit
        {
            get =>this.unit; 
            set =>this.unit = value;
        } // 单位
        public bool visible
        {
            get =>this.isVisible; 
            set =>this.isVisible = value;
        } // 是否可见
        public bool enable 
        {
            get => this.isEnabled; 
            set => this.isEnabled = value;
        } // 是否可改变


        #region 字段

        /// <summary>
        /// Plain backing fields with no initializers: before any setter runs, numbers read as 0,
        /// strings as null and both flags as false, so a new descriptor starts hidden and not
        /// editable.
        /// </summary>
        string valueType;
        double currentValue;
        double defaultValue;
        double maxValue;
        double minValue;
        double maxAlarmValue;
        double minAlarmValue;
        double stepValue;
        int decimalPlaces;
        string toolTip;
        string showName;
        string unit;
        bool isVisible;
        bool isEnabled;

        #endregion
    }
