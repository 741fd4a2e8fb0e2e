/*
 * Talks to devices over UDP. A receive loop, started in the constructor, stores each incoming
 * datagram as ASCII text in a shared list and in lastResponse. SendBytes clears the list and sends
 * one datagram to a target endpoint, the machine's IP address, or the local broadcast address. It
 * then either polls for a reply and checks its first two characters, or sleeps out the whole
 * timeout so several replies can collect. GetActions and ListFiles use the sleeping form and
 * filter the list. Execute checks and stores the upload's file, name and callbacks, Stop reads
 * that file and runs SendFileChunks on a worker task, and Start sets the flag the chunk loop
 * checks to abandon the upload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

internal sealed partial class UdpDiscoveryClient : IJobRunner, IDisposable
{
	private UdpClient udpClient;
	private int localPort;
	private int remotePort;
	private ConfigLine target;
	private List<string> responses;
	/// <summary>
	/// Lock around the responses list, which the receive callback adds to while other methods
	/// replace or read it.
	/// </summary>
	private readonly object syncRoot;
	private string lastResponse;
	private DateTime sentAt;
	private long sentTicks;
	private DateTime receivedAt;
	private long receivedTicks;
	/// <summary>
	/// Chunk index a device asked to resume from, worked out in SendBytes; -1 means no such
	/// request.
	/// </summary>
	private int resumeChunk;
	/// <summary>
	/// Milliseconds spent polling in the current send, counted in 20 ms steps.
	/// </summary>
	private int waited;
	private string lastCommand;
	/// <summary>
	/// True while a send is in progress; SendBytes then returns false at once instead of waiting.
	/// </summary>
	private bool busy;
	private bool uploading;
	private bool listening;
	/// <summary>
	/// Set by Start; read and cleared by the chunk loop in SendFileChunks.
	/// </summary>
	private bool cancelRequested;
	private MessageCallback callback;
	private LogCallback logCallback;
	private string output;
	private string error;

	public UdpDiscoveryClient(int localPort, int remotePort)
	{
		this.syncRoot = new object();
		this.resumeChunk = -1;
		this.lastCommand = string.Empty;
		// A list before the first send, so a datagram arriving earlier is kept, not a null list.
		this.responses = new List<string>();
		this.remotePort = remotePort;
		this.localPort = localPort;
		this.udpClient = new UdpClient(this.localPort);
		// Sends without a chosen printer go to a broadcast address, which the socket refuses otherwise.
		this.udpClient.EnableBroadcast = true;
		ReceiveState state = default(ReceiveState);
		state.Endpoint = new IPEndPoint(IPAddress.Any, this.localPort);
		state.Client = this.udpClient;
		// Set before the first receive is armed so OnReceive doesn't return early.
		this.listening = true;
		this.udpClient.BeginReceive(this.OnReceive, state);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public MessageCallback GetCallback()
	{
		return this.callback;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCallback(MessageCallback callback)
	{
		this.callback = callback;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LogCallback GetLogCallback()
	{
		return this.logCallback;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLogCallback(LogCallback logCallback)
	{
		this.logCallback = logCallback;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetOutput()
	{
		return this.output;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetOutput(string output)
	{
		this.output = output;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetError()
	{
		return this.error;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetError(string error)
	{
		this.error = error;
	}

	public List<ConfigLine> GetActions()
	{
		// Without waiting for a reply the full 1000 ms passes, so answers from every device that
		// replies within that second are in the list when it is filtered.
		this.SendCommand(EncodedStringTable.LookupString(-2032484105), 1000, false);
		List<ConfigLine> lines = new List<ConfigLine>();
		lock (this.syncRoot)
		{
			foreach (string response in this.responses)
			{
				if (response.Contains(EncodedStringTable.LookupString(-2032484156)) && response.Contains(EncodedStringTable.LookupString(-2032484129)))
				{
					lines.Add(new ConfigLine(response, this.remotePort));
				}
			}
		}
		return lines.ToList<ConfigLine>();
	}

	public string GetResult()
	{
		this.SendCommand(EncodedStringTable.LookupString(-2032484143), 600, true);
		return this.lastResponse;
	}

	public List<string> ListFiles()
	{
		this.SendCommand(EncodedStringTable.LookupString(-2032468187), 1000, false);
		lock (this.syncRoot)
		{
			// Only replies containing either of two markers count as file entries.
			List<string> matches = this.responses.Where(message => message.Contains(EncodedStringTable.LookupString(-2032484114)) || message.Contains(EncodedStringTable.LookupString(-2032484127))).ToList<string>();
			List<string> names = new List<string>();
			foreach (string match in matches)
			{
				string[] parts = match.Split(new string[1] { EncodedStringTable.LookupString(-2032513257) }, StringSplitOptions.RemoveEmptyEntries);
				// The name is the reply with its last separated field removed and trailing
				// whitespace trimmed. A reply with no separator yields an empty name.
				string name = match.Replace(parts[parts.Length - 1], string.Empty).TrimEnd();
				names.Add(name);
			}
			return names;
		}
	}

	/// <summary>
	/// Returns an empty string when the file exists, is accepted by FileSystemHelper.IsFile and a
	/// remote name is given. Otherwise it returns a message, and the callbacks stay unchanged.
	/// </summary>
	public string Execute(ConfigLine target, string filePath, string remoteName, MessageCallback callback = null, LogCallback logCallback = null)
	{
		this.target = target;
		// The file path is kept through SetOutput and the remote name through SetError; Stop reads
		// both back.
		this.SetOutput(filePath);
		this.SetError(remoteName);
		if (!File.Exists(filePath))
		{
			return string.Format(LocalizedStrings.LocalizedText2032484754(), filePath);
		}
		if (!FileSystemHelper.IsFile(filePath))
		{
			return string.Format(LocalizedStrings.LocalizedText3133(), filePath);
		}
		if (string.IsNullOrEmpty(remoteName))
		{
			return LocalizedStrings.LocalizedText2032484851() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText1772();
		}
		this.SetCallback(callback);
		this.SetLogCallback(logCallback);
		return string.Empty;
	}

	public void SendFileChunks(byte[] data, string remoteName)
	{
		// The opening command with the remote name must be acknowledged. If it isn't, the callback
		// gets true and the device's last reply, and no chunk is sent.
		if (!this.SendCommand(EncodedStringTable.LookupString(-2032468161) + remoteName, 1000, true))
		{
			this.GetCallback()?.Invoke(true, null, this.lastResponse);
			return;
		}
		this.uploading = true;
		int chunk;
		int chunkSize = 1280;
		// Chunk count is rounded up. For example, 3000 bytes gives 2 full chunks plus a remainder
		// of 440, so 3 chunks.
		int chunkCount = data.Length / chunkSize;
		byte[] offsetBytes;
		int remainder = data.Length % chunkSize;
		if (remainder > 0)
			chunkCount++;
		byte[] buffer = new byte[chunkSize];
		for (chunk = 0; chunk < chunkCount; chunk++)
		{
			if (chunk == chunkCount - 1 && remainder > 0)
			{
				// The last partial chunk gets its own smaller array, so no bytes left from the
				// previous chunk are sent.
				buffer = new byte[remainder];
				Array.Copy(data, chunk * chunkSize, buffer, 0, remainder);
			}
			else
			{
				Array.Copy(data, chunk * chunkSize, buffer, 0, chunkSize);
			}
			// Byte 0 is zero and bytes 1 to 3 hold 5 × chunk in little-endian order. For example,
			// chunk 300 gives 1500, which is 0xDC, 0x05, 0x00.
			int offset = 5 * chunk;
			offsetBytes = new byte[4];
			offsetBytes[0] = 0;
			offsetBytes[1] = (byte)offset;
			offsetBytes[2] = (byte)(offset >> 8);
			offsetBytes[3] = (byte)(offset >> 16);
			// Packet layout: chunk data, the 4 offset bytes, an XOR checksum over both, then the
			// constant 131.
			byte[] body = RandomUtils.ConcatBytes(buffer, offsetBytes);
			byte[] trailer = new byte[2];
			trailer[0] = HexCodec.XorChecksum(body);
			trailer[1] = 131;
			byte[] packet = RandomUtils.ConcatBytes(body, trailer);
			int attempt = 1;
			bool sent = false;
			while (!sent)
			{
				// Each chunk gets at most 10 send attempts, and cancellation is checked before
				// each one.
				if (attempt > 10)
				{
					this.uploading = false;
					this.GetCallback()?.Invoke(true, null, LocalizedStrings.LocalizedText2032499196() + EncodedStringTable.LookupString(-2032468174));
					return;
				}
				if (this.cancelRequested)
				{
					this.cancelRequested = false;
					this.uploading = false;
					this.GetCallback()?.Invoke(true, null, LocalizedStrings.UploadCancelledText());
					return;
				}
				sent = this.SendBytes(packet, 1000, true);
				if (!sent && this.resumeChunk != -1)
				{
					// A failed send with a valid resume index counts as sent, and the loop jumps
					// there. For example, resumeChunk 5 sets chunk to 4, and the loop's increment
					// moves on to 5.
					if (this.resumeChunk >= 0 && this.resumeChunk <= chunkCount)
					{
						sent = true;
						chunk = this.resumeChunk - 1;
					}
					this.resumeChunk = -1;
				}
				attempt++;
			}
			// For example, chunk 10 of 20 logs 12 of 25 kb.
			int sentKb = (int)((float)chunk * (float)chunkSize / 1000f);
			int totalKb = (int)((float)chunkCount * (float)chunkSize / 1000f);
			this.GetLogCallback()?.Invoke(EncodedStringTable.LookupString(-2032468102) + sentKb.ToString() + EncodedStringTable.LookupString(-2032513870) + totalKb.ToString() + EncodedStringTable.LookupString(-2032468149), chunk, chunkCount, remoteName);
		}
		// After the last chunk, a command with the total byte count and then one with the remote
		// name must each be acknowledged.
		if (!this.SendCommand(EncodedStringTable.LookupString(-2032468131) + data.Length.ToString(), 1000, true))
		{
			this.uploading = false;
			this.GetCallback()?.Invoke(true, null, LocalizedStrings.LocalizedText2032499183() + EncodedStringTable.LookupString(-2032513250) + this.lastResponse + EncodedStringTable.LookupString(-2032509569));
			return;
		}
		if (!this.SendCommand(EncodedStringTable.LookupString(-2032468050) + remoteName, 1000, true))
		{
			this.uploading = false;
			this.GetCallback()?.Invoke(true, null, LocalizedStrings.LocalizedText2032499183() + EncodedStringTable.LookupString(-2032513250) + this.lastResponse + EncodedStringTable.LookupString(-2032509569));
			return;
		}
		this.uploading = false;
		// False signals success; every failure path passes true.
		this.GetCallback()?.Invoke(false, null, null);
	}

	public string Format(string value)
	{
		this.SendCommand(EncodedStringTable.LookupString(-2032468063) + value, 600, true);
		return this.lastResponse;
	}

	private bool SendCommand(string command, int timeout, bool waitForReply)
	{
		this.lastCommand = command;
		byte[] bytes = Encoding.ASCII.GetBytes(command);
		return this.SendBytes(bytes, timeout, waitForReply);
	}

	private bool SendBytes(byte[] data, int timeout, bool waitForReply)
	{
		if (this.busy)
		{
			return false;
		}
		this.busy = true;
		this.waited = 0;
		IPEndPoint endPoint;
		lock (this.syncRoot)
		{
			// Replaced under the lock so replies to earlier sends don't count toward this one.
			this.responses = new List<string>();
		}
		if (this.target == null && IPAddress.TryParse(SceneState.GetMachine()?.DeviceConnectorMachineAddress ?? string.Empty, out IPAddress machineAddress))
		{
			// The machine's connector address, when it is an IP address, takes the place of the
			// broadcast (a printer, or the loopback stand-in of stubs/printers/CtbUdpPrinterStandIn.cs).
			endPoint = new IPEndPoint(machineAddress, this.remotePort);
		}
		else if (this.target == null)
		{
			// With no target and no usable machine address, the last byte of the local IPv4
			// address becomes 255; for example, a.b.c.23 becomes a.b.c.255.
			byte[] address = this.GetLocalIPv4().GetAddressBytes();
			address[3] = 255;
			endPoint = new IPEndPoint(new IPAddress(address), this.remotePort);
		}
		else
		{
			// A chosen target supplies the IP text through GetSuffix and the port through
			// GetOrder.
			endPoint = new IPEndPoint(IPAddress.Parse(this.target.GetSuffix()), this.target.GetOrder());
		}
		this.sentAt = DateTime.Now;
		this.sentTicks = this.sentAt.Ticks;
		this.udpClient.Send(data, data.Length, endPoint);
		if (waitForReply)
		{
			// Stops once a datagram newer than the send arrives or the timeout runs out; 1000 ms
			// allows at most 50 sleeps.
			while (this.waited < timeout && this.receivedAt < this.sentAt)
			{
				Thread.Sleep(20);
				this.waited += 20;
			}
			this.busy = false;
			foreach (string response in this.responses)
			{
				if (response.Contains(EncodedStringTable.LookupString(-2032468048)))
				{
					int position;
					// The first comma field, with a prefix removed, is a byte position. For
					// example, 6400 becomes resume chunk 5, while negative or non-numeric values
					// are ignored.
					if (int.TryParse(response.Split(',')[0].Replace(EncodedStringTable.LookupString(-2032468091), string.Empty), out position) && position >= 0)
					{
						this.resumeChunk = position / 1280;
					}
				}
			}
			// Success means lastResponse exists and its first two characters match the
			// acknowledgment string.
			return this.lastResponse != null && this.lastResponse.Length >= 2 && this.lastResponse.Substring(0, 2).Equals(EncodedStringTable.LookupString(-2032468069));
		}
		// The non-waiting form sleeps the full timeout and always returns true.
		Thread.Sleep(timeout);
		this.busy = false;
		return true;
	}

	private void OnReceive(IAsyncResult result)
	{
		// Once Dispose has cleared listening, the callback neither calls EndReceive nor receives
		// again.
		if (!this.listening)
		{
			return;
		}
		ReceiveState state = (ReceiveState)result.AsyncState;
		byte[] received;
		try
		{
			received = state.Client.EndReceive(result, ref state.Endpoint);
		}
		catch (SocketException)
		{
			// A reset reported for an earlier send (nothing listening at the printer's port) fails
			// only this receive; receiving goes on.
			state.Client.BeginReceive(this.OnReceive, state);
			return;
		}
		// Written before receivedAt, so the polling loop in SendBytes, which exits on receivedAt,
		// finds the new text.
		this.lastResponse = Encoding.ASCII.GetString(received);
		this.receivedAt = DateTime.Now;
		this.receivedTicks = this.receivedAt.Ticks;
		lock (this.syncRoot)
		{
			this.responses.Add(this.lastResponse);
		}
		// Every datagram re-arms the receive, keeping the loop going until Dispose.
		state.Client.BeginReceive(this.OnReceive, state);
	}

	public void Dispose()
	{
		// Cleared before closing so the pending callback returns without touching the socket.
		this.listening = false;
		this.udpClient.Close();
		this.udpClient.Dispose();
	}

	public bool IsRunning()
	{
		// Running while a single send or a whole upload is in progress.
		if (this.busy)
		{
			return true;
		}
		return this.uploading;
	}

	public void Stop()
	{
		try
		{
			// Reads the file stored by Execute; the upload runs on a worker task, so this returns
			// at once. A read failure shows an error naming the path.
			byte[] payload = File.ReadAllBytes(this.GetOutput());
			Task.Run(() => this.SendFileChunks(payload, this.GetError()));
		}
		catch (Exception)
		{
			AppStartup.GetErrorLogger().ShowError(string.Format(LocalizedStrings.LocalizedText2032484754(), this.GetOutput()));
		}
	}

	public void Start()
	{
		// Only sets the flag; the upload stops at its next send attempt in SendFileChunks.
		this.cancelRequested = true;
	}

	public IPAddress GetLocalIPv4()
	{
		// Returns the first IPv4 address of this host from DNS, and throws if there is none.
		foreach (IPAddress address in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
		{
			if (address.AddressFamily == AddressFamily.InterNetwork)
				return address;
		}
		throw new Exception(EncodedStringTable.LookupString(-2032467988));
	}
}
