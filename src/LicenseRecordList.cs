/// <summary>
/// Holds a caller-supplied list of AttachedObjectGroup items in the public Groups field.
/// </summary>
internal sealed class LicenseRecordList : ObjectBase {

    public System.Collections.Generic.List<AttachedObjectGroup> Groups;

    public LicenseRecordList(System.Collections.Generic.List<AttachedObjectGroup> groups) {
        this.Groups = groups;
    }
}
