/*
 * A read-only command, selected from construction, that passes one resource string to the base
 * constructor and uses it as label and tooltip; both string overrides return a second resource
 * string, and OnChanged only calls the base.
 */
using System;

internal sealed class DefaultView : CommandBase {
    public DefaultView() : base(ResourceStrings.GetString(1582378882)) {
        SetLabel(ResourceStrings.GetString(1582378882));
        SetTooltip(ResourceStrings.GetString(1582378882));
        IsReadOnly(true);
        Selected = true;
    }

    public override string Code() {
        return ResourceStrings.GetString(1582378921);
    }

    public override string __n2f613f4dfeabb1b45565e8fc() {
        return ResourceStrings.GetString(1582378921);
    }

    protected override void OnChanged(EventArgs e) {
        base.OnChanged(e);
    }
} 
