using SkiaSharp;

public abstract partial class CommandBase
{
}
