/*
 * Value type holding a tip's start and end points and its TipsType display mode.
 */
using UnityEngine;

public struct TipsInfo
{
    public Vector2 Start;
    public Vector2 End;
    public TipsType ShowType;

    public TipsInfo(Vector2 start, Vector2 end, TipsType showType)
    {
        Start = start;
        End = end;
        ShowType = showType;
    }
}
