using System.Dynamic;

/// <summary>
/// Stands in an AppHost service slot that nothing has registered yet: every use is written to the
/// debug log (AppHost.GetDebugLines) and does nothing, so a missing optional service does not stop
/// the program. Reading a member gives the same stand-in; converting gives the type's default.
/// </summary>
internal sealed class MissingService : DynamicObject
{
    private readonly string slot;

    public MissingService(string slot)
    {
        this.slot = slot;
    }

    private void Note(string use)
    {
        AppHost.AddDebug("AppHost." + slot + ": no service registered (" + use + ")");
    }

    public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
    {
        Note(binder.Name + "()");
        result = null;
        return true;
    }

    public override bool TryGetMember(GetMemberBinder binder, out object result)
    {
        Note(binder.Name);
        result = new MissingService(slot + "." + binder.Name);
        return true;
    }

    public override bool TrySetMember(SetMemberBinder binder, object value)
    {
        Note(binder.Name + " =");
        return true;
    }

    public override bool TryInvoke(InvokeBinder binder, object[] args, out object result)
    {
        Note("()");
        result = null;
        return true;
    }

    /// <summary>Compared with null (or another stand-in) it counts as null.</summary>
    public override bool TryBinaryOperation(BinaryOperationBinder binder, object arg, out object result)
    {
        bool isNull = arg == null || arg is MissingService;
        if (binder.Operation == System.Linq.Expressions.ExpressionType.Equal)
        {
            result = isNull;
            return true;
        }
        if (binder.Operation == System.Linq.Expressions.ExpressionType.NotEqual)
        {
            result = !isNull;
            return true;
        }
        result = null;
        return false;
    }

    /// <summary>Converted, it is the type's default; a sequence type gets an empty sequence.</summary>
    public override bool TryConvert(ConvertBinder binder, out object result)
    {
        Type type = binder.Type;
        if (type.IsValueType)
            result = Activator.CreateInstance(type);
        else if (type == typeof(System.Collections.IEnumerable))
            result = new object[0];
        else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
            result = Array.CreateInstance(type.GetGenericArguments()[0], 0);
        else
            result = null;
        return true;
    }

    public override string ToString() => string.Empty;
}
