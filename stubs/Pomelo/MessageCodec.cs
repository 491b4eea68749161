// Replacement for outside code that no package registry serves: the message encoding of the Pomelo
// .NET client (the body of a PKG_DATA package). Builds on src/Pomelo/DotNetClient/Message.cs.
using System;
using System.Collections.Generic;
using System.Text;
using SimpleJson;

namespace Pomelo.DotNetClient
{
	/// <summary>
	/// Message body: flag byte (type &lt;&lt; 1, bit 0 = route compressed), the id as a base-128 varint
	/// (request/response), the route as one length byte + UTF-8 (request/notify/push; a 2-byte code
	/// when compressed), then the JSON body as UTF-8.
	/// </summary>
	internal static class MessageCodec
	{
		static bool HasId(MessageType t) { return t == MessageType.MSG_REQUEST || t == MessageType.MSG_RESPONSE; }
		static bool HasRoute(MessageType t) { return t != MessageType.MSG_RESPONSE; }

		public static byte[] Encode(Message msg)
		{
			var bytes = new List<byte>();
			bytes.Add((byte)((int)msg.type << 1));
			if (HasId(msg.type))
			{
				uint id = msg.id;
				do
				{
					byte b = (byte)(id & 0x7F);
					id >>= 7;
					if (id != 0) b |= 0x80;
					bytes.Add(b);
				} while (id != 0);
			}
			if (HasRoute(msg.type))
			{
				byte[] route = Encoding.UTF8.GetBytes(msg.route ?? "");
				if (route.Length > 255) throw new ArgumentException("route longer than 255 bytes: " + msg.route);
				bytes.Add((byte)route.Length);
				bytes.AddRange(route);
			}
			bytes.AddRange(Encoding.UTF8.GetBytes((msg.data ?? new JsonObject()).ToString()));
			return bytes.ToArray();
		}

		public static Message Decode(byte[] buf)
		{
			int i = 0;
			byte flag = buf[i++];
			var type = (MessageType)((flag >> 1) & 0x07);
			uint id = 0;
			if (HasId(type))
			{
				int shift = 0;
				byte b;
				do
				{
					b = buf[i++];
					id |= (uint)(b & 0x7F) << shift;
					shift += 7;
				} while ((b & 0x80) != 0);
			}
			string route = null;
			if (HasRoute(type))
			{
				if ((flag & 1) != 0)
				{
					route = ((buf[i] << 8) | buf[i + 1]).ToString();
					i += 2;
				}
				else
				{
					int len = buf[i++];
					route = Encoding.UTF8.GetString(buf, i, len);
					i += len;
				}
			}
			string json = Encoding.UTF8.GetString(buf, i, buf.Length - i).Trim();
			return new Message(type, id, route, json.Length == 0 ? new JsonObject() : JsonObject.Parse(json));
		}
	}
}
