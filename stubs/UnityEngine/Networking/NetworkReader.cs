// Stand-in for UnityEngine.Networking.NetworkReader (UNET, Unity engine), not the real thing: reads back, in order,
// the values a NetworkWriter put into a byte buffer; reading past the end throws.
using System;
using System.Buffers.Binary;

namespace UnityEngine.Networking
{
	public class NetworkReader
	{
		readonly byte[] buffer;
		int position;

		ReadOnlySpan<byte> Take(int count)
		{
			if (position + count > buffer.Length)
				throw new IndexOutOfRangeException("NetworkReader: tried to read " + count + " bytes at " + position + " of a " + buffer.Length + "-byte buffer");
			var span = new ReadOnlySpan<byte>(buffer, position, count);
			position += count;
			return span;
		}

		public bool ReadBoolean() { return Take(1)[0] != 0; }

		public byte ReadByte() { return Take(1)[0]; }

		public int ReadInt32() { return BinaryPrimitives.ReadInt32LittleEndian(Take(4)); }

		public float ReadSingle() { return BinaryPrimitives.ReadSingleLittleEndian(Take(4)); }
	}
}
