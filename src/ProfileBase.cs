/// <summary>Common base of the machine and print profile settings classes.</summary>
public abstract class ProfileBase
{
}
