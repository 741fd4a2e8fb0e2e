namespace FCore.pelleria
{
    /// <summary>
    /// What joins the feet of the supports of a profile to the build plate.
    /// </summary>
    public enum SupportFootType
    {
        None,
        FeetConnector,
        BasePlate,
        Raft
    }
}
