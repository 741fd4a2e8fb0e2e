/// <summary>
/// Adds a typed GetValue on top of IValueSourceBase and IValueSourceBase2.
/// </summary>
internal interface IValueSource<T0> : IValueSourceBase, IValueSourceBase2
{
    T0 GetValue();
}
