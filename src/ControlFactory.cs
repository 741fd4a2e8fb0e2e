public interface ControlFactory
{
}
