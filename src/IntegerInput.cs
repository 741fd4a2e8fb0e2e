using System;
using System.Windows.Forms;

/// <summary>
/// A group of radio buttons, one per choice (RadioChoiceGroup of IntegerRadioGroup.cs); the value
/// is the selected index.
/// </summary>
public interface IntegerInput
{
    /// <summary>Free data of the control (the Control.Tag); the settings pages keep the description there.</summary>
    object Tag { get; set; }

    void AddSelectionChanged(EventHandler handler);

    void RemoveSelectionChanged(EventHandler handler);

    int GetSelectedIndex();

    void SelectIndex(int value);
}

/// <summary>
/// The other names the panels use for IntegerInput members.
/// </summary>
public static class IntegerInputExtensions
{
    extension(IntegerInput input)
    {
        /// <summary>Left indent of the group in pixels (its left margin).</summary>
        public int Rank
        {
            get => ((Control)input).Margin.Left;
            set
            {
                Control control = (Control)input;
                Padding margin = control.Margin;
                control.Margin = new Padding(value, margin.Top, margin.Right, margin.Bottom);
            }
        }
    }

    public static int GetValue(this IntegerInput input) => input.GetSelectedIndex();

    public static int GetValue2(this IntegerInput input) => input.GetSelectedIndex();

    public static int SelectedIndex(this IntegerInput input) => input.GetSelectedIndex();

    public static int GetChosenIndex(this IntegerInput input) => input.GetSelectedIndex();

    public static void SetValue(this IntegerInput input, int index) => input.SelectIndex(index);

    public static void AddValueChangedHandler(this IntegerInput input, EventHandler handler) => input.AddSelectionChanged(handler);

    public static void AddSelectionChangedHandler(this IntegerInput input, EventHandler handler) => input.AddSelectionChanged(handler);
}
