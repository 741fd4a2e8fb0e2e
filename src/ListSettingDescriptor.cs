/// <summary>
/// Plain mutable holder for a list-style setting: integer current and default values, tooltip and
/// display name, visible and enable flags, and two string lists. Each field sits behind a lowercase
/// get/set property that stores the value as given, with no validation or change notification.
/// </summary>
internal sealed class ListSettingDescriptor {
    private string _type;
    private int _currentValue;
    private int _defaultValue;
    private string _tooltip;
    private string _showName;
    /// <summary>
    /// Bool fields start false and the rest start at 0 or null, so a new descriptor is hidden and
    /// disabled until set.
    /// </summary>
    private bool _visible;
    private bool _enable;
    /// <summary>
    /// The list setters keep the caller's list object, so later edits to that list show through
    /// showlist and valuelist.
    /// </summary>
    private System.Collections.Generic.List<string> _showList;
    private System.Collections.Generic.List<string> _valueList;
    public string type {
        get {
            return _type;
        }
        set {
            _type = value;
        }
    }
    /// <summary>
    /// Any int is accepted; nothing here ties this value to an entry in either list or to
    /// defaultvalue.
    /// </summary>
    public int currentvalue {
        get {
            return _currentValue;
        }
        set {
            _currentValue = value;
        }
    }
    public int defaultvalue {
        get {
            return _defaultValue;
        }
        set {
            _defaultValue = value;
        }
    }
    public string tooltip {
        get {
            return _tooltip;
        }
        set {
            _tooltip = value;
        }
    }
    public string showname {
        get {
            return _showName;
        }
        set {
            _showName = value;
        }
    }
    public bool visible {
        get {
            return _visible;
        }
        set {
            _visible = value;
        }
    }
    public bool enable {
        get {
            return _enable;
        }
        set {
            _enable = value;
        }
    }
    public System.Collections.Generic.List<string> showlist {
        get {
            return _showList;
        }
        set {
            _showList = value;
        }
    }
    public System.Collections.Generic.List<string> valuelist {
        get {
            return _valueList;
        }
        set {
            _valueList = value;
        }
    }
}
