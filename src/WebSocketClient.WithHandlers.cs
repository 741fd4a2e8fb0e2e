/// <summary>
/// Wraps a ClientWebSocket for one server address. ConnectAsync opens the socket, raises onOpened,
/// and starts a receive loop that is not awaited. That loop rebuilds text messages from chunks,
/// answers close frames, and routes exceptions to onError. Handlers live in four multicast delegate
/// fields that are changed without locks through compare-exchange, so they should be added before
/// ConnectAsync to see onOpened. The receive loop's close branch, its catch block and CloseAsync
/// all set isClosed under closeLock, so onClosed is raised at most once.
/// </summary>
internal sealed class WebSocketClient
{
	private System.Net.WebSockets.ClientWebSocket socket;

	/// <summary>
	/// Guards isClosed so that only the first closing path goes on to raise onClosed.
	/// </summary>
	private readonly object closeLock = new object();

	private bool isClosed;

	private System.Uri serverUri;

	private System.Action<string> onMessageReceived;

	private System.Action onOpened;

	private System.Action onClosed;

	private System.Action<string> onError;

	public WebSocketClient(string address)
	{
		serverUri = new System.Uri(address);
		socket = new System.Net.WebSockets.ClientWebSocket();
	}

	public void AddMessageReceivedHandler(System.Action<string> handler)
	{
		// Combines the handler into a snapshot and writes it only if the field still holds that
		// snapshot. Otherwise it retries with the value another thread wrote, so concurrent adds
		// are not lost.
		System.Action<string> action = onMessageReceived;
		System.Action<string> action2;
		do
		{
			action2 = action;
			System.Action<string> value = (System.Action<string>)System.Delegate.Combine(action2, handler);
			action = System.Threading.Interlocked.CompareExchange(ref onMessageReceived, value, action2);
		}
		while (action != action2);
	}

	public void RemoveMessageReceivedHandler(System.Action<string> handler)
	{
		// Delegate.Remove drops the last occurrence of the handler. Removing a handler that was
		// never added leaves the list unchanged.
		System.Action<string> action = onMessageReceived;
		System.Action<string> action2;
		do
		{
			action2 = action;
			System.Action<string> value = (System.Action<string>)System.Delegate.Remove(action2, handler);
			action = System.Threading.Interlocked.CompareExchange(ref onMessageReceived, value, action2);
		}
		while (action != action2);
	}

	public void AddOpenedHandler(System.Action handler)
	{
		// Uses the same compare-exchange loop, applied to onOpened.
		System.Action action = onOpened;
		System.Action action2;
		do
		{
			action2 = action;
			System.Action value = (System.Action)System.Delegate.Combine(action2, handler);
			action = System.Threading.Interlocked.CompareExchange(ref onOpened, value, action2);
		}
		while (action != action2);
	}

	public void RemoveOpenedHandler(System.Action handler)
	{
		System.Action action = onOpened;
		System.Action action2;
		do
		{
			action2 = action;
			System.Action value = (System.Action)System.Delegate.Remove(action2, handler);
			action = System.Threading.Interlocked.CompareExchange(ref onOpened, value, action2);
		}
		while (action != action2);
	}

	public void AddClosedHandler(System.Action handler)
	{
		// Uses the same compare-exchange loop, applied to onClosed.
		System.Action action = onClosed;
		System.Action action2;
		do
		{
			action2 = action;
			System.Action value = (System.Action)System.Delegate.Combine(action2, handler);
			action = System.Threading.Interlocked.CompareExchange(ref onClosed, value, action2);
		}
		while (action != action2);
	}

	public void RemoveClosedHandler(System.Action handler)
	{
		System.Action action = onClosed;
		System.Action action2;
		do
		{
			action2 = action;
			System.Action value = (System.Action)System.Delegate.Remove(action2, handler);
			action = System.Threading.Interlocked.CompareExchange(ref onClosed, value, action2);
		}
		while (action != action2);
	}

	public void AddErrorHandler(System.Action<string> handler)
	{
		// Uses the same compare-exchange loop, applied to onError.
		System.Action<string> action = onError;
		System.Action<string> action2;
		do
		{
			action2 = action;
			System.Action<string> value = (System.Action<string>)System.Delegate.Combine(action2, handler);
			action = System.Threading.Interlocked.CompareExchange(ref onError, value, action2);
		}
		while (action != action2);
	}

	public void RemoveErrorHandler(System.Action<string> handler)
	{
		System.Action<string> action = onError;
		System.Action<string> action2;
		do
		{
			action2 = action;
			System.Action<string> value = (System.Action<string>)System.Delegate.Remove(action2, handler);
			action = System.Threading.Interlocked.CompareExchange(ref onError, value, action2);
		}
		while (action != action2);
	}

