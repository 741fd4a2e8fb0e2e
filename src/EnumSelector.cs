using System;

/// <summary>
/// A drop-down list of the values of an enum (EnumComboBox); entry i is the enum value i.
/// </summary>
public interface EnumSelector<T> : IPersistable where T : Enum
{
    T GetSelectedEnum();

    void SetSelectedEnum(T value);

    object GetSelectedObject();

    void SetSelectedObject(object value);

    void LoadEnumItems(Type type);

    void AddSelectedIndexChanged(EventHandler value);

    void RemoveSelectedIndexChanged(EventHandler value);

    /// <summary>Greys out the entry at index; choosing it falls back to the previous entry.</summary>
    void AddDisabledIndex(int index);

    void RemoveDisabledIndex(int index);

    void SetSuffixText(string value);
}

/// <summary>
/// The other names the panels use for EnumSelector members.
/// </summary>
public static class EnumSelectorExtensions
{
    public static T GetSelectedValue<T>(this EnumSelector<T> selector) where T : Enum => selector.GetSelectedEnum();

    public static T GetValue<T>(this EnumSelector<T> selector) where T : Enum => selector.GetSelectedEnum();

    public static T GetSelected<T>(this EnumSelector<T> selector) where T : Enum => selector.GetSelectedEnum();

    public static T GetSelectedOption<T>(this EnumSelector<T> selector) where T : Enum => selector.GetSelectedEnum();

    public static void SetValue<T>(this EnumSelector<T> selector, T value) where T : Enum => selector.SetSelectedEnum(value);

    public static void SetSelected<T>(this EnumSelector<T> selector, T value) where T : Enum => selector.SetSelectedEnum(value);

    public static void AddSelectionChanged<T>(this EnumSelector<T> selector, EventHandler handler) where T : Enum => selector.AddSelectedIndexChanged(handler);

    public static void AddValueChanged<T>(this EnumSelector<T> selector, EventHandler handler) where T : Enum => selector.AddSelectedIndexChanged(handler);

    public static void AddSelectionChangedHandler<T>(this EnumSelector<T> selector, EventHandler handler) where T : Enum => selector.AddSelectedIndexChanged(handler);

    public static void SetHint<T>(this EnumSelector<T> selector, string text) where T : Enum => selector.SetSuffixText(text);

    public static void DisableOption<T>(this EnumSelector<T> selector, int index) where T : Enum => selector.AddDisabledIndex(index);
}
