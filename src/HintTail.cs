using System;
using Alpha;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Pooled effect that flies to a target and then goes back to the pool.
/// </summary>
public class HintTail : APRecycleItem
{
    private RectTransform _rt;

    public RectTransform RT
    {
        get
        {
            if (_rt == null)
                _rt = GetComponent<RectTransform>();
            return _rt;
        }
    }

    public void Shoot(Vector3 target, Action onArrive, Action onComplete)
    {
        RT.DOMove(target, 0.5f).SetEase(Ease.InQuad).OnComplete(() =>
        {
            if (onArrive != null)
                onArrive();
            if (onComplete != null)
                onComplete();

            APPool.Abandon(this);
        });
    }
}
