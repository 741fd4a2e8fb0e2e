/// <summary>Caller names used by NestingTask.</summary>
internal sealed partial class Profiler2 {
}
