/*
 * Fades this sprite out while a Character-layer object is inside its 2D trigger and back in when
 * it leaves, tweening the material's alpha over fadeTime with DOTween.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class AutoHideGround : MonoBehaviour
{
    [SerializeField]
    private float fadeTime = 0.5f;

    private Material _spriteMat;

    private void Awake()
    {
        _spriteMat = GetComponent<SpriteRenderer>().material;
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.layer != LayerMask.NameToLayer("Character"))
        {
            return;
        }

        // Stops any running fade first, so a fade-in still in progress does not fight this
        // fade-out.
        _spriteMat.DOKill();
        _spriteMat.DOFade(0, fadeTime).OnComplete(()=>{});
    }
    
    private void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.gameObject.layer != LayerMask.NameToLayer("Character"))
        {
            return;
        }

        _spriteMat.DOKill();
        _spriteMat.DOFade(1, fadeTime).OnComplete(()=>{});
    }
}
