using System;

    /// <summary>
    /// Json structure for Number picker
    /// </summary>
  internal sealed class NumericSetting7
  {
    /// <summary>
    /// Unset ints stay 0 and strings stay null, so a fresh record has minvalue = maxvalue =
    /// currentvalue = 0.
    /// </summary>
    private string typeName;
    private int currentValue;
    private int defaultValue;
    /// <summary>
    /// No setter checks ranges. minvalue ≤ currentvalue ≤ maxvalue, the alarm bounds and a non-zero
    /// step are not enforced here and are left to the code that fills or reads the record.
    /// </summary>
    private int maxValue;
    private int minValue;
    private int maxAlarmValue;
    private int minAlarmValue;
    private int stepValue;
    private string tooltipText;
    private string showNameText;
    private string unitText;
    private bool isVisible;
    private bool isEnabled;

    /// <summary>Get or set picker type</summary>
    public string Type
    {
      get => this.typeName;
      set => this.typeName = value;
    }

    /// <summary>Get or set current value</summary>
    public int currentvalue
    {
      get => this.currentValue;
      set => this.currentValue = value;
    }

    /// <summary>Get or set default value</summary>
    public int defaultvalue
    {
      get => this.defaultValue;
      set => this.defaultValue = value;
    }

    /// <summary>Get or set maximum value</summary>
    public int maxvalue
    {
      get => this.maxValue;
      set => this.maxValue = value;
    }

    /// <summary>Get or set minimum value</summary>
    public int minvalue
    {
      get => this.minValue;
      set => this.minValue = value;
    }

    /// <summary>Get or set maximum alarm value</summary>
    public int maxalarmvalue
    {
      get => this.maxAlarmValue;
      set => this.maxAlarmValue = value;
    }

    /// <summary>Get or set minimum alarm value</summary>
    public int minalarmvalue
    {
      get => this.minAlarmValue;
      set => this.minAlarmValue = value;
    }

    /// <summary>Get or set step</summary>
    public int stepvalue
    {
      get => this.stepValue;
      set => this.stepValue = value;
    }

    /// <summary>Get or set tooltip</summary>
    public string tooltip
    {
      get => this.tooltipText;
      set => this.tooltipText = value;
    }

    /// <summary>Get or set name</summary>
    public string showname
    {
      get => this.showNameText;
      set => this.showNameText = value;
    }

    /// <summary>Get or set measurement unit</summary>
    public string Unit
    {
      get => this.unitText;
      set => this.unitText = value;
    }

    /// <summary>Get or set visibility</summary>
    public bool visible
    {
      get => this.isVisible;
      set => this.isVisible = value;
    }

    /// <summary>Get or set enable</summary>
    public bool enable
    {
      get => this.isEnabled;
      set => this.isEnabled = value;
    }
  }
