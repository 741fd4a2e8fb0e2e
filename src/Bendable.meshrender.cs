/// <summary>The obfuscated names callers use on a support tree.</summary>
internal partial class Bendable
{
}
