/*
 * Gives the object a random local rotation at start, then moves it along axis in its own space at
 * speed units per second.
 */
using UnityEngine;

public class CFX_Demo_Translate : MonoBehaviour
{
    public float speed = 30f;
    public Vector3 rotation = Vector3.forward;
    public Vector3 axis = Vector3.forward;
    public bool gravity;

    Vector3 dir;

    // Use this for initialization
    void Start()
    {
        dir = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f));
        // The default rotation mask keeps only a random z angle.
        dir.Scale(rotation);
        transform.localEulerAngles = dir;
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(axis * speed * Time.deltaTime, Space.Self);
    }
}
