/*
 * Invokes its handlers once after Duration real seconds from Start, whatever the timeScale.
 */
using UnityEngine;

public class TimeRemover : MonoBehaviour
{
    public float Duration;
    private float StartTime;

    public delegate void DestroyHandler();

    public event DestroyHandler Handler;

    // Use this for initialization
    void Start()
    {
        StartTime = Time.realtimeSinceStartup;
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.realtimeSinceStartup - StartTime > Duration)
        {
            if(Handler != null)
            {
                Handler();
                // The list is cleared after firing, so handlers added later fire on the next
                // frame.
                Handler = null;
            }
        }
    }
}
