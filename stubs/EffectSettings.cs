// Stand-in for the visual-effects package that OnStartSendCollision talks to.
using System;
using UnityEngine;

public class EffectSettings : MonoBehaviour
{
    public event EventHandler<CollisionInfo> CollisionEnter;

    public void OnCollisionHandler(CollisionInfo info)
    {
        CollisionEnter?.Invoke(this, info);
    }
}

public class CollisionInfo : EventArgs
{
}
