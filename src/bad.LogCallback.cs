public delegate void LogCallback( string? message, int line, int column, string? source );
