using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades an Image and/or a SpriteRenderer on the same object in and out a set number of times.
/// </summary>
public class FadeAnimComponent : MonoBehaviour
{
    [SerializeField]
    private Ease ease;
    [SerializeField]
    private float timeFadeOut;
    [SerializeField]
    private float timeFadeIn;
    [SerializeField]
    private int times;    //so lan fade
    [SerializeField]
    private bool fadeOutFirst; //xet fade in hay out truoc
    [SerializeField]
    private bool fadeOutLast; //kt du the nao thi fade out cuoi cung
    Image img;
    SpriteRenderer spriteRenderer;
    private void Awake()
    {
        img = GetComponent<Image>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
    public void AssignVariable(Ease ease, float timeOut, float timeIn, int times, bool fadeOutFirst = false, bool fadeOutLast =true)
    {
        this.ease = ease;
        this.timeFadeOut = timeOut;
        this.timeFadeIn = timeIn;
        this.times = times;
        this.fadeOutFirst = fadeOutFirst;
        this.fadeOutLast = fadeOutLast;
    }
    public void OnFade()
    {
        if (img)
        {
            // All tweens of the loop start in the same frame, so later fades on the image compete
            // with earlier ones rather than running after them.
            for (int i = 0; i < times; i++)
            {
                if (fadeOutFirst)
                {
                    img.DOFade(0, timeFadeOut).SetEase(ease).OnComplete(() =>
                    {
                        img.DOFade(1, timeFadeIn).SetEase(ease);
                    });
                    // The final fade-out is queued at once, beside the first fade-out, not after
                    // the fade-in.
                    if(fadeOutLast) img.DOFade(0, timeFadeOut).SetEase(ease);
                }
                else
                {
                    img.DOFade(1, timeFadeOut).SetEase(ease).OnComplete(() =>
                    {
                        img.DOFade(0, timeFadeIn).SetEase(ease);
                    });
                    if(!fadeOutLast) img.DOFade(1, timeFadeOut).SetEase(ease);
                }
            }
            
        }
        if (spriteRenderer)
        {
            for (int i = 0; i < times; i++)
            {
                if (fadeOutFirst)
                {
                    spriteRenderer.DOFade(0, timeFadeOut).SetEase(ease).OnComplete(() =>
                    {
                        spriteRenderer.DOFade(1, timeFadeIn).SetEase(ease);
                    });
                    if(fadeOutLast) spriteRenderer.DOFade(0, timeFadeOut).SetEase(ease);
                }
                else
                {
                    spriteRenderer.DOFade(1, timeFadeOut).SetEase(ease).OnComplete(() =>
                    {
                        spriteRenderer.DOFade(0, timeFadeIn).SetEase(ease);
                    });
                    if(!fadeOutLast) spriteRenderer.DOFade(1, timeFadeOut).SetEase(ease);
                }
            }
        }
    }
}
