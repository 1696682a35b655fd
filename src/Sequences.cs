/*
 * DOTween sequence demo: rise while rotating, then squash, with a sideways move that spans the
 * whole sequence.
 */
using UnityEngine;
using DG.Tweening;

public class Sequences : MonoBehaviour
{
    public Transform target;

    void Start()
    {
        Sequence s = DOTween.Sequence();
        s.Append(target.DOMoveY(2, 1f));
        s.Join(target.DORotate(new Vector3(0, 135, 0), 1f));
        s.Append(target.DOScaleY(0.2f, 1f));
        // Duration() here is 2 s (1 + 1), so the relative x move of 4 covers both steps.
        s.Insert(0, target.DOMoveX(4, s.Duration()).SetRelative());
        s.SetLoops(4, LoopType.Yoyo);
    }
}
