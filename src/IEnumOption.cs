/*
 * Captioned option that holds an enum value of type T0, with the same members as IChoiceSetting.
 */
#nullable enable
using System;

internal interface IEnumOption<T0> : ICaptionedItem, IPropertyBag where T0 : Enum
{
    T0? GetValue();
    void SetValue(T0 value);
    void SetEnumType(Type enumType);
    void AddChangedHandler(EventHandler handler);
    void RemoveChangedHandler(EventHandler handler);
}
