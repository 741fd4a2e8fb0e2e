/*
 * Wraps one ClientWebSocket for text messaging. Callers register message, connected and closed
 * callbacks, call ConnectAsync, then SendTextAsync, and finally CloseAsync. ConnectAsync starts a
 * background receive loop that joins fragmented text frames into whole UTF-8 strings and passes
 * each one to the message callbacks. The loop ends when the socket leaves the Open state, either
 * after answering a close frame or on an exception, and it raises closed in both cases. Callback
 * lists are updated without locks, so handlers can be added or removed from any thread.
 */
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

internal sealed class WebSocketClient
{
	private ClientWebSocket socket;

	private Uri uri;

	private Action<string> messageReceived;

	private Action connected;

	private Action closed;

	public WebSocketClient(string url)
	{
		uri = new Uri(url);
		socket = new ClientWebSocket();
	}

	public void AddMessageHandler(Action<string> handler)
	{
		// Builds a combined delegate and swaps it in only if the field still holds the value read.
		// If another thread changed the field in between, the loop retries with the newer value.
		// The other add and remove methods follow the same pattern.
		Action<string> action = messageReceived;
		Action<string> action2;
		do
		{
			action2 = action;
			Action<string> value = (Action<string>)Delegate.Combine(action2, handler);
			action = Interlocked.CompareExchange(ref messageReceived, value, action2);
		}
		while (action != action2);
	}

	public void RemoveMessageHandler(Action<string> handler)
	{
		Action<string> action = messageReceived;
		Action<string> action2;
		do
		{
			action2 = action;
			// Removing a handler that is not registered leaves the list unchanged, so the swap
			// succeeds on the first pass.
			Action<string> value = (Action<string>)Delegate.Remove(action2, handler);
			action = Interlocked.CompareExchange(ref messageReceived, value, action2);
		}
		while (action != action2);
	}

	public void AddConnectedHandler(Action handler)
	{
		Action action = connected;
		Action action2;
		do
		{
			action2 = action;
			Action value = (Action)Delegate.Combine(action2, handler);
			action = Interlocked.CompareExchange(ref connected, value, action2);
		}
		while (action != action2);
	}

	public void RemoveConnectedHandler(Action handler)
	{
		Action action = connected;
		Action action2;
		do
		{
			action2 = action;
			Action value = (Action)Delegate.Remove(action2, handler);
			action = Interlocked.CompareExchange(ref connected, value, action2);
		}
		while (action != action2);
	}

	public void AddClosedHandler(Action handler)
	{
		Action action = closed;
		Action action2;
		do
		{
			action2 = action;
			Action value = (Action)Delegate.Combine(action2, handler);
			action = Interlocked.CompareExchange(ref closed, value, action2);
		}
		while (action != action2);
	}

	public void RemoveClosedHandler(Action handler)
	{
		Action action = closed;
		Action action2;
		do
		{
			action2 = action;
			Action value = (Action)Delegate.Remove(action2, handler);
			action = Interlocked.CompareExchange(ref closed, value, action2);
		}
		while (action != action2);
	}

	public async Task ConnectAsync()
	{
		await socket.ConnectAsync(uri, CancellationToken.None);
		// Connected callbacks run before the receive loop starts, so they finish before any
		// message callback can fire.
		connected?.Invoke();
		DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582474883) + uri);
		// The receive loop is started without awaiting, so ConnectAsync returns once connected;
		// loop errors are logged and raise the closed callback.
		_ = ReceiveLoopAsync();
	}

	public async Task SendTextAsync(string message)
	{
		// When the socket is not open, the message is dropped without an error or a log entry.
		if (socket.State == WebSocketState.Open)
		{
			byte[] by = Encoding.UTF8.GetBytes(message);
			await socket.SendAsync(new ArraySegment<byte>(by), WebSocketMessageType.Text, endOfMessage: true, CancellationToken.None);
			DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582475115) + message);
		}
	}

	private async Task ReceiveLoopAsync()
	{
		// Each receive reads at most 1024 bytes; reads are collected until the end of the
		// message and then decoded as one text.
		byte[] by = new byte[1024];
		MemoryStream ms = new MemoryStream();
		try
		{
			while (socket.State == WebSocketState.Open)
			{
				WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(by), CancellationToken.None);
				// Binary frames match neither branch and are skipped.
				if (result.MessageType == WebSocketMessageType.Text)
				{
					ms.Write(by, 0, result.Count);
					if (result.EndOfMessage)
					{
						string @string = Encoding.UTF8.GetString(ms.ToArray());
						// The stream is reset before the callbacks run, so each message starts
						// from an empty stream.
						ms.SetLength(0);
						messageReceived?.Invoke(@string);
						DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582469247) + @string);
					}
				}
				else if (result.MessageType == WebSocketMessageType.Close)
				{
					// Answers the peer's close, after which the socket leaves the Open state and
					// the while condition ends the loop.
					await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, ResourceStrings.GetString(1582547771), CancellationToken.None);
					closed?.Invoke();
					DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582474927));
				}
			}
		}
		catch (Exception ex)
		{
			// Any receive failure ends the loop and raises the closed callback.
			DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582475080) + ex.Message);
			closed?.Invoke();
		}
	}

	public async Task CloseAsync()
	{
		// Closes with a normal status and raises closed after the close call completes.
		await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, ResourceStrings.GetString(1582474904), CancellationToken.None);
		closed?.Invoke();
	}
}
