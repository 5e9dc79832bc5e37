/*
 * A Dictionary that goes into the save file: marked serializable and given the serialization
 * constructor, so the BinaryFormatter that writes PlayerData writes and reads its entries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Utils
{
	[Serializable]
	public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
	{
		public SerializableDictionary()
		{
		}

		protected SerializableDictionary(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
