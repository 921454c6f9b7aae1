/*
 * Static tutorial step marking a line that cannot be cut: Link aims a dotted line from the start
 * point toward the end, sizes it to their distance, puts a red marker halfway and shows a yellow
 * hint at the left edge.
 */
using UnityEngine;
using FlyMyCppForUnity;

public class TutorialRedLineView : ABSTutorialView
{
    public SpriteRenderer _SpriteRed;

    public SpriteRenderer _SpriteDotLine;

    #region ABSTutorialView 

    public override void Link(Entitas.IEntity entity, Entitas.IContext context)
    {

        base.Link(entity, context);

        TutorialInfo info = _entity.tutorialStep.Info;

        Vector3 from = new Vector3(info.GetFloatParam("fromX"), info.GetFloatParam("fromY"));
        Vector3 to = new Vector3(info.GetFloatParam("toX"), info.GetFloatParam("toY"));

        transform.SetPositionX(from.x);
        transform.SetPositionY(from.y);

        Vector3 middle = (from - to).normalized * 0.5f;

        Vector3 _from = from + middle;
        Vector3 _to = to - middle;

        _SpriteDotLine.transform.localRotation = Quaternion.Euler(0, 0, iSlash.SlashMath.Angle2D(1, 0, _from.x - _to.x, _from.y - _to.y) + 180);
        float dis = Vector2.Distance(from, to);
        _SpriteDotLine.size = new Vector2(dis, _SpriteDotLine.size.y);

        Vector3 _middle = to - from;
        // Half of to - from, taken relative to the view placed at from.
        _SpriteRed.transform.localPosition = new Vector2(_middle.x / 2, _middle.y / 2);

        SetText("Guide_CantSlice", false, new Vector2(0.3f, 0f), Color.yellow);
    }


    #endregion

    #region ABSTutorialView

    /// <summary>
    /// Every operation is ignored, so this step is not advanced from here.
    /// </summary>
    public override void OnTutorialNotify(GameEntity entity, TutorialOperation Operation, object param)
    {

    }

    #endregion
}
