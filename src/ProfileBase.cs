public abstract class ProfileBase
{
}
