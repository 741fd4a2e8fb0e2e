/// <summary>
/// Base of the panel controls that keep their captions in the UI settings (PersistentControl).
/// </summary>
internal abstract class ControlBase
{
}
