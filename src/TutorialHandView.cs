/*
 * Tutorial step showing a hand sliding along a dotted line between two points. Link reads speed
 * and end points from the step parameters, places the view at the start, aims the line and shows a
 * green hint at the right edge; Update moves the hand toward the end on each running frame and
 * sends it back to the start when it arrives, stretching the line behind it. A slash notification
 * marks the step to advance.
 */
using UnityEngine;
using FlyMyCppForUnity;

public class TutorialHandView :　ABSTutorialView
{
    public SpriteRenderer _SpriteHand;

    public SpriteRenderer _SpriteDotLine;

    float speed;

    Vector2 from;
    Vector2 to;

    #region ABSTutorialView

    public override void Link(Entitas.IEntity entity, Entitas.IContext context)
    {
        base.Link(entity, context);

        TutorialInfo info = _entity.tutorialStep.Info;

        speed = info.GetFloatParam("speed");
        from = new Vector3(info.GetFloatParam("fromX"), info.GetFloatParam("fromY"));
        to = new Vector3(info.GetFloatParam("toX"), info.GetFloatParam("toY"));

        transform.SetPositionX(from.x);
        transform.SetPositionY(from.y);

        // Both ends are pushed out by half a unit along the line, keeping the direction of from -
        // to, so the angle depends only on that direction.
        Vector2 middle = (from - to).normalized * 0.5f;

        Vector2 _from  = from + middle;
        Vector2 _to = to - middle;

        _SpriteDotLine.transform.localRotation = Quaternion.Euler(0, 0, iSlash.SlashMath.Angle2D(1, 0, _from.x - _to.x, _from.y - _to.y) + 180);
        SetText("Guide_CanSlice", true, new Vector2(info.GetFloatParam("text_offsetx"), info.GetFloatParam("text_offsety")), Color.green);
    }
    #endregion

    #region 
    void Update()
    {
        if (Contexts.sharedInstance.gameInfo.stateInfo.State != BattleState.Battle_Running)
        {
            return;
        }


        // The step is timeScale times speed per frame, not per second, so the hand's speed follows
        // the frame rate.
        Vector2 point = Vector2.MoveTowards(_SpriteHand.transform.position, to, Services.Singleton.TimeService.GetTimeSpeed() * speed);
        _SpriteHand.transform.position = point == to ? from : point;

        float dis = Vector2.Distance(from, _SpriteHand.transform.position);
        _SpriteDotLine.size = new Vector2(dis, _SpriteDotLine.size.y);
    }

    #endregion

    #region ABSTutorialView

    public override void OnTutorialNotify(GameEntity entity, TutorialOperation Operation, object param)
    {
        if (Operation == TutorialOperation.SLASH)
        { 
            // Any slash advances the step; param is not checked.
            _entity.isTutorialNext = true;
        }
    }
    #endregion

}
