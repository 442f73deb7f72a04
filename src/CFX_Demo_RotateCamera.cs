/*
 * Orbits the object around rotationCenter about world up at speed degrees per second; the static
 * rotating flag pauses every instance at once.
 */
using UnityEngine;

public class CFX_Demo_RotateCamera : MonoBehaviour
{
    public float speed = 30f;
    public static bool rotating = true;
    public Transform rotationCenter;

    void Update()
    {
        if (rotating)
        {
            transform.RotateAround(rotationCenter.position, Vector3.up, speed * Time.deltaTime);
        }
    }
}
