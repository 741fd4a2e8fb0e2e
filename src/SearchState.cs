public struct SearchState
{
}
