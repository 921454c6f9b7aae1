using UnityEngine;
using HedgehogTeam.EasyTouch;

public partial class InputServerice
{
    #region 初始化

    /// <summary>
    /// The first finger down is tracked until it lifts; other fingers are ignored meanwhile.
    /// </summary>
    private void OnTouchStart(Gesture gesture)
    {
        if (_fingerIndex != -1)
        {
            return;
        }
        _fingerIndex = gesture.fingerIndex;
        _curTouchPosition = ToWorld(gesture.position);
        _lastTouchPosition = _curTouchPosition;
        _curTouchState = TouchState.TouchDown;
    }

    /// <summary>
    /// Raised every frame the finger stays down; the previous position becomes the last one.
    /// </summary>
    private void OnTouchDown(Gesture gesture)
    {
        if (_fingerIndex != gesture.fingerIndex)
        {
            return;
        }
        _lastTouchPosition = _curTouchPosition;
        _curTouchPosition = ToWorld(gesture.position);
        _curTouchState = TouchState.TouchDown;
    }

    #endregion

    /// <summary>
    /// Maps a screen position onto the z = 0 plane the battle is laid out on.
    /// </summary>
    private Vector2 ToWorld(Vector2 screenPosition)
    {
        Camera camera = Camera.main;
        return camera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, -camera.transform.position.z));
    }
}
