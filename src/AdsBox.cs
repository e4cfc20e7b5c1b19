/*
 * A breakable box that counts sword hits reported by its 2D trigger and, on the hit that brings
 * its counter to zero, requests a rewarded video. Awake puts the Spine animation into a looping
 * idle. OnTriggerEnter2D filters by layer and calls TriggerSword, which either plays a hit
 * reaction or, from the video's first callback, spawns an egg carrying RewardSetting and recycles
 * the box after 0.3 seconds.
 */
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class AdsBox : MonoBehaviour 
{
    [SerializeField]
    private SkeletonAnimation _animation;
    
    [SerializeField]
    private GameObject _eggPrefab;
    
    [Space]
    public RewardSetting RewardSetting;
    
    [SerializeField]
    private int Stack = 3;
    
    private void Awake()
    {
        if (!_animation)
        {
            _animation = transform.GetComponentInChildren<SkeletonAnimation>();
        }

        _animation.loop = true;
        _animation.AnimationName = "Idle";
    }

    private void TriggerSword()
    {
        Stack--;
        EffectManager.Instance.ShowHitEffect(transform.position);
        // The blood effect is mirrored by the player's facing: a positive x scale gives (1,1,1),
        // anything else gives (-1,1,1).
        EffectManager.Instance.ShowHitBloodEffect(transform.position, new Vector3(PlayerController.Instance.transform.localScale.x > 0 ? 1 : -1, 1, 1));
        if (Stack == 0)
        {
            GameManager.Instance.ShakeCamera(0);
            
            //Ads
            Sydelio.Common.Ads.ShowRewardVideo(
                GameManager.Instance.GetCurrentLevelName(),
                () =>
                {
                    // This is the first callback, which also logs true to tracking; the second
                    // callback only logs false, so the box is neither rewarded nor recycled.
                    ShowEgg();
                    StartCoroutine(DestroyMe());
                    Tracking.LogRewardAds(Tracking.AdsType.BonusIngame, true);
                },
                () =>
                {
                    Tracking.LogRewardAds(Tracking.AdsType.BonusIngame, false);
                }, 0f, 0.05f);
            
           
        }
        else
        {
            GameManager.Instance.ShakeCamera(0);
            _animation.loop = false;
            _animation.AnimationName = "Hit";
            // The hit animation is one-shot; once the 0.4 second stretch to a Y scale of 1.2
            // completes, the looping idle is restored.
            transform.DOScaleY(1.2f, 0.4f).OnComplete(() =>
            {
                _animation.loop = true;
                _animation.AnimationName = "Idle";
            });
        }
    }

    private IEnumerator DestroyMe()
    {
        yield return new WaitForSeconds(.3f);
        gameObject.Recycle();
    }

    private void ShowEgg()
    {
        Utilities.Log("Show Egg");
        EffectManager.Instance.ShowAppearEffect(transform.position);
        // The egg appears at the box position and receives the inspector RewardSetting, so every
        // box of the same setup gives the same reward configuration.
        var eggObj = _eggPrefab.Spawn(transform.position);
        var egg = eggObj.GetComponent<AdsEgg>();
        egg.Show(RewardSetting);
    }
     
    private void OnTriggerEnter2D(Collider2D coll)
    {
        // Both the plain sword layer and the sword skill effect layer count as a hit.
        if (coll.gameObject.layer == LayerMask.NameToLayer("Sword") || coll.gameObject.layer == LayerMask.NameToLayer("SwordEffectSkill"))
        {
            TriggerSword();
        }
    }
}
