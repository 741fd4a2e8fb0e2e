internal sealed class BraceCandidate
{
}
