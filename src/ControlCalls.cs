using System;
using System.Reflection;

/// <summary>
/// Calls a member of a control by one of several names. The control interfaces (IBindableControl,
/// ComboControl2...) are implemented by controls written at different times that name the same
/// member differently (ReadValueText, GetValueText, GetIndexText); the callers' names map here to
/// the first name the control has.
/// </summary>
internal static class ControlCalls
{
    private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static object Call(object target, string[] names, params object[] args)
    {
        if (target == null)
        {
            throw new ArgumentNullException(nameof(target));
        }
        Type type = target.GetType();
        foreach (string name in names)
        {
            foreach (MethodInfo method in type.GetMethods(Flags))
            {
                if (method.Name != name || method.GetParameters().Length != args.Length)
                {
                    continue;
                }
                if (!Fits(method.GetParameters(), args))
                {
                    continue;
                }
                return method.Invoke(target, Convert(method.GetParameters(), args));
            }
        }
        throw new MissingMethodException(type.FullName, string.Join("/", names));
    }

    public static T Call<T>(object target, string[] names, params object[] args)
    {
        object result = Call(target, names, args);
        if (result == null)
        {
            return default;
        }
        if (result is T typed)
        {
            return typed;
        }
        return (T)System.Convert.ChangeType(result, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
    }

    public static bool Has(object target, string name)
    {
        return target != null && target.GetType().GetMethod(name, Flags) != null;
    }

    private static bool Fits(System.Reflection.ParameterInfo[] parameters, object[] args)
    {
        for (int i = 0; i < parameters.Length; i++)
        {
            Type p = parameters[i].ParameterType;
            if (args[i] == null)
            {
                if (p.IsValueType && Nullable.GetUnderlyingType(p) == null)
                {
                    return false;
                }
            }
            else if (!p.IsInstanceOfType(args[i]) && !(args[i] is IConvertible && typeof(IConvertible).IsAssignableFrom(p)))
            {
                return false;
            }
        }
        return true;
    }

    private static object[] Convert(System.Reflection.ParameterInfo[] parameters, object[] args)
    {
        object[] result = new object[args.Length];
        for (int i = 0; i < args.Length; i++)
        {
            Type p = parameters[i].ParameterType;
            result[i] = args[i] == null || p.IsInstanceOfType(args[i])
                ? args[i]
                : System.Convert.ChangeType(args[i], p, System.Globalization.CultureInfo.InvariantCulture);
        }
        return result;
    }
}
