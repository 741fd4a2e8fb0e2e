/// <summary>Message published when a profile (or its values) was saved.</summary>
public class ProfileSavedEvent : ObjectBase
{
}
