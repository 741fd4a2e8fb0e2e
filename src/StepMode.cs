/// <summary>
/// How a value steps.
/// </summary>
public enum StepMode
{
    Slide,
}
