/*
 * Fades the alpha of an Image and/or a SpriteRenderer on the same object back and forth a set
 * number of times with DOTween. The settings come from the inspector or from AssignVariable, which
 * has to run before OnFade for its values to be used. Awake caches both components, and OnFade
 * builds a separate sequence for each one present, so if both exist they animate at the same time.
 * Each round adds two fades, and one extra fade may follow the last round, depending on
 * fadeOutFirst and fadeOutLast.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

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
    /// <summary>
    /// Either component may be missing, and OnFade checks each one before using it.
    /// </summary>
    private void Awake()
    {
        img = GetComponent<Image>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
    /// <summary>
    /// Overwrites the inspector values; by default the fade starts with a fade-in and ends on a
    /// fade-out.
    /// </summary>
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
            // The fades of the loop are appended to one sequence, so each runs after the previous one.
            Sequence seq = DOTween.Sequence();
            // When times is zero or negative, no fades are appended and the sequence is empty.
            for (int i = 0; i < times; i++)
            {
                if (fadeOutFirst)
                {
                    seq.Append(img.DOFade(0, timeFadeOut).SetEase(ease));
                    seq.Append(img.DOFade(1, timeFadeIn).SetEase(ease));
                    // The final fade-out is appended once, after the last fade-in.
                    if(fadeOutLast && i == times - 1) seq.Append(img.DOFade(0, timeFadeOut).SetEase(ease));
                }
                else
                {
                    // When fading in first, each round goes to full alpha and then to zero. With
                    // times 2 and fadeOutLast true, the result is 1, 0, 1, 0, so the object ends
                    // hidden.
                    seq.Append(img.DOFade(1, timeFadeOut).SetEase(ease));
                    seq.Append(img.DOFade(0, timeFadeIn).SetEase(ease));
                    // The closing fade back to full alpha is added only when fadeOutLast is false,
                    // so the object ends visible: 1, 0, 1, 0, 1 for times 2.
                    if(!fadeOutLast && i == times - 1) seq.Append(img.DOFade(1, timeFadeOut).SetEase(ease));
                }
            }
            
        }
        // Same steps as the Image branch, applied to the SpriteRenderer's color alpha.
        if (spriteRenderer)
        {
            Sequence seq = DOTween.Sequence();
            for (int i = 0; i < times; i++)
            {
                if (fadeOutFirst)
                {
                    seq.Append(spriteRenderer.DOFade(0, timeFadeOut).SetEase(ease));
                    seq.Append(spriteRenderer.DOFade(1, timeFadeIn).SetEase(ease));
                    if(fadeOutLast && i == times - 1) seq.Append(spriteRenderer.DOFade(0, timeFadeOut).SetEase(ease));
                }
                else
                {
                    seq.Append(spriteRenderer.DOFade(1, timeFadeOut).SetEase(ease));
                    seq.Append(spriteRenderer.DOFade(0, timeFadeIn).SetEase(ease));
                    if(!fadeOutLast && i == times - 1) seq.Append(spriteRenderer.DOFade(1, timeFadeOut).SetEase(ease));
                }
            }
        }
    }
}
