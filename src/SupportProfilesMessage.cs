internal sealed class SupportProfilesMessage
{
}
