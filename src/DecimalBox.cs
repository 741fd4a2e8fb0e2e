using System;

/// <summary>
/// A whole-number box with a caption and a range (LabeledNumberBox).
/// </summary>
public interface DecimalBox : IPersistable
{
    int ReadValue();

    /// <summary>Sets the value, clamped to the box's range.</summary>
    void WriteValue(int value);

    int ReadMinimum();

    void SetMin(int minValue);

    int ReadMaximum();

    void WriteMaximum(int maxValue);

    void AddValueChangedObserver(EventHandler handler);

    void RemoveValueChangedObserver(EventHandler handler);

    void DisposeSelf();
}

/// <summary>
/// The other names the panels use for DecimalBox members.
/// </summary>
public static class DecimalBoxExtensions
{
    public static int GetValue(this DecimalBox box) => box.ReadValue();

    public static int GetWidth(this DecimalBox box) => box.ReadValue();

    public static int GetNumber(this DecimalBox box) => box.ReadValue();

    public static void SetValue(this DecimalBox box, int value) => box.WriteValue(value);

    public static void SetWidth(this DecimalBox box, int value) => box.WriteValue(value);

    public static void SetNumber(this DecimalBox box, int value) => box.WriteValue(value);

    public static void AddChanged(this DecimalBox box, EventHandler handler) => box.AddValueChangedObserver(handler);

    public static void Refresh(this DecimalBox box) => box.DisposeSelf();
}
