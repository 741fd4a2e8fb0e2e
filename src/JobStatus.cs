/// <summary>
/// Plain holder for a job's progress: a layer index out of a total layer count, a name, a
/// FormulaEvaluator profile and an elapsed tick count. Each sits behind a get/set pair with no
/// checks, so nothing ties the layer index to the total.
/// </summary>
sealed class JobStatus
{
    int layerIndex;
    int totalLayers;
    string name;
    FormulaEvaluator profile;
    long elapsedTicks;

    public int GetLayerIndex()
    {
        return layerIndex;
    }

    public void SetLayerIndex(int value)
    {
        layerIndex = value;
    }

    public int GetTotalLayers()
    {
        return totalLayers;
    }

    public void SetTotalLayers(int value)
    {
        totalLayers = value;
    }

    public string GetName()
    {
        return name;
    }

    public void SetName(string value)
    {
        name = value;
    }

    public FormulaEvaluator GetProfile()
    {
        return profile;
    }

    public void SetProfile(FormulaEvaluator value)
    {
        profile = value;
    }

    public long GetElapsedTicks()
    {
        return elapsedTicks;
    }

    public void SetElapsedTicks(long value)
    {
        elapsedTicks = value;
    }
}
