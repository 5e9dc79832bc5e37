/*
 * Smooths a networked group of 2D child objects on clients. Received states are queued as
 * timestamped snapshots, and each frame LerpPosition shows the objects as they were 0.1 s earlier
 * by blending the two snapshots around that moment. If no newer snapshot has arrived, it moves
 * objects by their last velocity for a short while, or stops updating them once the gap grows. The
 * previous, current and next snapshots form a window that only moves forward through the queue.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;

[NetworkSettings(channel = 2)]
public class AdvancedSyncTransform : SyncTransform {
    // Time between each interpolated position in a network update
	private float interpolationStep;
    private bool extrapolate;
	
	public AdvancedSyncTransform(){
		snapshots = new Queue<Snapshot>();
	}

    protected override void Awake()
    {
        // These are set before base.Awake() so they are in place when it runs. A 0.1 s render
        // delay spans two 0.05 s send intervals.
        interpolationStep = 0.1f;
		transmitInterval = 0.05f; 
		syncAngularVelocities = false;
		
	    base.Awake();
    }

	// Use this for initialization
    protected override void Start() {
		base.Start();

		previousSnapshot = new Snapshot(startTransforms, Time.realtimeSinceStartup);
		currentSnapshot  = new Snapshot(startTransforms, Time.realtimeSinceStartup);
		nextSnapshot     = new Snapshot(startTransforms, Time.realtimeSinceStartup);
	}

	public Vector3 GetVelocity() {
		return nextSnapshot.transforms[0].velocity;
	}

	protected override void LerpPosition() {

        bool stopInterpolation = false;
		float currentTime = Time.realtimeSinceStartup;
		float targetTime  = currentTime - interpolationStep;
        float snapshotTimeOffset = 0;

		// Advance the window until the next snapshot lies after the target time. Each step moves
		// current into previous and next into current.
		while(nextSnapshot.time < targetTime){
			if(snapshots.Count > 0){
                extrapolate = false;
				previousSnapshot.time       = currentSnapshot.time;
				previousSnapshot.transforms = currentSnapshot.transforms;
				
				currentSnapshot.time       = nextSnapshot.time;
				currentSnapshot.transforms = nextSnapshot.transforms;
				
				nextSnapshot = snapshots.Dequeue();
			}else{
                // The queue is empty, so how far the target time has passed the newest snapshot
                // picks the mode: beyond 0.1 s the objects freeze, otherwise they extrapolate.
                snapshotTimeOffset = targetTime - nextSnapshot.time;
                if (snapshotTimeOffset > 0.1f)
                {
                    stopInterpolation = true;
                    if (snapshotTimeOffset > 1)
                        networkManager.NetworkProblemsDetected = true;
                }
                else
                    extrapolate = true;
				break;
			}
		}

		float deltaTime      = nextSnapshot.time - currentSnapshot.time;
		float rollbackTime = targetTime - currentSnapshot.time;

		// Fraction of the way from current to next: target 9.90, current 9.85 and next 9.95 give
		// 0.05 / 0.10 = 0.5. Lerp and Slerp clamp this value to 0..1.
		float lerpDelta = rollbackTime / deltaTime;

        for (int i = 0; i < children.Count; i++)
        {
            GameObject myTransform = children[i];
            Vector2 currentPosition = currentSnapshot.transforms[i].position;
            Vector2 nextPosition = nextSnapshot.transforms[i].position;
            float currentRotation = currentSnapshot.transforms[i].rotation;
            float nextRotation = nextSnapshot.transforms[i].rotation;
            if (stopInterpolation) { continue; }
            // Extrapolation adds velocity times frame time to where the object already is, so it
            // carries on from its last drawn spot.
            if (extrapolate) { children[i].transform.position = children[i].transform.position + nextSnapshot.transforms[i].velocity * Time.deltaTime; }
            else { children[i].transform.position = Vector2.Lerp(currentPosition, nextPosition, lerpDelta); }
            myTransform.transform.rotation = Quaternion.Slerp(Quaternion.Euler(0, 0, currentRotation), Quaternion.Euler(0, 0, nextRotation), lerpDelta);
        }
	}

    protected override void SetTransforms(float[] positionsX, float[] positionsY, float[] rotations, float[] velocitiesX, float[] velocitiesY) {
        if (!isServer) {
            if (children.Count == 0)
                return;
            Snapshot snapshot = new Snapshot();
            snapshot.transforms = new TransformInfo[children.Count];
            for (int i = 0; i < children.Count; i++)
            {
                snapshot.transforms[i].position.x = positionsX[i];
                snapshot.transforms[i].position.y = positionsY[i];
                snapshot.transforms[i].rotation = rotations[i];
                snapshot.transforms[i].velocity.x = velocitiesX[i];
                snapshot.transforms[i].velocity.y = velocitiesY[i];
            }
            // Snapshots are stamped with the local time they arrived, not the time they were sent,
            // so the render delay is measured from arrival. Every array must hold at least
            // children.Count entries.
            snapshot.time = Time.realtimeSinceStartup;

            snapshots.Enqueue(snapshot);
        }
    }

    private void UNetVersion() {}

    public override int GetNetworkChannel() {
        return 2;
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        bool wroteSyncVar = false;
        // Nothing extra is written here, so the result only reports whether the base wrote
        // anything.
        bool baseWroteSyncVar = base.OnSerialize(writer, forceAll);

        return wroteSyncVar || baseWroteSyncVar;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        base.OnDeserialize(reader, initialState);
    }
}
