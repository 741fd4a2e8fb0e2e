/// <summary>The names under which importers add an undo step to their ActionQueue (a CompositeGroup).</summary>
internal static class CompositeGroupExtensions
{
    public static void Enqueue(this CompositeGroup group, ICommandTarget step) => group.AddChild(step);

    public static void AddStep(this CompositeGroup group, ICommandTarget step) => group.AddChild(step);
}
