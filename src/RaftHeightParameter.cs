internal sealed class RaftHeightParameter
{
}
