/// <summary>
/// Part holding a single support profile GUID, which starts as Guid.Empty.
/// </summary>
internal sealed class ProfileIdSetting : PartBase
{
    private System.Guid supportProfileId = System.Guid.Empty;

    [GuidConverter("SupportProfileId", null)] public System.Guid SupportProfileId { get { return supportProfileId; } set { supportProfileId = value; } }
}
