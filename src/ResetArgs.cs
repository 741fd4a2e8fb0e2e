/// <summary>
/// Event bus message: the scene was reset, so running support generation is cancelled.
/// </summary>
internal sealed class ResetArgs : IModelItem
{
}
