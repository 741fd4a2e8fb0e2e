/// <summary>
/// Message published when the views and panels should redraw from the current state.
/// </summary>
internal sealed class RefreshArgs : ObjectBase
{
}
