/// <summary>
/// Base of IValueSource&lt;T&gt;; no caller uses it through members of its own.
/// </summary>
internal interface IValueSourceBase
{
}

/// <summary>
/// Second base of IValueSource&lt;T&gt;; no caller uses it through members of its own.
/// </summary>
internal interface IValueSourceBase2
{
}
