using OpenTK.Graphics.OpenGL;

/// <summary>
/// An int uniform of a shader program used as a flag or mode switch, found by name. Resolve looks
/// up the location in a linked program; until then values are kept but not sent.
/// </summary>
internal sealed class BoolBinder
{
    public BoolBinder(string name)
    {
        Name = name;
    }

    public string Name { get; }

    /// <summary>The uniform's location in the program, or -1.</summary>
    public int Location { get; private set; } = -1;

    /// <summary>The value last set.</summary>
    public int Value { get; private set; }

    public void Resolve(int program)
    {
        Location = GL.GetUniformLocation(program, Name);
    }

    public void SetInt(int value)
    {
        Value = value;
        if (Location >= 0)
        {
            GL.Uniform1(Location, value);
        }
    }

    public void Set(int value) => SetInt(value);

    /// <summary>Sends true as 1 and false as 0.</summary>
    public void Set(bool value) => SetInt(value ? 1 : 0);

    /// <summary>Sends an enum or other whole-number value as its int value.</summary>
    public void Set(object value) => SetInt(System.Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture));

    public override string ToString() => Name;
}
