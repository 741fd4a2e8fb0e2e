#nullable enable
using System;

/// <summary>The name the settings panels use for the selected value of an enum option.</summary>
internal static class EnumOptionSelectionExtensions
{
    public static T0? SelectedValue<T0>(this IEnumOption<T0> option) where T0 : Enum => option.GetValue();
}
