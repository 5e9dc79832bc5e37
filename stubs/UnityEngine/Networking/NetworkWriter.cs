// Stand-in for UnityEngine.Networking.NetworkWriter (UNET, Unity engine), not the real thing: appends the values
// it is given to a byte buffer, little-endian, in call order; NetworkReader reads them back in the same order.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
	public class NetworkWriter
	{
		readonly List<byte> buffer = new List<byte>();

		public NetworkWriter() { }

		public void Write(bool value) { buffer.Add(value ? (byte)1 : (byte)0); }

		public void Write(byte value) { buffer.Add(value); }

		public void Write(int value)
		{
			Span<byte> bytes = stackalloc byte[4];
			BinaryPrimitives.WriteInt32LittleEndian(bytes, value);
			foreach (byte b in bytes) buffer.Add(b);
		}

		public void Write(float value)
		{
			Span<byte> bytes = stackalloc byte[4];
			BinaryPrimitives.WriteSingleLittleEndian(bytes, value);
			foreach (byte b in bytes) buffer.Add(b);
		}
	}
}
