/// <summary>
/// Abstract named element base whose constructor assigns one shared localized help text.
/// </summary>
internal abstract class Command : ElementBase2 {
    public Command(string name) : base(name) {
        SetHelpText(LocalizedStrings.ResourceText210());
    }
}
