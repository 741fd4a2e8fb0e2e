/*
 * Holds one on/off setting with its current and default values and its display data (tooltip,
 * shown name, visibility, enabled state). Every property just stores and returns its field, with
 * no checks and no change notification.
 */
using System;

internal sealed class BooleanSetting
{
    string type;
    public string Type { set { type = value; } get { return type; } }

    bool currentValue;
    public bool currentvalue { set { currentValue = value; } get { return currentValue; } }
    bool defaultValue;
    public bool defaultvalue { set { defaultValue = value; } get { return defaultValue; } }

    string toolTip;
    public string tooltip { set { toolTip = value; } get { return toolTip; } }

    string showName;
    public string showname { set { showName = value; } get { return showName; } }

    bool isVisible;
    public bool visible { set { isVisible = value; } get { return isVisible; } }

    bool isEnabled;
    public bool enable { set { isEnabled = value; } get { return isEnabled; } }
}
