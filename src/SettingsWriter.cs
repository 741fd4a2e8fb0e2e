internal sealed class SettingsWriter
{
    /// <summary>
    /// The sixteen matrix elements are passed one by one. Their order must match what
    /// SetUniformMatrix4 expects.
    /// </summary>
    public static void WriteSettingsRecord(int location, bool transpose, ref Matrix4 matrix)
    {
        AppHost.ajqo().SetUniformMatrix4(location, transpose, matrix.aayk(), matrix.aaym(), matrix.aayo(), matrix.aayq(), matrix.aays(), matrix.aayu(), matrix.aayw(), matrix.aayy(), matrix.aaza(), matrix.aazc(), matrix.aaze(), matrix.aazg(), matrix.aazi(), matrix.aazk(), matrix.aazm(), matrix.aazo());
    }
}
