/*
 * Each frame, zeroes the object's Z rotation while keeping its X and Y Euler angles.
 */
using UnityEngine;

public class NoRotation : MonoBehaviour
{
    void Update()
    {
        Vector3 rotation = transform.rotation.eulerAngles;
        rotation.z = 0;
        transform.rotation = Quaternion.Euler(rotation);
    }
}
