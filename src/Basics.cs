/*
 * Demo that moves two transforms back and forth forever with DOTween: once through DOMove, once
 * through a generic getter and setter.
 */
using UnityEngine;
using DG.Tweening;

public class Basics : MonoBehaviour
{
    public Transform cubeA;
    public Transform cubeB;

    void Start()
    {
        DOTween.Init(recycleAllByDefault: false, useSafeMode: true, logBehaviour: LogBehaviour.ErrorsOnly);

        // SetRelative makes the target an offset; -1 loops forever and Yoyo reverses each pass.
        cubeA.DOMove(new Vector3(-2, 2, 0), 1f).SetRelative().SetLoops(-1, LoopType.Yoyo);
        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1f).SetRelative().SetLoops(-1, LoopType.Yoyo);
    }
}
