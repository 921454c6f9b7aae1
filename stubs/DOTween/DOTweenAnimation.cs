// Stands in for DOTween's DOTweenAnimation component: a clip with an id and a duration, set by the
// prefab, that plays for that long (animating nothing visible) and then fires onComplete.
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public string id = "";
        public float duration = 1f;
        public bool isIndependentUpdate;
        public UnityEvent onComplete = new UnityEvent();

        Tween tween;

        Tween Clip()
        {
            if (tween == null || tween.killed)
            {
                float t = 0;
                tween = DOTween.To(() => t, v => t = v, 1f, duration).SetEase(Ease.Linear)
                    .SetAutoKill(false).SetUpdate(isIndependentUpdate).SetTarget(this)
                    .OnComplete(() => onComplete.Invoke());
                tween.playing = false;
            }
            return tween;
        }

        public void DOPlay() { Clip().Play(); }

        public void DOPlayById(string id) { if (id == this.id) DOPlay(); }

        public void DORestartById(string id) { if (id == this.id) { Clip().Rewind(); tween.Play(); } }

        public void DORewind() { if (tween != null && !tween.killed) tween.Rewind(); }
    }
}
