/*
 * A reward stand that pops up a dialog when a character-layer collider enters its trigger and
 * offers a random reward in exchange for a rewarded video. On entry, if a video is available,
 * UpdateReward rolls the reward once from the player's HP percent and fills the sprite and text;
 * otherwise the unavailable panel is shown. Update turns a mouse press over the claim button's
 * collider into OnClickClaimReward. The video's first callback spawns the reward through
 * MakeReward and DestroyMe hides the stand and recycles it. _rewardType and _coinValue carry the
 * rolled reward from UpdateReward to MakeReward.
 */
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using TMPro;
using UnityEngine;

public class AdsDialog : MonoBehaviour 
{
    [SerializeField]
    private SkeletonAnimation _animation;
    [SerializeField]
    private GameObject _rewardPrefab;
    [SerializeField]
    private GameObject _dialogObject;
    [SerializeField]
    private GameObject _blinkEffect;
    [SerializeField]
    private SpriteRenderer _sprReward;
    [SerializeField]
    private TextMeshPro _detailReward;
    [SerializeField]
    private GameObject _btnClaim;
    [SerializeField]
    private GameObject _showReward;
    [SerializeField]
    private GameObject _hideReward;
    /// <summary>
    /// Taken in Awake from the claim button's BoxCollider2D and used only for click hit-testing.
    /// </summary>
    private Collider2D _collider;
    [SerializeField]
    private int _rewardCoin;
    [SerializeField]
    private int _rewardWoodenBox;
    [SerializeField]
    private int _rewardIronBox;
    /// <summary>
    /// Coin amount rolled by GetCoinValue, shown in the dialog and copied onto the spawned egg.
    /// </summary>
    [SerializeField]
    private int _coinValue;
    [SerializeField]
    private Sprite _imgCoin;
    [SerializeField]
    private Sprite _imgChest1;
    [SerializeField]
    private Sprite _imgChest2;
    [SerializeField]
    private Sprite _imgHPPotion;
    [SerializeField]
    private IngameRewardType _rewardType;
    /// <summary>
    /// Set on the first roll so later entries into the trigger keep showing the same reward instead
    /// of rolling again.
    /// </summary>
    private bool _updatedReward;
    [Space]
    public RewardSetting RewardSetting;
    /// <summary>
    /// Bounds for CoinValue; both are inclusive and the result is scaled by ten.
    /// </summary>
    [SerializeField]
    private int _coinMinValue;
    [SerializeField]
    private int _coinMaxValue;
    
    private void Awake()
    {
        if (!_animation)
        {
            _animation = transform.GetComponentInChildren<SkeletonAnimation>();
        }

        if (_animation)
        {
            _animation.loop = true;
            _animation.AnimationName = "Idle_Box";
            _animation.gameObject.GetComponent<MeshRenderer>().enabled = true;
        }

        // The claim button needs a BoxCollider2D, since Update tests clicks against this collider.
        _collider = _btnClaim.GetComponent<BoxCollider2D>();
        _blinkEffect.SetActive(false);
    }

