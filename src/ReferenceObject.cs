public class ReferenceObject
{
}
