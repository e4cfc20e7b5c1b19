/*
 * Hands its GameObject to gameObject.Recycle timeToDestroy seconds after Start when RunWhenStart
 * is set; otherwise destroyMe must be called directly.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {
    public float timeToDestroy = 0.5f;
    public bool RunWhenStart = true;
    void Start()
    {
        if (RunWhenStart)
        {
            Invoke("destroyMe", timeToDestroy);
        }
    }
    void Update()
    {

    }

    public void destroyMe()
    {
        gameObject.Recycle();
    }
}
