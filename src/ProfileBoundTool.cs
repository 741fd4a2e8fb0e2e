/// <summary>
/// A tool whose settings follow the active print profile; ToolHostController.RefreshToolView hands
/// it the profile again when the view is refreshed.
/// </summary>
internal interface ProfileBoundTool
{
    void ApplyProfile(FCore.pelleria.PrintProfile profile);
}
