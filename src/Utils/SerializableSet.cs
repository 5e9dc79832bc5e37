/*
 * A HashSet that goes into the save file: marked serializable and given the serialization
 * constructor, so the BinaryFormatter that writes PlayerData writes and reads its items.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Utils
{
	[Serializable]
	public class SerializableSet<T> : HashSet<T>
	{
		public SerializableSet()
		{
		}

		protected SerializableSet(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