    private void Start()
    {
        _dialogObject.SetActive(false);
    }
    
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // The press is converted to a world point from the main camera and tested with
            // OverlapPoint, so no physics raycast or UI event system is involved.
            var ray = (Vector2) Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (_collider.OverlapPoint(ray))
            {
                OnClickClaimReward();
            }
        }
    }
    
    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.layer != LayerMask.NameToLayer("Character")) return;
        _dialogObject.SetActive(true);
        // The reward is rolled only while a video is available; otherwise the hide panel is shown
        // and the stored roll stays untouched.
        if (Sydelio.Common.Ads.HasRewardVideo())
        {
            if (!_updatedReward)
            {
                UpdateReward();
            }
            _showReward.SetActive(true);
            _hideReward.SetActive(false);
        }
        else
        {
            _showReward.SetActive(false);
            _hideReward.SetActive(true);
        }
        // Pops in from zero to full scale over 0.3 seconds with an OutBack overshoot of 3.
        _dialogObject.transform.localScale = Vector3.zero;
        _dialogObject.transform.DOScale(Vector3.one, .3f).SetEase(Ease.OutBack, 3f);
    }

    private void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.gameObject.layer != LayerMask.NameToLayer("Character")) return;
        // Shrinks linearly over 0.2 seconds and only deactivates the dialog when the tween
        // completes.
        _dialogObject.transform.DOScale(Vector3.zero, .2f).SetEase(Ease.Linear).OnComplete(()=> 
        { 
            _dialogObject.SetActive(false);
        });
    }

    private void ShowRewardResult()
    {
        
        Utilities.Log("Show Egg");
        EffectManager.Instance.ShowAppearEffect(transform.position);
        
        // Coin rewards go through the reward prefab under the drop items transform, while chests
        // come from the global prefab cache under this object's parent.
        switch (_rewardType)
        {
            case IngameRewardType.Coin:
                var egg = _rewardPrefab.Spawn(GameManager.Instance.DropItemsTran, transform.position);
                var adsEgg = egg.GetComponent<AdsEgg>();
                adsEgg.Show(RewardSetting);
                adsEgg.CoinValue = _coinValue;
                break;
            case IngameRewardType.WoodenBox:
                Global.Instance.PrefabCache.WoodChest.Spawn(transform.parent, transform.position);
                break;
            case IngameRewardType.IronBox:
                Global.Instance.PrefabCache.IronChest.Spawn(transform.parent, transform.position);
                break;
        }
    }

    private void MakeReward()
    {
        var egg = _rewardPrefab.Spawn(GameManager.Instance.DropItemsTran, transform.position);
        var adsEgg = egg.GetComponent<AdsEgg>();
        // The coin value must be copied after Show so the egg carries the amount that was
        // displayed; every other type, including HPPotion, is passed straight to Show.
        if (_rewardType == IngameRewardType.Coin)
        {
            adsEgg.Show(IngameRewardType.Coin);
            adsEgg.CoinValue = _coinValue;
        }
        else
        {
            adsEgg.Show(_rewardType);
        }
    }
    
    private void UpdateReward()
    {
        _updatedReward = true;
        var hpPercent = PlayerController.Instance.GetHPPercent();
        var slot = UnityEngine.Random.Range(0, 100);
        // At 20 percent HP or less the reward is always an HP potion, whatever slot was rolled.
        if (hpPercent <= 20f)
        {
            _sprReward.sprite = _imgHPPotion;
            _rewardType = IngameRewardType.HPPotion;
            _sprReward.transform.localScale = new Vector3(1, 1, 1);
            _detailReward.enabled = false;
        }
        else if(hpPercent <= 50f)
        {
            // Between 20 and 50 percent HP: slot 0-49 gives a potion (50%), 50-74 coins (25%),
            // 75-99 a chest (25%).
            if (slot < 50)
            {
                _sprReward.sprite = _imgHPPotion;
                _rewardType = IngameRewardType.HPPotion;
                _sprReward.transform.localScale = new Vector3(1f, 1f, 1);
                _detailReward.enabled = false;
            }
            else if(slot < 75)
            {
                _rewardType = IngameRewardType.Coin;
                _coinValue = GetCoinValue();
                _sprReward.sprite = _imgCoin;
                _sprReward.transform.localScale = new Vector3(1.5f, 1.5f, 1);
                _detailReward.text = _coinValue.ToString();
                _detailReward.enabled = true;
            }
            else
            {
                // Range(0, 3) yields 0, 1 or 2, so a chest is iron one time in three and wooden
                // otherwise.
                _rewardType = UnityEngine.Random.Range(0, 3) == 0 ? IngameRewardType.IronBox : IngameRewardType.WoodenBox;
                _sprReward.sprite = _rewardType == IngameRewardType.WoodenBox ? _imgChest1 : _imgChest2;
                _sprReward.transform.localScale = new Vector3(1.5f, 1.5f, 1);
                _detailReward.text = _rewardType == IngameRewardType.WoodenBox ? "Wooden Chest" : "Iron Chest" ;
                _detailReward.enabled = true;
            }
        }
        else
        {
            // Above 50 percent HP potions are never offered: slot 0-49 gives coins and 50-99 a
            // chest.
            if (slot < 50)
            {
                _rewardType = IngameRewardType.Coin;
                _coinValue = GetCoinValue();
                _sprReward.sprite = _imgCoin;
                _sprReward.transform.localScale = new Vector3(1.5f, 1.5f, 1);
                _detailReward.text = _coinValue.ToString();
                _detailReward.enabled = true;
            }
            else
            {
                _rewardType = UnityEngine.Random.Range(0, 3) == 0 ? IngameRewardType.IronBox : IngameRewardType.WoodenBox;
                _sprReward.transform.localScale = new Vector3(1.5f, 1.5f, 1);
                _sprReward.sprite = _rewardType == IngameRewardType.WoodenBox ? _imgChest1 : _imgChest2;
                _detailReward.text = _rewardType == IngameRewardType.WoodenBox ? "Wooden Chest" : "Iron Chest" ;
                _detailReward.enabled = true;
            }
        }
    }

    private int GetCoinValue()
    {
        // Slot 0-19 gives 100 coins (20%), 20-59 gives 120 (40%), 60-89 gives 150 (30%) and 90-99
        // gives 200 (10%).
        int slot = UnityEngine.Random.Range (0, 100);
        if (slot < 20)
        {
            return 100;
        }
        if (slot < 60)
        {
            return 120;
        }

        return slot < 90 ? 150 : 200;
    }
    
    private void OnClickClaimReward()
    {
        Sydelio.Common.Ads.ShowRewardVideo(
            GameManager.Instance.GetCurrentLevelName(),
            () =>
            {
                // First callback: the reward is spawned, the stand is recycled and true is logged;
                // the second callback only logs false, leaving the stand usable.
                EffectManager.Instance.ShowAppearEffect(transform.position);
                MakeReward();
                StartCoroutine(DestroyMe());
                Tracking.LogRewardAds(Tracking.AdsType.BonusIngame, true);
            },
            () =>
            {
                Tracking.LogRewardAds(Tracking.AdsType.BonusIngame, false);
            }, 0f, 0.05f);
    }

    private IEnumerator DestroyMe()
    {
        // Hides the Spine mesh and dialog and shows the blink effect for 0.2 seconds before the
        // object is recycled.
        _animation.gameObject.GetComponent<MeshRenderer>().enabled = false;
        _dialogObject.SetActive(false);
        _blinkEffect.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        gameObject.Recycle();
    }

    public int CoinValue()
    {
        // The integer Range excludes its upper bound, hence the +1: min 5 and max 10 give 5 to 10,
        // times ten, 50 to 100; if min is not below max, max is returned unscaled.
        return _coinMinValue >= _coinMaxValue ? _coinMaxValue : UnityEngine.Random.Range(_coinMinValue, _coinMaxValue + 1) * 10;
    }
}
