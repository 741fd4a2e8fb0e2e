public class ProjectState
{
}
