public class LayersLoadedEvent
{
}
