using System.Net;
using System.Net.Sockets;

internal sealed partial class UdpDiscoveryClient
{
	/// <summary>What one pending receive needs: the socket and the endpoint the answer came from.</summary>
	private struct ReceiveState
	{
		public IPEndPoint Endpoint;

		public UdpClient Client;
	}
}
