/*
 * Converts a text value to a float setting. Matches parses the text, rejects values outside the
 * inclusive min–max range with a debug message, and writes the accepted value into the property by
 * reflection. FormatValue reads the property back as "Key:  value".
 */
using System.Reflection;

class FloatSettingAttribute : PropertyConverter
{
    public FloatSettingAttribute(string type, string name, float min,float max, float step,string tooltip)
        : base(type, name)
    {
        _min = min;
        _max = max;
        _step = step;
        _tooltip = tooltip;
    }

    float _min;
    public float MinimumValue
    {
        get { return _min; }
        set { _min = value; }
    }

    float _max;
    public float MaximumValue
    {
        get { return _max; }
        set { _max = value; }
    }

    float _step;
    public float StepValue
    {
        get { return _step; }
        set { _step = value; }
    }

    string _tooltip;
    public string Unit
    {
        get { return _tooltip; }
        set { _tooltip = value; }
    }




    public override bool Matches(object nodeattr, PropertyInfo info, string value)
    {
        float a_value = 0;
        //先尝试解析是否为float
        if (value == null || !float.TryParse(value, out a_value))
        {
            AppHost.AddDebug(
                string.Format(
                    "属性项{0}赋值{1}时失败，原因不是float类型",
                    Key, value));
            return false;
        }
        //判断是否在区间范围
        if ((a_value < _min) || (a_value > _max))
        {
            AppHost.AddDebug(
                string.Format(
                    "属性项{0}赋值{1}时失败，原因不在值域范围内{2}-{3}",
                    Key, value, _min, _max));
            return false;
        }

        info.SetValue(nodeattr, a_value);
        return true;
    }


    public override string FormatValue(object obj, PropertyInfo info)
    {
        object value = info.GetValue(obj);
        if (value == null)
        {
            return "NA";
        }
        float defaultvluae = (float)value;
        // The format "0.###" keeps at most three decimals and drops trailing zeros; for example,
        // 2.5 gives "2.5" and 1.23456 gives "1.235".
        return Key + ":  " + defaultvluae.ToString("0.###");
    }
}
