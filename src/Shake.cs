/*
 * Shakes the object's transform in Update. StartShake starts a shake, or merges a new request into
 * one in progress, and enables the component; OnEnable records the rest position, Update moves the
 * transform randomly around it along a magnitude envelope, and when the time runs out or Reset is
 * called the position is restored and the component disables itself.
 */
using System;
using UnityEngine;

public class Shake : MonoBehaviour {

    private Vector3 pos;

    private Vector3 defaultPos;

    private bool isShaking = false;

    private float _magnitude;

    private float curMagnitude;

    private float _time;

    private float curTime;

    private bool _useUnscaledTime;

    private float _maxMagnitudeTime = 0f;

    private float frameTime;

    #region 接口调用

    /// <summary>
    /// While shaking, magnitude and duration only grow: a weaker or shorter request keeps the
    /// current values. Unscaled time, once chosen, stays until the shake ends, and the peak point
    /// is replaced only when the duration is extended.
    /// </summary>
    public void StartShake(float magnitude, float time, float maxMagnitudeTime = 0, bool useUnscaledTime = false)
    {
        bool bBig = curMagnitude < magnitude;

        bool bTime = curTime < time;

        if (bBig)
        {
            curMagnitude = magnitude;
            _magnitude = magnitude;
        }
        if (bTime)
        {
            curTime = time;
            _time = time;
        }

        if (!isShaking || useUnscaledTime)
        {
            _useUnscaledTime = useUnscaledTime;
        }

        if (!isShaking || bTime)
        {
            _maxMagnitudeTime = maxMagnitudeTime;
        }

        isShaking = true;
        // Turning enabled from false to true triggers OnEnable, which captures defaultPos; a shake
        // already running keeps its rest position.
        enabled = true;
    }

    /// <summary>
    /// Puts the transform back, clears the running time and magnitude and stops updating; it does
    /// nothing when no shake is active.
    /// </summary>
    public void Reset()
    {
        if (!isShaking) return;
        transform.position = defaultPos;
        curMagnitude = 0;
        curTime = 0;
        isShaking = false;
        enabled = false;
    }

    #endregion

    void Update()
    {
        float timeScale = _useUnscaledTime ? 1f : Time.timeScale;
        if (curTime < 0)
        {
            transform.position = defaultPos;
            curMagnitude = 0;
            curTime = 0;
            _time = 0;
            _maxMagnitudeTime = 0;
            isShaking = false;
            enabled = false;
        }
        else
        {
            bool isMove = true;
            // With slowed time the transform moves on fewer frames: frameTime drops by timeScale
            // on each skipped frame. At 0.5 the frames run move, skip, skip, move, so one in three
            // moves.
            if (timeScale != 1f)
            {
                if (frameTime > 0)
                {
                    frameTime -= timeScale;
                    isMove = false;
                }
                else
                {
                    frameTime = 1;
                }
            }

            if (isMove)
            {
                // durPer is the elapsed fraction from 0 to 1. With a peak point, magnitude ramps
                // from 0 to full until durPer reaches it, then falls to 0; e.g. peak 0.25 and
                // durPer 0.5 give (0.5 - 0.25) / 0.75 = 1/3 of the fall, so two thirds of full.
                float durPer = 1 - curTime / _time;
                if (_maxMagnitudeTime == 0)
                {
                    curMagnitude = Mathf.Lerp(_magnitude, 0, durPer);
                }
                else if (durPer < _maxMagnitudeTime)
                {
                    curMagnitude = Mathf.Lerp(0, _magnitude, durPer / _maxMagnitudeTime);
                }
                else
                {
                    curMagnitude = Mathf.Lerp(_magnitude, 0, (durPer - _maxMagnitudeTime) / (1 - _maxMagnitudeTime));
                }

                // The offset is taken around defaultPos in X and Y; Z is kept from defaultPos.
                pos = UnityEngine.Random.insideUnitCircle * curMagnitude + (Vector2)defaultPos;
                pos.z = defaultPos.z;
                transform.position = pos;
            }
        }
        // Time drains on skipped frames too, so a shake lasts its duration in scaled seconds, or
        // real seconds when unscaled.
        curTime -= Time.unscaledDeltaTime * timeScale;
    }

    void OnEnable()
    {
        defaultPos = transform.position;
    }
}
