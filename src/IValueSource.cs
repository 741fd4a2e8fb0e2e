/// <summary>
/// Adds a typed GetValue on top of biv and byy.
/// </summary>
internal interface IValueSource<T0> : biv, byy
{
    T0 GetValue();
}
