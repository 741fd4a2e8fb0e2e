/// <summary>
/// 节点的布尔类型参数属性
/// </summary>
internal sealed class CheckOptionAttribute : ListItemBase
{
    /// <summary>
    /// The optional visib flag, false by default, becomes IsReadOnly; the other four arguments pass
    /// unchanged to ListItemBase.
    /// </summary>
    public CheckOptionAttribute(string key, string name, SettingOwner value, SettingSection exp, bool visib = false) : base(key, name, value, exp) { this.IsReadOnly = visib; }
}
