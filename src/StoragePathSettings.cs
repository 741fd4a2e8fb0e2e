/// <summary>
/// Exposes one editable string setting, labelled Path for a string property editor, which defaults
/// to the data folder joined with a fixed suffix.
/// </summary>
internal sealed class StoragePathSettings : AttributeDescriber {
    private string storagePath = string.Concat(AppStartup.GetDataFolder(), EncodedStringTable.LookupString(-2032516734));

    [StringPropertyEditor("Path", null)]
    public string StoragePath {
        get {
            return storagePath;
        }
        set {
            storagePath = value;
        }
    }
}
