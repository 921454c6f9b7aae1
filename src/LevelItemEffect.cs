/*
 * Plays an item pickup effect: the Animation component starts on Start. When OnEffectDone runs
 * without a target, it fires the callback and destroys the object. With a target, it moves toward
 * the target and shrinks to nothing, then fires the callback and destroys itself. SetItemInfo and
 * SetTargetPosition must be called before OnEffectDone.
 */
using DG.Tweening;
using UnityEngine;

public class LevelItemEffect : MonoBehaviour {
    public int itemID;
    public delegate void Callback();

    private Callback callback;
    private Animation _animation;

    private Vector3 target = Vector3.zero;

    private void Start() {
        _animation = GetComponent<Animation>();
        _animation.Play();
    }

    public void OnEffectDone() {
        // Vector3.zero means no target, so a target exactly at the origin also takes this path.
        if (target == Vector3.zero) {
            if (callback != null) {
                callback();
            }
            Destroy(gameObject);
            return;
        }
        // InverseTransformVector converts a direction and ignores the parent's position. The
        // result is divided by 2.2.
        Vector3 localPos = this.transform.parent.transform.InverseTransformVector(target) / 2.2f;

        //play and move
        Sequence sequence = DOTween.Sequence();
        // Uses unscaled time, so the sequence still plays while Time.timeScale is 0.
        sequence.SetUpdate(true);
        var tweenMove = transform.DOLocalMove(localPos, 0.5f);
        var tweenScale = transform.DOScale(0, 0.4f);
        sequence.Join(tweenMove);
        sequence.Join(tweenScale);
        sequence.SetAutoKill(true).OnComplete(() => {
            if (callback != null) {
                callback();
            }
            Destroy(gameObject);
        });

    }

    public void SetItemInfo(int itemID, Callback callback) {
        this.itemID = itemID;
        this.callback = callback;
    }

    public void SetTargetPosition(Vector3 vec) {
        this.target = vec;

    }

}
