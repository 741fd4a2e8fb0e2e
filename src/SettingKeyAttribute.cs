/// <summary>
/// Uses the resource string for the key as the display name, falling back to the key itself when
/// the lookup returns empty or throws.
/// </summary>
internal sealed class SettingKeyAttribute : System.ComponentModel.DisplayNameAttribute {
  public SettingKeyAttribute(string key) {
    try {
      DisplayNameValue = LocalizedStrings.GetResourceManager().GetString(key);
      if(string.IsNullOrEmpty(DisplayNameValue)) {
        DisplayNameValue = key;
      }
    } catch(System.Exception) {
      DisplayNameValue = key;
    }
  }
}
