public class FacePair
{
}
