internal class WorkerJob
{
}
