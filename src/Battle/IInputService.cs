/*
 * Exposes the current and previous pointer positions and the current touch state.
 */
using UnityEngine;

public interface IInputService
{
    Vector2 CurPos { get; }
    Vector2 LastPos { get; }
    TouchState CurTouchState { get; }
}
