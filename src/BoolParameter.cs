/*
 * Represents a named on/off flag as an Expression whose label comes from the string table. It
 * reports itself to evaluation as one variable under its source name, 1 when enabled and 0 when
 * not, and formats as the flag's bool text, ignoring the format and culture arguments.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal sealed class BoolParameter : Expression
{
    private bool enabled;

    public BoolParameter(string name, bool enabled)
        : base(name)
    {
        this.SetEnabled(enabled);
        this.SetLabel(EncodedStringTable.LookupString(-2032483605));
    }

    public bool IsEnabled()
    {
        return this.enabled;
    }

    public void SetEnabled(bool value)
    {
        this.enabled = value;
    }

    public override string Format(string format, CultureInfo culture)
    {
        return this.IsEnabled().ToString();
    }

    public override void AddVariables(List<string> names, List<double> values)
    {
        names.Add(this.GetSource());
        values.Add(this.IsEnabled() ? 1 : 0);
    }

    public override bool MatchesExpression(Expression other)
    {
        if (!other.GetSource().Equals(this.GetSource()))
        {
            return false;
        }

        if (!other.GetType().Equals(base.GetType()))
        {
            return false;
        }

        // Matching has a side effect: once the source and the exact runtime type agree, this
        // parameter takes on the other's state, so a successful match also copies the value.
        this.SetEnabled(((BoolParameter)other).IsEnabled());
        return true;
    }
}
