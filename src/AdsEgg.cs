/*
 * Pooled object that is launched straight up when shown and, on touching anything on the Ground
 * layer, plays an appear effect, drops an in-game reward of its RewardType with CoinValue at its
 * position, and returns itself to the pool.
 */
using UnityEngine;

public class AdsEgg : MonoBehaviour
{
    [HideInInspector]
    public RewardSetting RewardSetting;

    public IngameRewardType RewardType;

    public int CoinValue;

    public void ShowGiftReward(IngameRewardType rewardType, RewardSetting rewardSetting)
    {
        RewardSetting = rewardSetting;

        // Only the vertical velocity is set, so the egg rises at 6 units per second with no
        // sideways drift.
        GetComponent<Rigidbody2D>().velocity = new Vector2(0, 6);
    }

    public void Show(RewardSetting rewardSetting)
    {
        RewardSetting = rewardSetting;

        GetComponent<Rigidbody2D>().velocity = new Vector2(0, 6);
    }

    public void Show(IngameRewardType RewardType)
    {
        this.RewardType = RewardType;

        GetComponent<Rigidbody2D>().velocity = new Vector2(0, 6);
    }

    protected virtual void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            EffectManager.Instance.ShowAppearEffect(transform.position);

            // The drop uses RewardType and CoinValue; the stored RewardSetting is not passed here.
            DropItemSystem.Instance.DropIngameReward(RewardType, transform.position, CoinValue);

            gameObject.Recycle();

        }
    }
}
