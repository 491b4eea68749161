// Replacement for outside code that no package registry serves: the PomeloClient class and the
// NetWorkState, PackageType and MessageType enums of the Pomelo .NET client (its connection,
// handshake, heartbeat, request and push handling). The rest of that client (Package,
// PackageProtocol, Message, StateObject) is in src/Pomelo/DotNetClient and is used from here.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SimpleJson;
using UnityEngine.StandIn;

namespace Pomelo.DotNetClient
{
	public enum NetWorkState { CLOSED, CONNECTING, CONNECTED, DISCONNECTED, TIMEOUT, ERROR }

	public enum PackageType { PKG_HANDSHAKE = 1, PKG_HANDSHAKE_ACK = 2, PKG_HEARTBEAT = 3, PKG_DATA = 4, PKG_KICK = 5 }

	public enum MessageType { MSG_REQUEST = 0, MSG_NOTIFY = 1, MSG_RESPONSE = 2, MSG_PUSH = 3 }

	/// <summary>
	/// A Pomelo client over TCP. Callbacks and NetWorkStateChangedEvent come on the socket's thread
	/// (or on the caller's, when a handshake is already done). Every connection goes to the host of
	/// the engine stand-in's redirect address (GAME_REDIRECT, "host:port"), on the port asked for. A connection being made and each
	/// answer awaited count in the engine stand-in's Host.Pending until their callbacks have run, so
	/// that a frame waits for the network as it does for WWW.
	/// </summary>
	public class PomeloClient
	{
		const int ConnectTimeoutMs = 8000;

		public event Action<NetWorkState> NetWorkStateChangedEvent;

		readonly Dictionary<string, List<Action<JsonObject>>> pushHandlers = new Dictionary<string, List<Action<JsonObject>>>();
		Session session;
		int lastRequestId;

		public PomeloClient()
		{
		}

		/// <summary>
		/// Starts connecting (any earlier connection of this client is closed first): CONNECTING, then
		/// CONNECTED and the callback on the socket's thread, or TIMEOUT / ERROR.
		/// </summary>
		public void initClient(string host, int port, Action callback)
		{
			var s = new Session(this);
			Session old = Interlocked.Exchange(ref session, s);
			if (old != null) old.Close(true);
			Fire(NetWorkState.CONNECTING);
			s.Start(host, port, callback);
		}

		/// <summary>
		/// Sends the handshake (only the first call of a connection sends it) and calls handshakeCallback
		/// with the server's reply. False, doing nothing, when there is no live connection, as before
		/// initClient's callback (the socket is not up yet).
		/// </summary>
		public bool connect(JsonObject user, Action<JsonObject> handshakeCallback)
		{
			Session s = session;
			return s != null && s.Connect(user, handshakeCallback);
		}

		public void request(string route, JsonObject msg, Action<JsonObject> action)
		{
			Session s = session;
			if (s == null) return;
			uint id = (uint)Interlocked.Increment(ref lastRequestId);
			s.Request(id, route, msg, action);
		}

		/// <summary>Registers a handler for the pushes of one route (kept for the client's life).</summary>
		public void on(string eventName, Action<JsonObject> action)
		{
			lock (pushHandlers)
			{
				List<Action<JsonObject>> list;
				if (!pushHandlers.TryGetValue(eventName, out list)) pushHandlers[eventName] = list = new List<Action<JsonObject>>();
				list.Add(action);
			}
		}

		/// <summary>Closes the connection; DISCONNECTED is raised once per connection.</summary>
		public void disconnect()
		{
			Session s = session;
			if (s != null) s.Close(true);
		}

		void Fire(NetWorkState state)
		{
			Action<NetWorkState> handler = NetWorkStateChangedEvent;
			if (handler != null) Safe(() => handler(state));
		}

		void Push(string route, JsonObject body)
		{
			Action<JsonObject>[] handlers;
			lock (pushHandlers)
			{
				List<Action<JsonObject>> list;
				if (route == null || !pushHandlers.TryGetValue(route, out list)) return;
				handlers = list.ToArray();
			}
			foreach (var h in handlers) Safe(() => h(body));
		}

		/// <summary>An exception from app code must not end the socket's thread (nor the process).</summary>
		static void Safe(Action a)
		{
			try { a(); }
			catch (Exception e) { Console.Error.WriteLine("PomeloClient: exception in a callback: " + e); }
		}

		static string TargetHost(string host)
		{
			string r = Host.Redirect.Trim();
			int scheme = r.IndexOf("://", StringComparison.Ordinal);
			if (scheme >= 0) r = r.Substring(scheme + 3);
			r = r.TrimEnd('/');
			if (r.StartsWith("[")) return r.Substring(1, Math.Max(0, r.IndexOf(']') - 1));
			int colon = r.LastIndexOf(':');
			if (colon >= 0) r = r.Substring(0, colon);
			return r.Length == 0 ? "127.0.0.1" : r;
		}

