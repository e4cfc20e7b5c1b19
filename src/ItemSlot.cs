
/*
 * One drop-item badge. OnShow adds to a running count, refreshes background, icon and text, and
 * restarts a two-second tween whose completion calls OnHide. OnHide clears the count and id,
 * disables the visuals and asks ItemCollector.instance to re-check, so that instance must exist
 * before any slot hides.
 */
using DG.Tweening;

using Sydelio.Common;



using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class ItemSlot : MonoBehaviour {
    [SerializeField] private Image ImageBg;
    [SerializeField] private Image ImageItem;
    [SerializeField] private TextMeshProUGUI TextCount;
    [SerializeField] private Sprite SItemBG;
    [SerializeField] private Sprite CommonItemBG;
    /// <summary>
    /// ItemCollector reads these to choose slots; matIdShowing is empty whenever the slot is idle.
    /// </summary>
    public bool isShowing = false;
    public string matIdShowing = string.Empty;
    int countCurrent = 0;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    public void OnShow(MaterialInfor item , int count)
    {
        // Without complete, the pending OnComplete is dropped, so the running count is kept and
        // the new amount is added to it.
        transform.DOKill(false);
        

        gameObject.SetActive(true);
        isShowing = true;
        matIdShowing = item.Id;
        // Type S gets the special background and every other type gets the common one.
        ImageBg.sprite = item.MatType == MaterialType.S ? SItemBG : CommonItemBG;
        countCurrent += count;
        TextCount.text = string.Format("x{0}", countCurrent);
        ImageItem.sprite = Global.Instance.SpriteCache.GetDropItemIcon(item.Id);
        ImageItem.SetNativeSize();
        ImageBg.enabled = true;
        ImageItem.enabled = true;
        TextCount.enabled = true;


        // The tween's completion, two seconds after the latest OnShow, hides the slot; each OnShow
        // kills and restarts it.
        transform.DOScaleZ(1f, 2f).OnComplete(() =>
        {
            OnHide();
        });

    }
    public void OnHide(bool hideAll = false)
    {

        // hideAll deactivates the whole object and resets state, but it neither disables the
        // visuals nor notifies the collector.
        if(hideAll)
        {
            gameObject.SetActive(false);
            isShowing = false;
            matIdShowing = string.Empty;
            countCurrent = 0;
            return;
        }
        countCurrent = 0;
        isShowing = false;
        matIdShowing = string.Empty;
        ImageBg.enabled = false;
        ImageItem.enabled = false;
        TextCount.enabled = false;
        ItemCollector.instance.checkStatus();
    }
}
