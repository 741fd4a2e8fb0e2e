/*
 * Stepper provider that yields a typed IValueEnumerator over T0 values.
 */
#nullable enable

internal interface IValueEnumerable<T0> : IStepperProvider
{
    IValueEnumerator<T0> GetEnumerator();
}
