/*
 * A plain data holder describing one numeric parameter: its current and default values, min and
 * max limits, separate alarm limits, step, decimal count, tooltip, display name, unit, and visible
 * and enabled flags. Each lower-case property reads and writes its own private field with no
 * checks, so nothing here keeps the current value inside min and max or ties the alarm limits to
 * the range.
 */
using FCore;
using FCore.algorithms;
using FCore.application;
using FCore.objects;
using FCore.printers.settings;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

internal sealed class ParameterDescriptor5
{
    private string typeText;

    private double currentNumber;

    private double defaultNumber;

    private double maxNumber;

    private double minNumber;

    private double maxAlarmNumber;

    private double minAlarmNumber;

    private double stepNumber;

    private int decimalCount;

    private string toolTipText;

    private string displayName;

    private string unitText;

    private bool isVisible;

    private bool isEnabled;

    /// <summary>
    /// Holds plain text, not a System.Type.
    /// </summary>
    public string type
    {
        get
        {
            return typeText;
        }

        set
        {
            typeText = value;
        }
    }

    public double currentvalue
    {
        get
        {
            return currentNumber;
        }

        set
        {
            currentNumber = value;
        }
    }

    public double defaultvalue
    {
        get
        {
            return defaultNumber;
        }

        set
        {
            defaultNumber = value;
        }
    }

    public double maxvalue
    {
        get
        {
            return maxNumber;
        }

        set
        {
            maxNumber = value;
        }
    }

    public double minvalue
    {
        get
        {
            return minNumber;
        }

        set
        {
            minNumber = value;
        }
    }

    /// <summary>
    /// The alarm limits are stored separately from maxvalue and minvalue, and no order between the
    /// two pairs is enforced.
    /// </summary>
    public double maxalarmvalue
    {
        get
        {
            return maxAlarmNumber;
        }

        set
        {
            maxAlarmNumber = value;
        }
    }

    public double minalarmvalue
    {
        get
        {
            return minAlarmNumber;
        }

        set
        {
            minAlarmNumber = value;
        }
    }

    public double stepvalue
    {
        get
        {
            return stepNumber;
        }

        set
        {
            stepNumber = value;
        }
    }

    /// <summary>
    /// The @ lets the C# keyword decimal serve as the property name; the value is an int count.
    /// </summary>
    public int @decimal
    {
        get
        {
            return decimalCount;
        }

        set
        {
            decimalCount = value;
        }
    }

    public string tooltip
    {
        get
        {
            return toolTipText;
        }

        set
        {
            toolTipText = value;
        }
    }

    public string showname
    {
        get
        {
            return displayName;
        }

        set
        {
            displayName = value;
        }
    }

    public string unit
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
    /// This flag and enable are two independent booleans, and neither changes the other.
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
