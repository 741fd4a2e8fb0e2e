/*
 * A bindable, persistable control that holds one value of enum type T0. The Enum constraint
 * rejects non-enum type arguments at compile time.
 */
using System;

internal interface IEnumSetting<T0> : IBindableControl, IPersistable where T0 : Enum
{
    T0 GetOption();
    void SetOption(T0 option);
    /// <summary>
    /// SetType takes a plain System.Type, and the compiler does not tie it to T0.
    /// </summary>
    void SetType(Type type);
    void AddStarted(EventHandler handler);
    void RemoveStarted(EventHandler handler);
}
