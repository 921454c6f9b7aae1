/*
 * Tracks one finger's touch through EasyTouch events during a battle. Handlers are attached only
 * while the battle runs: OnStateInfo attaches them on Battle_Running and detaches them on init,
 * pause and pre-end, and Destroy detaches them for good. Clear resets the stored positions to
 * (10000, 10000), the state to TouchUp and the finger to none, and callers read position and state
 * through the properties.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

public partial class InputServerice : AbsService, IInputService
{

    /// <summary>
    /// Starts detached with cleared data; handlers attach only at the first Battle_Running state.
    /// </summary>
    public InputServerice()
    {
        isEnable = false;
        Clear();
    } 

    #region 数据

    private Vector2 _lastTouchPosition;

    private Vector2 _curTouchPosition;

    private TouchState _curTouchState;

    /// <summary>
    /// -1 means no finger is tracked.
    /// </summary>
    private int _fingerIndex = -1;

    private bool isEnable = false;

    public Vector2 CurPos
    {
        get { return _curTouchPosition; }
    }

    public Vector2 LastPos
    {
        get { return _lastTouchPosition; }
    }

    public TouchState CurTouchState
    {
        get { return _curTouchState; }
    }

    #endregion

    private void Update()
    {

    }

    #region 初始化

    /// <summary>
    /// A release of any other finger is ignored, so a second finger lifting does not reset the
    /// tracked touch.
    /// </summary>
    private void OnTouchUp(Gesture gesture)
    {
        if (_fingerIndex == gesture.fingerIndex)
        {
            Clear();
        }
    }

    #endregion

    #region 功能

    private void Clear()
    {
        // These coordinates mark that no touch is held.
        _lastTouchPosition = new Vector2(10000, 10000);
        _curTouchPosition = new Vector2(10000, 10000);
        _curTouchState = TouchState.TouchUp;
        _fingerIndex = -1;
    }  

    /// <summary>
    /// The isEnable guard keeps each handler from being added twice; without it a repeated Running
    /// state would call every touch handler twice.
    /// </summary>
    private void enable()
    {
        if (isEnable) return;
        Clear();
        EasyTouch.On_TouchStart += OnTouchStart;
        EasyTouch.On_TouchDown += OnTouchDown;
        EasyTouch.On_TouchUp += OnTouchUp;
        isEnable = true;
    }

    /// <summary>
    /// Clears after detaching, so positions read after a pause or pre-end show no touch.
    /// </summary>
    private void disenable()
    {
        if (!isEnable) return;
        EasyTouch.On_TouchStart -= OnTouchStart;
        EasyTouch.On_TouchDown -= OnTouchDown;
        EasyTouch.On_TouchUp -= OnTouchUp;
        isEnable = false;
        Clear();
    }

    #endregion

    public override void OnStateInfo(BattleState State)
    {
        base.OnStateInfo(State);
        switch (State)
        {
            case BattleState.Battle_Init:
                // Handlers still attached from an earlier run are detached, so a later enable
                // attaches them once.
                disenable();
                break;
            case BattleState.Battle_Running:
                enable();
                break;
            case BattleState.Battle_Pause:
                disenable();
                break;
            case BattleState.Battle_PreEnd:
                disenable();
                break;
        }
    }

    public override void Destroy()
    {
        disenable();
    }
}
