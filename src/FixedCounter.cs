/// <summary>
/// Stores one int, count; the constructor's value replaces its initial 5.
/// </summary>
internal sealed class FixedCounter {
    private int count = 5;

    public FixedCounter(int value) {
        count = value;
    }
}
