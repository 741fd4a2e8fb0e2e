/// <summary>The other name some panels use for the finish step of their background job.</summary>
internal abstract partial class SettingsPanelBase
{
}
