using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// A bet's chip flying from the seat to the pot; when it lands the caller goes on.
/// </summary>
public class AnimBettingChip : MonoBehaviour
{
    public float flyTime = 0.5f;

    public void Init(Vector3 target, Action callback)
    {
        transform.DOLocalMove(target, flyTime).OnComplete(() =>
        {
            callback();
            Destroy(gameObject);
        });
    }
}
