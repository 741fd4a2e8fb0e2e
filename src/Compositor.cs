public interface Compositor
{
}
