/// <summary>
/// Holds one parameter's settings as plain fields behind get/set properties. There is no
/// validation, so nothing keeps currentvalue between minvalue and maxvalue, keeps the alarm limits
/// inside that range, or keeps stepvalue positive. Callers must enforce those rules themselves.
/// </summary>
internal sealed class ChannelParameter
{
        private string dataType;

        private double currentValue;

        private double defaultValue;

        private double maxValue;

        private double minValue;

        /// <summary>
        /// The alarm thresholds are stored apart from minValue and maxValue, and nothing here
        /// relates the two pairs.
        /// </summary>
        private double maxAlarmValue;

        private double minAlarmValue;

        private double stepValue;

        private int decimals;

        private string toolTip;

        private string showName;

        private string unit;

        /// <summary>
        /// isVisible and isEnabled start as false until set; every other field starts as zero or
        /// null.
        /// </summary>
        private bool isVisible;

        private bool isEnabled;

        public string DataType
    {
        get => this.dataType;
        set => this.dataType = value;
    }

        public double currentvalue
    {
        get => this.currentValue;
        set => this.currentValue = value;
    }

        public double defaultvalue
    {
        get => this.defaultValue;
        set => this.defaultValue = value;
    }

        public double maxvalue
    {
        get => this.maxValue;
        set => this.maxValue = value;
    }

        public double minvalue
    {
        get => this.minValue;
        set => this.minValue = value;
    }

        public double maxalarmvalue
    {
        get => this.maxAlarmValue;
        set => this.maxAlarmValue = value;
    }

        public double minalarmvalue
    {
        get => this.minAlarmValue;
        set => this.minAlarmValue = value;
    }

        public double stepvalue
    {
        get => this.stepValue;
        set => this.stepValue = value;
    }

        public int @decimal
    {
        get => this.decimals;
        set => this.decimals = value;
    }

        public string tooltip
    {
        get => this.toolTip;
        set => this.toolTip = value;
    }

        public string showname
    {
        get => this.showName;
        set => this.showName = value;
    }

        public string Unit
    {
        get => this.unit;
        set => this.unit = value;
    }

        public bool visible
    {
        get => this.isVisible;
        set => this.isVisible = value;
    }

        public bool enable
    {
        get => this.isEnabled;
        set => this.isEnabled = value;
    }
}
