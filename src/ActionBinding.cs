using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using OpenTK.Graphics.OpenGL;

/// <summary>
/// A vector uniform (vec2 to vec4) of a shader program, found by name. The value may be any of
/// the program's float vector or plane structs: its float fields, in declaration order and
/// flattened through nested structs, are sent as the vector's components. Resolve looks up the
/// location in a linked program; until then values are kept but not sent.
/// </summary>
internal sealed class ActionBinding
{
    private static readonly Dictionary<Type, FieldInfo[]> fieldsByType = new Dictionary<Type, FieldInfo[]>();

    public ActionBinding(string name)
    {
        Name = name;
    }

    public string Name { get; }

    /// <summary>The uniform's location in the program, or -1.</summary>
    public int Location { get; private set; } = -1;

    /// <summary>The components last sent.</summary>
    public float[] Value { get; private set; } = new float[0];

    public void Resolve(int program)
    {
        Location = GL.GetUniformLocation(program, Name);
    }

    public void Bind<T>(ref T value) where T : struct
    {
        Send(Components(value));
    }

    /// <summary>Sends the value (the name older shader classes use).</summary>
    public void SetUniform<T>(ref T value) where T : struct
    {
        Bind(ref value);
    }

    private void Send(float[] components)
    {
        Value = components;
        if (Location < 0)
        {
            return;
        }
        switch (components.Length)
        {
            case 0:
                break;
            case 1:
                GL.Uniform1(Location, components[0]);
                break;
            case 2:
                GL.Uniform2(Location, components[0], components[1]);
                break;
            case 3:
                GL.Uniform3(Location, components[0], components[1], components[2]);
                break;
            default:
                GL.Uniform4(Location, components[0], components[1], components[2], components[3]);
                break;
        }
    }

    internal static float[] Components(object value)
    {
        List<float> result = new List<float>();
        Flatten(value, result, 0);
        return result.ToArray();
    }

    private static void Flatten(object value, List<float> result, int depth)
    {
        if (value == null || depth > 4)
        {
            return;
        }
        switch (value)
        {
            case float f:
                result.Add(f);
                return;
            case double d:
                result.Add((float)d);
                return;
            case int i:
                result.Add(i);
                return;
        }
        foreach (FieldInfo field in FieldsOf(value.GetType()))
        {
            Flatten(field.GetValue(value), result, depth + 1);
        }
    }

    private static FieldInfo[] FieldsOf(Type type)
    {
        lock (fieldsByType)
        {
            if (!fieldsByType.TryGetValue(type, out FieldInfo[] fields))
            {
                fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => f.FieldType.IsValueType)
                    .OrderBy(f => f.MetadataToken)
                    .ToArray();
                fieldsByType[type] = fields;
            }
            return fields;
        }
    }

    public override string ToString() => Name;
}
