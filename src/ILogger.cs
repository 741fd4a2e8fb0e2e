internal interface ILogger
{
	void Log( string message, string? caption );
	void Log( string message );
	void Log( string message, string caption, ItemKind kind );
	void Log( string message, bool flag );
	bool TryLog( string message, string caption );
	bool TryLog( string message, string caption, ItemKind kind );
	bool? Confirm( string message, string caption );
	void Warn( string message );
	void Warn( string message, string caption );
	void Trace( string message );
	void Notify( string message );
	void LogException( System.Exception exception, string message, string caption );
	void LogWithFlag( string message, bool flag );
}
