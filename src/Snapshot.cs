/*
 * The states of all objects of a SyncTransform group (one TransformInfo per child, in child
 * order) and the local time, in Time.realtimeSinceStartup seconds, they belong to.
 */
public class Snapshot
{
	public TransformInfo[] transforms;
	public float time;

	public Snapshot()
	{
	}

	/// <summary>
	/// Copies the array, so later changes to the caller's array do not reach the snapshot.
	/// </summary>
	public Snapshot(TransformInfo[] transforms, float time)
	{
		this.transforms = transforms != null ? (TransformInfo[])transforms.Clone() : new TransformInfo[0];
		this.time = time;
	}
}
