/*
 * Holds a fixed byte buffer of 1024 bytes, allocated once per instance.
 */
using System.Net.Sockets;
using LitJson;
using SimpleJson;

namespace Pomelo.DotNetClient
{
	internal class StateObject
	{
		internal byte[] buffer = new byte[BufferSize];
		public const int BufferSize = 1024;
	}
}
