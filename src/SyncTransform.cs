/*
 * Keeps a group of 2D objects (the children of this object) in step over UNet. The server sends
 * every child's position, z rotation and velocity to the clients every transmitInterval seconds
 * of real time; a client hands each received state to SetTransforms and runs LerpPosition every
 * frame. This base class puts the objects straight onto the received state and leaves
 * LerpPosition empty; subclasses such as AdvancedSyncTransform queue the states as snapshots and
 * smooth between them. startTransforms holds the children's state when the object starts (on a
 * client that joins, the state the server serialized for it), and with syncAngularVelocities a
 * client's rigidbodies also get the angular velocity that turns them from one received rotation to
 * the next.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class SyncTransform : NetworkBehaviour
{
	[SerializeField]
	protected float transmitInterval = 0.1f;
	[SerializeField]
	protected bool syncAngularVelocities = true;

	/// <summary>
	/// The synced objects, in child order; every state array is in this order.
	/// </summary>
	protected List<GameObject> children = new List<GameObject>();
	protected TransformInfo[] startTransforms = new TransformInfo[0];

	/// <summary>
	/// Left to subclasses that queue received states; this class does not use them.
	/// </summary>
	protected Queue<Snapshot> snapshots;
	protected Snapshot previousSnapshot;
	protected Snapshot currentSnapshot;
	protected Snapshot nextSnapshot;

	protected MyNetworkManager networkManager;

	private float _nextTransmitTime;
	private float _lastReceiveTime = -1f;
	private bool _startTransformsReceived;

	protected virtual void Awake()
	{
		children.Clear();
		foreach (Transform child in transform)
		{
			children.Add(child.gameObject);
		}

		networkManager = FindObjectOfType<MyNetworkManager>();
	}

	protected virtual void Start()
	{
		if (!_startTransformsReceived)
		{
			startTransforms = ReadTransforms();
		}
	}

	protected virtual void Update()
	{
		if (isServer)
		{
			float now = Time.realtimeSinceStartup;
			if (now >= _nextTransmitTime)
			{
				_nextTransmitTime = now + transmitInterval;
				TransmitTransforms();
			}
		}
		else
		{
			LerpPosition();
		}
	}

	/// <summary>
	/// Runs every frame on clients; the received states are already applied by SetTransforms here.
	/// </summary>
	protected virtual void LerpPosition()
	{
	}

	/// <summary>
	/// Applies a received state to the children on a client; every array holds one entry per
	/// child.
	/// </summary>
	protected virtual void SetTransforms(float[] positionsX, float[] positionsY, float[] rotations, float[] velocitiesX, float[] velocitiesY)
	{
		if (isServer)
		{
			return;
		}

		float now = Time.realtimeSinceStartup;
		float elapsed = _lastReceiveTime >= 0f ? now - _lastReceiveTime : 0f;
		_lastReceiveTime = now;

		for (int i = 0; i < children.Count; i++)
		{
			Transform child = children[i].transform;
			float previousRotation = child.eulerAngles.z;

			child.position = new Vector3(positionsX[i], positionsY[i], child.position.z);
			child.rotation = Quaternion.Euler(0, 0, rotations[i]);

			Rigidbody2D body = children[i].GetComponent<Rigidbody2D>();
			if (body != null)
			{
				body.velocity = new Vector2(velocitiesX[i], velocitiesY[i]);
				if (syncAngularVelocities && elapsed > 0f)
				{
					body.angularVelocity = ShortestTurn(previousRotation, rotations[i]) / elapsed;
				}
			}
		}
	}

	/// <summary>
	/// The turn in degrees from one angle to another the short way round, from -180 to 180: 350
	/// to 10 is a turn of 20.
	/// </summary>
	private static float ShortestTurn(float from, float to)
	{
		float turn = (to - from) % 360f;
		if (turn > 180f)
		{
			turn -= 360f;
		}
		else if (turn < -180f)
		{
			turn += 360f;
		}
		return turn;
	}

	/// <summary>
	/// The children's current state; a child without a Rigidbody2D has zero velocity.
	/// </summary>
	protected TransformInfo[] ReadTransforms()
	{
		TransformInfo[] infos = new TransformInfo[children.Count];
		for (int i = 0; i < children.Count; i++)
		{
			Transform child = children[i].transform;
			infos[i].position = child.position;
			infos[i].rotation = child.eulerAngles.z;
			Rigidbody2D body = children[i].GetComponent<Rigidbody2D>();
			infos[i].velocity = body != null ? (Vector3)body.velocity : Vector3.zero;
		}
		return infos;
	}

	private void TransmitTransforms()
	{
		TransformInfo[] infos = ReadTransforms();
		float[] positionsX = new float[infos.Length];
		float[] positionsY = new float[infos.Length];
		float[] rotations = new float[infos.Length];
		float[] velocitiesX = new float[infos.Length];
		float[] velocitiesY = new float[infos.Length];

		for (int i = 0; i < infos.Length; i++)
		{
			positionsX[i] = infos[i].position.x;
			positionsY[i] = infos[i].position.y;
			rotations[i] = infos[i].rotation;
			velocitiesX[i] = infos[i].velocity.x;
			velocitiesY[i] = infos[i].velocity.y;
		}

		RpcSetTransforms(positionsX, positionsY, rotations, velocitiesX, velocitiesY);
	}

	[ClientRpc]
	private void RpcSetTransforms(float[] positionsX, float[] positionsY, float[] rotations, float[] velocitiesX, float[] velocitiesY)
	{
		SetTransforms(positionsX, positionsY, rotations, velocitiesX, velocitiesY);
	}

	/// <summary>
	/// The first serialization for a client carries the children's current state, which becomes
	/// that client's startTransforms; later updates travel by RPC, so nothing more is written.
	/// </summary>
	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		bool wrote = base.OnSerialize(writer, forceAll);
		if (!forceAll)
		{
			return wrote;
		}

		TransformInfo[] infos = ReadTransforms();
		writer.Write(infos.Length);
		for (int i = 0; i < infos.Length; i++)
		{
			writer.Write(infos[i].position.x);
			writer.Write(infos[i].position.y);
			writer.Write(infos[i].rotation);
			writer.Write(infos[i].velocity.x);
			writer.Write(infos[i].velocity.y);
		}
		return true;
	}

	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
		base.OnDeserialize(reader, initialState);
		if (!initialState)
		{
			return;
		}

		int count = reader.ReadInt32();
		TransformInfo[] infos = new TransformInfo[count];
		for (int i = 0; i < count; i++)
		{
			infos[i].position = new Vector2(reader.ReadSingle(), reader.ReadSingle());
			infos[i].rotation = reader.ReadSingle();
			infos[i].velocity = new Vector3(reader.ReadSingle(), reader.ReadSingle(), 0f);
		}
		startTransforms = infos;
		_startTransformsReceived = true;
	}
}
