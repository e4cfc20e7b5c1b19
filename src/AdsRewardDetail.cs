/*
 * Pooled reward object with two modes chosen by RewardType. A Gift drops its RewardSetting rewards
 * as soon as it touches the Ground layer. Any other type acts as a chest that must be struck by
 * the Sword or SwordEffectSkill layers _stack times before it breaks. Both paths show an appear
 * effect, call DropRewards with the stored RewardSetting and recycle the object.
 */
using UnityEngine;

public class AdsRewardDetail : MonoBehaviour
{
    [HideInInspector]
    public RewardSetting RewardSetting;

    public IngameRewardType RewardType;

    [SerializeField]
    int _stack = 3;

    void Start ()
    {
	
	}

    public void ShowGiftReward(IngameRewardType rewardType, RewardSetting rewardSetting)
    {
        RewardSetting = rewardSetting;

        RewardType = rewardType;

        GetComponent<Rigidbody2D>().velocity = new Vector2(0, 6);
    }

    public void Show(RewardSetting rewardSetting)
    {
        RewardSetting = rewardSetting;

        GetComponent<Rigidbody2D>().velocity = new Vector2(0, 6);
    }

    protected virtual void OnCollisionEnter2D(Collision2D coll)
    {
        // Gifts ignore sword hits and chests ignore the ground, so each mode reacts to only one
        // kind of collision.
        if(RewardType == IngameRewardType.Gift)
        {
            if (coll.gameObject.layer == LayerMask.NameToLayer("Ground"))
            {
                EffectManager.Instance.ShowAppearEffect(transform.position);

                DropItemSystem.Instance.DropRewards(transform.position, RewardSetting);

                gameObject.Recycle();
            }
        }
        else
        {
            if (coll.gameObject.layer == LayerMask.NameToLayer("Sword") || coll.gameObject.layer == LayerMask.NameToLayer("SwordEffectSkill"))
            {
                TriggerSword();
            }
        }
    }

    void TriggerSword()
    {
        _stack--;

        EffectManager.Instance.ShowHitEffect(transform.position);

        // Mirrors the blood effect to the side the player faces: a positive x scale gives (1,1,1),
        // otherwise (-1,1,1).
        var dir = PlayerController.Instance.transform.localScale.x > 0 ? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);

        EffectManager.Instance.ShowHitBloodEffect(transform.position, dir);

        // The test is equality, so the break happens only on the hit that brings the count from 1
        // to 0.
        if (_stack == 0)
        {
            GameManager.Instance.ShakeCamera(0);

            EffectManager.Instance.ShowAppearEffect(transform.position);

            DropItemSystem.Instance.DropRewards(transform.position, RewardSetting);

            gameObject.Recycle();

        }
        else
        {
            Debug.Log("Hit Chest");
        }
    }
}
