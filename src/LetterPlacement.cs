internal class LetterPlacement
{
}
