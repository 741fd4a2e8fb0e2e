/// <summary>
/// Values are the codes glGetError reports. Several names share a value (1286 three times, 32817
/// twice), so ToString and Enum.GetName cannot tell the aliases apart.
/// </summary>
public enum GlError
{
	/// <summary>
	/// NoError is 0, so default(GlError) reads as no error.
	/// </summary>
	NoError = 0,
	InvalidEnum = 1280,
	InvalidValue = 1281,
	InvalidOperation = 1282,
	StackOverflow = 1283,
	StackUnderflow = 1284,
	OutOfMemory = 1285,
	InvalidFramebufferOperation = 1286,
	InvalidFramebufferOperationExt = 1286,
	InvalidFramebufferOperationOes = 1286,
	TableTooLarge = 32817,
	TableTooLargeExt = 32817,
	TextureTooLargeExt = 32869
}
