/// <summary>The progress callback and failed check under the names the tasks call them.</summary>
public abstract partial class BackgroundTask
{
    protected LogCallback __nc0ff412396f0a9e6a5cc32bc() => GetContext();

    protected bool __n15d218954d3d55cb7d25f112() => IsFailed();
}
