/// <summary>Setter names some support commands call in their constructors.</summary>
public abstract partial class CommandBase
{
    /// <summary>Shows the command in its menu (IsLocked).</summary>
    protected void phc(bool value) => IsLocked(value);

    /// <summary>Shows the command in its menu (IsLocked).</summary>
    protected void __n58e0553f635037be4d8081c3(bool value) => IsLocked(value);
}
