using System;

/// <summary>
/// A slider with a number field (NumericSlider); the value is a whole number.
/// </summary>
public interface ComboControl : IPersistable
{
    event EventHandler ValueChanged;

    int Value { get; set; }

    object GetValue();

    void SetValue(object value);

    string GetValueText();

    void SetValueFromText(string text);
}

/// <summary>
/// The other names the panels use for ComboControl members.
/// </summary>
public static class ComboControlExtensions
{
    public static int GetWidth(this ComboControl slider) => slider.Value;

    public static void SetWidth(this ComboControl slider, int value) => slider.Value = value;

    public static void AddChanged(this ComboControl slider, EventHandler handler) => slider.ValueChanged += handler;

    /// <summary>Sets the lowest value the slider takes.</summary>
    public static void FSetMaxMin(this ComboControl slider, int minimum)
    {
        ControlCalls.Call(slider, new[] { "set_Minimum", "SetMinimum" }, minimum);
    }
}
