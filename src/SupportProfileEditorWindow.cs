internal sealed class SupportProfileEditorWindow
{
}
