/// <summary>
/// A screen with a fixed localized title that sets no message action and does nothing on Enter.
/// </summary>
internal sealed class EmptyCommand : ScreenBase
{
    public EmptyCommand()
        : base(LocalizedStrings.LocalizedText227(), false, false, false)
    {
        SetMessageAction(null);
    }

    public override void Enter()
    {
    }
}
