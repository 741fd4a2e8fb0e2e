public class ReferenceMarker
{
}
