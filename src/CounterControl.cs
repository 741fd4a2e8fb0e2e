using OpenTK.Graphics.OpenGL;

/// <summary>
/// A float uniform of a shader program, found by name. Resolve looks up its location in a linked
/// program; until then, or when the program has no such uniform, values are not sent.
/// </summary>
internal sealed class CounterControl
{
    public CounterControl(string name)
    {
        Name = name;
    }

    public string Name { get; }

    /// <summary>The uniform's location in the program, or -1.</summary>
    public int Location { get; private set; } = -1;

    /// <summary>The last value set.</summary>
    public float Value { get; private set; }

    public void Resolve(int program)
    {
        Location = GL.GetUniformLocation(program, Name);
    }

    /// <summary>Sends the value to the current program.</summary>
    public void SetValue(float value)
    {
        Value = value;
        if (Location >= 0)
        {
            GL.Uniform1(Location, value);
        }
    }

    public override string ToString() => Name;
}
