/// <summary>
/// Answers every layer action with nothing, leaving the layer unchanged.
/// </summary>
internal sealed class NullProcessor : ActionHandlerBase
    {
        public override void HandleAction(Layer layer)
        {
        }
    }
