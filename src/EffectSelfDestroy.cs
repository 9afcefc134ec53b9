using System;
using UnityEngine;

/// <summary>
/// An effect that plays for lifeTime seconds, tells its caller and goes away.
/// </summary>
public class EffectSelfDestroy : MonoBehaviour
{
    public float lifeTime = 2f;

    Action finishCallback;

    public void Init(Action callback)
    {
        finishCallback = callback;
        Invoke("Finish", lifeTime);
    }

    void Finish()
    {
        if (finishCallback != null)
        {
            finishCallback();
        }
        Destroy(gameObject);
    }
}
