/*
 * Captioned setting that holds a value of enum type T0 and has add and remove handlers for change
 * notification.
 */
#nullable enable
using System;

internal interface IChoiceSetting<T0> : ICaptionedItem, IPropertyBag where T0 : Enum
{
    T0? GetValue();
    void SetValue(T0 value);
    void SetEnumType(Type enumType);
    void AddChangedHandler(EventHandler handler);
    void RemoveChangedHandler(EventHandler handler);
}
