/*
 * Frames packages as a four-byte header and then the body. The first header byte is the package
 * type and the other three are the body length, high byte first. The one-argument encode writes
 * only a header with length zero. decode reverses the two-argument encode.
 */
using System;

namespace Pomelo.DotNetClient
{
	public class PackageProtocol
	{
		public const int HEADER_LENGTH = 4;

		public PackageProtocol()
		{
		}

		public static byte[] encode(PackageType type)
		{
			byte[] buffer = new byte[HEADER_LENGTH];
			buffer[0] = Convert.ToByte(type);
			buffer[1] = 0;
			buffer[2] = 0;
			buffer[3] = 0;

			return buffer;
		}

		public static byte[] encode(PackageType type, byte[] body)
		{
			// A null body is encoded as a header-only package with length zero.
			int length = HEADER_LENGTH;
			if (body != null)
			{
				length += body.Length;
			}

			byte[] buffer = new byte[length];
			int bodyLength = length - HEADER_LENGTH;

			int index = 0;
			buffer[index++] = Convert.ToByte(type);
			// Only the low 24 bits of the length are stored. For example, a 300-byte (0x12C) body
			// gives the bytes 0x00, 0x01, 0x2C.
			buffer[index++] = Convert.ToByte(bodyLength >> 16 & 0xFF);
			buffer[index++] = Convert.ToByte(bodyLength >> 8 & 0xFF);
			buffer[index++] = Convert.ToByte(bodyLength & 0xFF);
			for (; index < length; ++index)
			{
				buffer[index] = body[index - HEADER_LENGTH];
			}

			return buffer;
		}
		public static Package decode(byte[] buf)
		{
			// The stored length bytes are not read here: every byte after the header becomes the
			// body, so buf must hold exactly one package of at least four bytes.
			PackageType type = (PackageType)buf[0];

			var body = new byte[buf.Length - HEADER_LENGTH];

			for (int i = 0; i < body.Length; i++)
			{
				body[i] = buf[i + HEADER_LENGTH];
			}

			return new Package(type, body);
		}
	}
}
