/// <summary>
/// Adds a typed GetValue on top of biv and byy.
/// </summary>
internal interface IValueSource<T0> : IValueSourceBase, IValueSourceBase2
{
    T0 GetValue();
}
