/*
 * Spins its object about its local back axis at speed degrees per second. A speed of 0 keeps it
 * still.
 */
using UnityEngine;

public class NodeAutoRotate : MonoBehaviour
{
    public float speed = 0;

    void Start()
    {
    }

    void Update()
    {
        transform.Rotate(Vector3.back, Time.deltaTime * speed, Space.Self);
    }

}
