namespace FCore.pelleria
{
    /// <summary>
    /// A profile kept in the settings file (machine, print or support profile).
    /// </summary>
    public interface IPrintProfile
    {
    }
}