		/// <summary>One TCP connection with its handshake, heartbeat and pending requests.</summary>
		sealed class Session
		{
			readonly PomeloClient client;
			readonly object sync = new object();
			readonly TcpClient tcp = new TcpClient();
			NetworkStream stream;
			bool closed, handshakeSent;
			JsonObject handshakeUser, handshakeReply;
			readonly List<Action<JsonObject>> handshakeCallbacks = new List<Action<JsonObject>>();
			readonly List<byte[]> waitingForHandshake = new List<byte[]>();
			readonly Dictionary<uint, Action<JsonObject>> requests = new Dictionary<uint, Action<JsonObject>>();
			Timer heartbeatTimer;
			int heartbeatMs;
			long lastHeartbeatSent;

			public Session(PomeloClient client) { this.client = client; }

			public void Start(string host, int port, Action callback)
			{
				Interlocked.Increment(ref Host.Pending);
				var thread = new Thread(() => Run(TargetHost(host), port, callback));
				thread.IsBackground = true;
				thread.Name = "PomeloClient " + host + ":" + port;
				thread.Start();
			}

			void Run(string host, int port, Action callback)
			{
				try
				{
					tcp.NoDelay = true;
					using (var cts = new CancellationTokenSource(ConnectTimeoutMs))
						tcp.ConnectAsync(host, port, cts.Token).AsTask().GetAwaiter().GetResult();
				}
				catch (Exception e)
				{
					if (Close(false))
					{
						Console.Error.WriteLine("PomeloClient: cannot connect to " + host + ":" + port + ": " + e.Message);
						client.Fire(e is OperationCanceledException ? NetWorkState.TIMEOUT : NetWorkState.ERROR);
					}
					Interlocked.Decrement(ref Host.Pending);
					return;
				}
				lock (sync)
				{
					if (!closed) stream = tcp.GetStream();
				}
				if (stream == null) { Interlocked.Decrement(ref Host.Pending); return; }
				client.Fire(NetWorkState.CONNECTED);
				if (callback != null) Safe(callback);
				Interlocked.Decrement(ref Host.Pending);
				ReadLoop();
				Close(true);
			}

			public bool Connect(JsonObject user, Action<JsonObject> callback)
			{
				JsonObject reply;
				lock (sync)
				{
					if (closed || stream == null) return false;
					reply = handshakeReply;
					if (reply == null && callback != null) { handshakeCallbacks.Add(callback); Interlocked.Increment(ref Host.Pending); }
					if (handshakeUser == null) handshakeUser = user ?? new JsonObject();
					if (!handshakeSent) SendHandshake();
				}
				if (reply != null && callback != null) Safe(() => callback(reply));
				return true;
			}

			void SendHandshake() // under sync
			{
				handshakeSent = true;
				var sys = new JsonObject();
				sys["type"] = "unity-socket";
				sys["version"] = "0.3.0";
				var body = new JsonObject();
				body["sys"] = sys;
				body["user"] = handshakeUser ?? new JsonObject();
				Send(PackageType.PKG_HANDSHAKE, Encoding.UTF8.GetBytes(body.ToString()));
			}

			public void Request(uint id, string route, JsonObject msg, Action<JsonObject> action)
			{
				byte[] body = MessageCodec.Encode(new Message(MessageType.MSG_REQUEST, id, route, msg ?? new JsonObject()));
				lock (sync)
				{
					if (closed) return;
					if (action != null) { requests[id] = action; Interlocked.Increment(ref Host.Pending); }
					if (handshakeReply == null) waitingForHandshake.Add(body);
					else Send(PackageType.PKG_DATA, body);
				}
			}

			/// <summary>A failed write shuts the socket; the read loop then closes the session.</summary>
			void Send(PackageType type, byte[] body) // under sync
			{
				if (closed || stream == null) return;
				try { stream.Write(PackageProtocol.encode(type, body)); }
				catch (Exception) { try { tcp.Dispose(); } catch (Exception) { } }
			}

