using SkiaSharp;

public interface IFrameSettings : IChildrenHolder, IPersistable
{
    void ConfigureFloat(int index, bool enabled, float value);
    void SetValues(float[] values);
    void ApplyValues(object[] values);
    bool GetVisible();
    void SetVisible2(bool value);
    SKColor GetTint();
    void SetTint(SKColor color);
    void SetLimit(int value);
    int GetLimit();
    void SetStep(int value);
    int GetStep();
    /// <summary>
    /// This is separate from IPersistable's SetOffset (the column span), and this interface adds no
    /// getter for the offset.
    /// </summary>
    void SetOffset(int value);
    void Reset();
}
