// Stand-in for UnityEngine.Networking.NetworkBehaviour (UNET, Unity engine), not the real thing: a MonoBehaviour on
// a networked object (it brings a NetworkIdentity along) that tells which side it runs on. OnSerialize writes the
// [SyncVar] fields, base class first and in declaration order, and OnDeserialize reads them back the same way;
// nothing sends them anywhere, since every client shares the one object in this process.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Networking
{
	[RequireComponent(typeof(NetworkIdentity))]
	public class NetworkBehaviour : MonoBehaviour
	{
		NetworkIdentity Identity { get { return GetComponent<NetworkIdentity>(); } }

		/// <summary>True while a server runs in this process and the object is on the network.</summary>
		public bool isServer { get { NetworkIdentity id = Identity; return id != null && id.IsServer; } }

		/// <summary>True on the players of the host's own client (this process is the host's device).</summary>
		public bool isLocalPlayer { get { NetworkIdentity id = Identity; return id != null && id.IsLocalPlayer; } }

		/// <summary>The channel from the class's [NetworkSettings], else the default channel 0.</summary>
		public virtual int GetNetworkChannel()
		{
			var settings = (NetworkSettingsAttribute)Attribute.GetCustomAttribute(GetType(), typeof(NetworkSettingsAttribute), true);
			return settings != null ? settings.channel : 0;
		}

		/// <summary>Writes every [SyncVar] field; true if there was any.</summary>
		public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
		{
			bool wrote = false;
			foreach (FieldInfo field in SyncVarFields())
			{
				object value = field.GetValue(this);
				switch (value)
				{
					case bool b: writer.Write(b); break;
					case byte b: writer.Write(b); break;
					case int i: writer.Write(i); break;
					case float f: writer.Write(f); break;
					default: throw new NotSupportedException("SyncVar " + field.Name + " of type " + field.FieldType.Name + " cannot be serialised");
				}
				wrote = true;
			}
			return wrote;
		}

		/// <summary>Reads every [SyncVar] field back in the order OnSerialize wrote them.</summary>
		public virtual void OnDeserialize(NetworkReader reader, bool initialState)
		{
			foreach (FieldInfo field in SyncVarFields())
			{
				Type t = field.FieldType;
				if (t == typeof(bool)) field.SetValue(this, reader.ReadBoolean());
				else if (t == typeof(byte)) field.SetValue(this, reader.ReadByte());
				else if (t == typeof(int)) field.SetValue(this, reader.ReadInt32());
				else if (t == typeof(float)) field.SetValue(this, reader.ReadSingle());
				else throw new NotSupportedException("SyncVar " + field.Name + " of type " + t.Name + " cannot be deserialised");
			}
		}

		List<FieldInfo> SyncVarFields()
		{
			var chain = new List<Type>();
			for (Type t = GetType(); t != null && t != typeof(NetworkBehaviour); t = t.BaseType) chain.Insert(0, t);
			var fields = new List<FieldInfo>();
			foreach (Type t in chain)
				fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(f => f.IsDefined(typeof(SyncVarAttribute), false))
					.OrderBy(f => f.MetadataToken));
			return fields;
		}
	}
}
