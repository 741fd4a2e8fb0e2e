public class AmfMetadata
{
}
