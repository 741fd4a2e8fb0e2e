internal sealed class GenerationRequest
{
}