			void ReadLoop()
			{
				var state = new StateObject();
				byte[] acc = new byte[StateObject.BufferSize];
				int count = 0;
				try
				{
					int n;
					while ((n = stream.Read(state.buffer, 0, StateObject.BufferSize)) > 0)
					{
						if (count + n > acc.Length) Array.Resize(ref acc, Math.Max(acc.Length * 2, count + n));
						Buffer.BlockCopy(state.buffer, 0, acc, count, n);
						count += n;
						int start = 0;
						while (count - start >= PackageProtocol.HEADER_LENGTH)
						{
							int size = PackageProtocol.HEADER_LENGTH + (acc[start + 1] << 16 | acc[start + 2] << 8 | acc[start + 3]);
							if (count - start < size) break;
							var whole = new byte[size];
							Buffer.BlockCopy(acc, start, whole, 0, size);
							start += size;
							if (!Handle(PackageProtocol.decode(whole))) return;
						}
						Buffer.BlockCopy(acc, start, acc, 0, count - start);
						count -= start;
					}
				}
				catch (Exception e)
				{
					if (!closed) Console.Error.WriteLine("PomeloClient: connection lost: " + e.Message);
				}
			}

			/// <summary>False when the connection is to end (kick, refused handshake).</summary>
			bool Handle(Package pkg)
			{
				switch (pkg.type)
				{
					case PackageType.PKG_HANDSHAKE:
						return Handshaken(JsonObject.Parse(Encoding.UTF8.GetString(pkg.body)));
					case PackageType.PKG_HEARTBEAT:
						lock (sync)
						{
							// Answer the server's heartbeat, unless one went out lately (no ping-pong with a server that echoes).
							long guard = heartbeatMs > 0 ? heartbeatMs / 2 : 1000;
							if (Environment.TickCount64 - lastHeartbeatSent >= guard) SendHeartbeat();
						}
						return true;
					case PackageType.PKG_DATA:
						Message msg = MessageCodec.Decode(pkg.body);
						if (msg.type == MessageType.MSG_RESPONSE)
						{
							Action<JsonObject> cb;
							lock (sync)
							{
								if (!requests.TryGetValue(msg.id, out cb)) return true;
								requests.Remove(msg.id);
							}
							Safe(() => cb(msg.data));
							Interlocked.Decrement(ref Host.Pending);
						}
						else if (msg.type == MessageType.MSG_PUSH)
						{
							client.Push(msg.route, msg.data);
						}
						return true;
					case PackageType.PKG_KICK:
						return false;
					default:
						return true;
				}
			}

			bool Handshaken(JsonObject reply)
			{
				object code;
				if (!reply.TryGetValue("code", out code) || Convert.ToInt32(code) != 200)
				{
					Console.Error.WriteLine("PomeloClient: handshake refused: " + reply);
					client.Fire(NetWorkState.ERROR);
					return false;
				}
				Action<JsonObject>[] callbacks;
				lock (sync)
				{
					if (closed) return false;
					object sys, beat;
					if (reply.TryGetValue("sys", out sys) && sys is JsonObject && ((JsonObject)sys).TryGetValue("heartbeat", out beat) && beat != null)
						heartbeatMs = (int)(Convert.ToDouble(beat) * 1000);
					Send(PackageType.PKG_HANDSHAKE_ACK, new byte[0]);
					handshakeReply = reply;
					foreach (var body in waitingForHandshake) Send(PackageType.PKG_DATA, body);
					waitingForHandshake.Clear();
					lastHeartbeatSent = Environment.TickCount64;
					if (heartbeatMs > 0) heartbeatTimer = new Timer(HeartbeatTick, null, heartbeatMs, Timeout.Infinite);
					callbacks = handshakeCallbacks.ToArray();
					handshakeCallbacks.Clear();
				}
				foreach (var cb in callbacks) { Safe(() => cb(reply)); Interlocked.Decrement(ref Host.Pending); }
				return true;
			}

			void SendHeartbeat() // under sync
			{
				lastHeartbeatSent = Environment.TickCount64;
				Send(PackageType.PKG_HEARTBEAT, null);
			}

			void HeartbeatTick(object unused)
			{
				lock (sync)
				{
					if (closed || heartbeatTimer == null) return;
					long due = lastHeartbeatSent + heartbeatMs - Environment.TickCount64;
					if (due <= 0)
					{
						SendHeartbeat();
						due = heartbeatMs;
					}
					heartbeatTimer.Change(due, Timeout.Infinite);
				}
			}

			/// <summary>
			/// Ends the session once: true for the call that did it, which raises DISCONNECTED when asked.
			/// </summary>
			public bool Close(bool raiseDisconnected)
			{
				Timer timer;
				lock (sync)
				{
					if (closed) return false;
					closed = true;
					timer = heartbeatTimer;
					heartbeatTimer = null;
					Interlocked.Add(ref Host.Pending, -(requests.Count + handshakeCallbacks.Count));
					requests.Clear();
					handshakeCallbacks.Clear();
					waitingForHandshake.Clear();
				}
				if (timer != null) timer.Dispose();
				try { tcp.Dispose(); } catch (Exception) { }
				if (raiseDisconnected) client.Fire(NetWorkState.DISCONNECTED);
				return true;
			}
		}
	}
}
