/*
 * Places a flash sprite over the segment between two points: at the midpoint, rotated to the
 * segment, and scaled by its length within set limits. It then shrinks the sprite to zero over
 * 0.3s and deactivates it, which marks it free for reuse by its pool.
 */
using DG.Tweening;
using UnityEngine;
using iSlash;

public class FlashLine : MonoBehaviour {

    protected float _angle;
    protected Vector2 _scale = Vector2.one;

    public Vector2 MinScale = new Vector2 (0.5f, 0.5f);
    /// <summary>
    /// A component of 0 or less means that axis has no upper limit.
    /// </summary>
    public Vector2 MaxScale = new Vector2 (0, 0);
    public Vector2 ScaleFacor = new Vector2 (0.85f, 0.85f);

    /// <summary>
    /// 闪光的特效
    /// </summary>
    /// <param name="point1">点1</param>
    /// <param name="point2">点2.</param>
    public void Show (Vector2 point1, Vector2 point2)
    {
        float aDistance = Vector2.Distance (point1, point2);
        _angle = SlashMath.Angle2D (1, 0, point1.x - point2.x, point1.y - point2.y);
        // Example with factor 0.85: distance 4 gives 3.4; distance 0.4 gives 0.34, raised to
        // MinScale 0.5. With MaxScale.x 2, the 3.4 is cut to 2.
        _scale.x = Mathf.Max (MinScale.x, aDistance * ScaleFacor.x);
        _scale.y = Mathf.Max (MinScale.y, aDistance * ScaleFacor.y);
        
        if (MaxScale.x > 0)
        {
            _scale.x = Mathf.Min(_scale.x, MaxScale.x);
        }
        if (MaxScale.y > 0)
        {
            _scale.y = Mathf.Min(_scale.y, MaxScale.y);
        }

        gameObject.transform.position = GetPosition (point1, point2);
        gameObject.transform.eulerAngles = new Vector3 (0, 0, _angle);
        gameObject.transform.localScale = new Vector3(_scale.x,_scale.y,1f);
        
        PlayAnimation();
    }

    protected Vector3 GetPosition (Vector2 point1, Vector2 point2)
    {
        // Midpoint of the two points, at a fixed z of -3.
        return new Vector3 ((point1.x+point2.x)*0.5f,(point1.y+point2.y)*0.5f,-3f);
    }

    private  void PlayAnimation()
    {
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(gameObject.transform.DOScale((new Vector3(0f,0f,1)), 0.3f));
        mySequence.onComplete = OnAnimationDidFinish;
        mySequence.Play();
    }

    private void OnAnimationDidFinish()
    {
        // Being inactive is what lets LineCompView's Get methods hand this line out again.
        gameObject.SetActive(false);
    }

}
