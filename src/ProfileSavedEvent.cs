public class ProfileSavedEvent
{
}
