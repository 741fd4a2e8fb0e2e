/// <summary>
/// Result of a printer or file operation: either a value (success) or an error message.
/// </summary>
public sealed class OperationResult<T>
{
    private readonly T value;
    private readonly string error;
    private readonly bool success;

    public OperationResult(T value)
    {
        this.value = value;
        success = true;
        error = string.Empty;
    }

    public OperationResult(string error)
    {
        value = default(T);
        success = false;
        this.error = error ?? string.Empty;
    }

    public bool IsSuccess()
    {
        return success;
    }

    /// <summary>The value (default when the operation failed).</summary>
    public T GetResult()
    {
        return value;
    }

    public T GetValue()
    {
        return value;
    }

    public string GetError()
    {
        return error;
    }

    /// <summary>Shows the error to the user when the operation failed; returns whether it succeeded.</summary>
    public bool Report()
    {
        if (!success && !string.IsNullOrEmpty(error))
        {
            if (AppStartup.GetErrorLogger() != null)
                AppStartup.GetErrorLogger().ShowError(error);
            else
                AppHost.WriteLine(error);
        }
        return success;
    }

    public override string ToString()
    {
        return success ? "OK: " + value : "Error: " + error;
    }
}
