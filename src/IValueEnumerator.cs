#nullable enable

/// <summary>
/// Typed form of IItemStepper, returned by IValueEnumerable.GetEnumerator: the same
/// HasNext/Advance walk with the current item typed.
/// </summary>
internal interface IValueEnumerator<T0> : IItemStepper
{
    /// <summary>The item the enumerator stands on.</summary>
    T0 CurrentValue();
}
