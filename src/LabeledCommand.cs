/*
 * Setting attribute that adds a Label, empty by default, and sets IsHidden from hidden; name,
 * description, page and key go to the base.
 */
using System;

internal sealed class LabeledCommand : SettingBindingAttribute
{
    private String label;

    public LabeledCommand(String name, String description, SettingPage page, SettingKey key, String label = "", Boolean hidden = false) : base(name, description, page, key)
    {
        Label = label;
        IsHidden = hidden;
    }

    public String Label {
        get {
            return label;
        }
        set {
            label = value;
        }
    }
}
