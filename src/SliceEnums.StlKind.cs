/// <summary>What a loaded model is (only models are nested).</summary>
public enum StlKind
{
    Model = 0,
}
