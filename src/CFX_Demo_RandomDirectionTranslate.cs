/*
 * Moves the object each frame along a random direction fixed at start, scaled by speed, plus
 * gravity as a constant drift when that flag is on.
 */
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour
{
    public float speed = 30f;
    public Vector3 baseDir = Vector3.zero;
    public Vector3 axis = Vector3.forward;
    public bool gravity;

    Vector3 dir;

    // Use this for initialization
    void Start()
    {
        dir = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f)).normalized;
        // With the default axis (0,0,1), only the z part survives, between 0 and 1.
        dir.Scale(axis);
        dir = dir + baseDir;
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(dir * speed * Time.deltaTime);

        if (gravity)
        {
            transform.Translate(Physics.gravity * Time.deltaTime);
        }
    }
}
