using System;

internal sealed class BoolSetting2
{
    private string kindText;

    private bool currentValue;

    private bool defaultValue;

    private string tooltipText;

    private string displayName;

    private bool isVisible;

    private bool isEnabled;

    public string Kind
    {
        get
        {
            return this.kindText;
        }

        set
        {
            this.kindText = value;
        }
    }

    public bool currentvalue
    {
        get
        {
            return this.currentValue;
        }

        set
        {
            this.currentValue = value;
        }
    }

    public bool defaultvalue
    {
        get
        {
            return this.defaultValue;
        }

        set
        {
            this.defaultValue = value;
        }
    }

    public string tooltip
    {
        get
        {
            return this.tooltipText;
        }

        set
        {
            this.tooltipText = value;
        }
    }

    public string showname
    {
        get
        {
            return this.displayName;
        }

        set
        {
            this.displayName = value;
        }
    }

    public bool visible
    {
        get
        {
            return this.isVisible;
        }

        set
        {
            this.isVisible = value;
        }
    }

    public bool enable
    {
        get
        {
            return this.isEnabled;
        }

        set
        {
            this.isEnabled = value;
        }
    }
}
