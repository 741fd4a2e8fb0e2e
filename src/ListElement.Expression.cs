using System.Collections.Generic;
using System.Globalization;

public abstract partial class ListElement
{
    /// <summary>
    /// A settings entry (such as a FloatItem) is taken where a property list of Expressions is
    /// built; the Expression shows the entry and reads and copies through it.
    /// </summary>
    public static implicit operator Expression(ListElement element)
    {
        return element == null ? null : new ListElementExpression(element);
    }
}

/// <summary>
/// An Expression showing a ListElement: its name is the source, its description the label, and
/// formatting, value collection and copying go to the entry.
/// </summary>
internal sealed class ListElementExpression : Expression
{
    private readonly ListElement element;

    public ListElementExpression(ListElement element)
        : base(element.GetName())
    {
        this.element = element;
        SetLabel(element.GetDescription());
    }

    /// <summary>The entry shown.</summary>
    public ListElement GetElement()
    {
        return element;
    }

    public override string Format(string format, CultureInfo culture)
    {
        return element.FormatValue(format, culture);
    }

    public override void AddVariables(List<string> names, List<double> defaultValues)
    {
        element.AppendValues(names, defaultValues);
    }

    /// <summary>Copies the other entry's value when it shows an entry of the same name and type.</summary>
    public override bool MatchesExpression(Expression other)
    {
        return other is ListElementExpression shown && element.CopyFrom(shown.element);
    }
}
