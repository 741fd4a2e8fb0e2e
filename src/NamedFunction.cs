/// <summary>
/// Abstract base for a function that is evaluated over an array of values. It holds a name, a
/// parent function and parameter names, sets all three in the constructor and exposes them through
/// get/set pairs.
/// </summary>
internal abstract class NamedFunction {
    private string name;
    private NamedFunction parent;
    private string[] parameterNames;

    public abstract double Evaluate(
        double[] values
        );

    protected NamedFunction(
        string functionName,
        string[] functionParameterNames,
        NamedFunction parentFunction
        ) {
        // Every occurrence of one resource string is removed from the name before it is stored,
        // and a null functionName throws here.
        SetName(
            functionName.Replace(ResourceStrings.GetString(1582503020), string.Empty)
            );

        SetParent(parentFunction);
        SetParameterNames(functionParameterNames);
    }

    public string GetName() {
        return name;
    }

    public void SetName(string value) {
        name = value;
    }

    public NamedFunction GetParent() {
        return parent;
    }

    public void SetParent(NamedFunction value) {
        parent = value;
    }

    public string[] GetParameterNames() {
        return parameterNames;
    }

    public void SetParameterNames(string[] value) {
        parameterNames = value;
    }
}
