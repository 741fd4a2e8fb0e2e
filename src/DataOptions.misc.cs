/// <summary>Names the job tree node (ZalvaRa/_____ALL.cs) uses on a print job.</summary>
public abstract partial class DataOptions
{
}
