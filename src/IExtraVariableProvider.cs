using System.Collections.Generic;

/// <summary>
/// Интерфейс для получения дополнительных переменных типа
/// </summary>
internal interface IExtraVariableProvider
{
    /// <summary>
    /// Получить список дополнительных переменных
    /// </summary>
    List<Expression> GetExtraVariables();
}

// The interface's static member, beside it: the net48 runtime has no static members in interfaces.
internal static class ExtraVariableProvider
{
    /// <summary>
    /// Статический метод для получения дополнительных переменных по умолчанию
    /// </summary>
    public static List<Expression> GetExtraVariablesForType()
    {
        // Each call returns a new empty list, so callers can change it without affecting other
        // callers.
        return new List<Expression>();
    }
}
