/*
 * Plain data holder for one option: a value type name, current and default boolean values,
 * tooltip, display name, and visible and enabled flags.
 */
using System;

internal sealed class SettingOption {
    private String valueType;
    private Boolean currentValue;
    private Boolean defaultValue;
    private String tooltipText;
    private String showName;
    private Boolean isVisible;
    private Boolean isEnabled;

    /// <summary>
    /// Each property reads and writes its own private field with no checks or notifications, so any
    /// value, null strings included, is stored as given.
    /// </summary>
    public String ValueType {
        get {
            return valueType;
        }
        set {
            valueType = value;
        }
    }
    public Boolean currentvalue {
        get {
            return currentValue;
        }
        set {
            currentValue = value;
        }
    }
    public Boolean defaultvalue {
        get {
            return defaultValue;
        }
        set {
            defaultValue = value;
        }
    }
    public String tooltip {
        get {
            return tooltipText;
        }
        set {
            tooltipText = value;
        }
    }
    public String showname {
        get {
            return showName;
        }
        set {
            showName = value;
        }
    }
    public Boolean visible {
        get {
            return isVisible;
        }
        set {
            isVisible = value;
        }
    }
    public Boolean enable {
        get {
            return isEnabled;
        }
        set {
            isEnabled = value;
        }
    }
}
