/// <summary>Names the ERP bridge uses on an operation result.</summary>
public static class OperationResultExtensions
{
    /// <summary>True when the operation failed.</summary>
    public static bool IsFailure<T>(this OperationResult<T> result) => !result.IsSuccess();

    /// <summary>Shows the error of a failed operation; returns whether it succeeded.</summary>
    public static bool ReportError<T>(this OperationResult<T> result) => result.Report();
}
