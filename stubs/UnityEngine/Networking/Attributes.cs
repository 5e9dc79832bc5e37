// Stand-in for the UNET high-level API's script attributes (UnityEngine.Networking, Unity engine), not the real
// thing: plain markers. There is no code generation here: a [SyncVar] is a plain field that keeps its value (and
// NetworkBehaviour.OnSerialize writes it), [Server], [Command] and [ClientRpc] methods simply run when called.
using System;

namespace UnityEngine.Networking
{
	/// <summary>Marks a field that the server keeps in step on clients; NetworkBehaviour's OnSerialize writes it.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SyncVarAttribute : Attribute { }

	/// <summary>Marks a method meant to run on the server only.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ServerAttribute : Attribute { }

	/// <summary>Marks a method a client's player calls on the server; here the call just runs the method.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class CommandAttribute : Attribute { }

	/// <summary>Marks a method the server calls on every client; here the call just runs the method.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ClientRpcAttribute : Attribute { }

	/// <summary>The channel and send interval a NetworkBehaviour's state goes out on.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class NetworkSettingsAttribute : Attribute
	{
		public int channel = 0;
	}
}
