using System;

internal sealed class TextSetting
{
    private string kindText;

    private string currentText;

    private string defaultText;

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

    public string currentvalue
    {
        get
        {
            return this.currentText;
        }

        set
        {
            this.currentText = value;
        }
    }

    public string defaultvalue
    {
        get
        {
            return this.defaultText;
        }

        set
        {
            this.defaultText = value;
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