	public async System.Threading.Tasks.Task ConnectAsync()
	{
		// If the connection attempt throws, the exception reaches the caller and onOpened is not
		// raised.
		await socket.ConnectAsync(serverUri, System.Threading.CancellationToken.None);
		onOpened?.Invoke();
		// The loop is started but not awaited, so ConnectAsync completes as soon as the socket is
		// open. The loop catches its own exceptions.
		_ = ReceiveLoopAsync();
	}

	private async System.Threading.Tasks.Task ReceiveLoopAsync()
	{
		// The buffer is reused for every receive. A 3000-byte text message therefore arrives as
		// 1024 + 1024 + 952 bytes, which are appended below.
		byte[] buffer = new byte[1024];
		try
		{
			while (socket.State == System.Net.WebSockets.WebSocketState.Open)
			{
				System.Net.WebSockets.WebSocketReceiveResult result = await socket.ReceiveAsync(new System.ArraySegment<byte>(buffer), System.Threading.CancellationToken.None);

				if (result.MessageType == System.Net.WebSockets.WebSocketMessageType.Text)
				{
					using (System.IO.MemoryStream message = new System.IO.MemoryStream())
					{
						message.Write(buffer, 0, result.Count);
						while (!result.EndOfMessage)
						{
							result = await socket.ReceiveAsync(new System.ArraySegment<byte>(buffer), System.Threading.CancellationToken.None);
							message.Write(buffer, 0, result.Count);
						}

						// Decoding waits until all chunks are joined, so a multibyte UTF-8
						// character split across a chunk boundary still decodes correctly.
						string text = System.Text.Encoding.UTF8.GetString(message.ToArray());
						// Handlers run on the receive loop, so the next receive waits until they
						// return.
						onMessageReceived?.Invoke(text);
						DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032432678) + text);
					}
				}
				else if (result.MessageType == System.Net.WebSockets.WebSocketMessageType.Close)
				{
					// Whichever path sets isClosed first owns the close; the other paths return
					// without raising onClosed again.
					lock (closeLock)
					{
						if (isClosed)
						{
							return;
						}
						isClosed = true;
					}

					// Replies to the server's close frame. The state then leaves Open, so the
					// while loop ends.
					await socket.CloseAsync(System.Net.WebSockets.WebSocketCloseStatus.NormalClosure, EncodedStringTable.LookupString(-2032419026), System.Threading.CancellationToken.None);
					onClosed?.Invoke();
					DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032419024));
				}
				else if (result.MessageType == System.Net.WebSockets.WebSocketMessageType.Binary)
				{
					// The contents of binary frames are discarded.
					DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032418976));
				}
			}
		}
		catch (System.Exception ex)
		{
			// Any failure, including a dropped connection, ends the loop here and raises onClosed
			// unless a close already did.
			onError?.Invoke(ex.Message);
			DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032418910) + ex.Message);
			lock (closeLock)
			{
				if (isClosed)
				{
					return;
				}
				isClosed = true;
			}
			// This runs only when no earlier close path set isClosed.
			onClosed?.Invoke();
		}
	}

	public async System.Threading.Tasks.Task SendTextAsync(string text)
	{
		// Text is dropped silently when the socket is not open, including before ConnectAsync and
		// after a close.
		if (socket.State != System.Net.WebSockets.WebSocketState.Open)
		{
			return;
		}

		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
		// The whole text is sent as a single final frame.
		await socket.SendAsync(new System.ArraySegment<byte>(bytes), System.Net.WebSockets.WebSocketMessageType.Text, true, System.Threading.CancellationToken.None);
	}

	public async System.Threading.Tasks.Task CloseAsync()
	{
		lock (closeLock)
		{
			if (isClosed)
			{
				return;
			}
			// isClosed is set even when the state check below returns early. In that case a later
			// close from the receive loop will not raise onClosed.
			isClosed = true;
		}

		if (socket.State != System.Net.WebSockets.WebSocketState.Open)
		{
			return;
		}

		await socket.CloseAsync(System.Net.WebSockets.WebSocketCloseStatus.NormalClosure, EncodedStringTable.LookupString(-2032435054), System.Threading.CancellationToken.None);
		onClosed?.Invoke();
		DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032434949));
	}

	/// <summary>Same as AddMessageReceivedHandler (the other copy's name).</summary>
	public void AddMessageHandler(System.Action<string> handler)
	{
		AddMessageReceivedHandler(handler);
	}

	/// <summary>Same as RemoveMessageReceivedHandler (the other copy's name).</summary>
	public void RemoveMessageHandler(System.Action<string> handler)
	{
		RemoveMessageReceivedHandler(handler);
	}

	/// <summary>Same as AddOpenedHandler (the other copy's name).</summary>
	public void AddConnectedHandler(System.Action handler)
	{
		AddOpenedHandler(handler);
	}

	/// <summary>Same as RemoveOpenedHandler (the other copy's name).</summary>
	public void RemoveConnectedHandler(System.Action handler)
	{
		RemoveOpenedHandler(handler);
	}
}
