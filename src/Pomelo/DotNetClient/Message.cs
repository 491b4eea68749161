/*
 * Holds one message as its type, numeric id, route string and JSON payload, all set by the
 * constructor.
 */
using System;
using SimpleJson;

namespace Pomelo.DotNetClient
{
	public class Message
	{
		public MessageType type;
		public String route;
		public uint id;
		public JsonObject data;

		public Message(MessageType type, uint id, String route, JsonObject data)
		{
			this.type = type;
			this.id = id;
			this.route = route;
			this.data = data;
		}
	}
}
