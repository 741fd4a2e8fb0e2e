internal class WorkspaceJob
{
}
