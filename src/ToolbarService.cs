public interface ToolbarService
{
}
