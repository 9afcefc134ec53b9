using UnityEngine;
using DG.Tweening;

/// <summary>
/// An emoticon or gift effect. A gift flies to its seat (Init) and then shows on it; an emoticon
/// plays where it was put for showTime seconds.
/// </summary>
public class AnimEffectEmot : MonoBehaviour
{
    public float flyTime = 1f;
    public float showTime = 2f;

    bool isFlying;

    void Start()
    {
        if (!isFlying)
        {
            Invoke("DestroySelf", showTime);
        }
    }

    public void Init(Vector3 target, int toPosition, AduQEmotData emot)
    {
        isFlying = true;
        transform.DOLocalMove(target, flyTime).OnComplete(() =>
        {
            AduQSystem.instance.FinishEffectEmot(toPosition, emot);
            DestroySelf();
        });
    }

    void DestroySelf()
    {
        Destroy(gameObject);
    }
}
