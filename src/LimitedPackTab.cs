/*
 * Builds the shop's limited pack tab. It fills a container with one LimitedPackItem for each pack
 * whose sale window, widened by three days on each side, contains the current server time, and it
 * hides the tab button when no pack qualifies. Loading happens on Start, or when the tab is
 * enabled while its container is empty.
 */
using UnityEngine;

public class LimitedPackTab : MonoBehaviour
{
    [SerializeField]
    private ButtonBase btnLimitedPackTab;
    
    [SerializeField]
    private RectTransform container;

    [SerializeField]
    private GameObject itemPrefab;

    public bool IsEnable
    {
        // True only when limited packs are enabled in the game config and the tab button is
        // active.
        get { return Global.Instance.GameConfig.LimitedPackEnable && btnLimitedPackTab.gameObject.activeSelf; }
    }

    public float ButtonPosX => btnLimitedPackTab.transform.position.x;

    public void RegisterButtonListener(UnityEngine.Events.UnityAction listener)
    {
        this.btnLimitedPackTab.onClick.RemoveAllListeners();
        this.btnLimitedPackTab.onClick.AddListener(listener);
    }

    public void SetEnable(bool enable)
    {
        SetButtonNotify(enable);
        btnLimitedPackTab.gameObject.SetActive(enable);
        // Items load only into an empty container, so a filled one is not rebuilt on later
        // enables.
        if (enable && container.childCount == 0)
        {
            LoadLimitedPack();
        }
    }

    public void SetButtonNotify(bool noti)
    {
        this.btnLimitedPackTab.SetNotification(noti);
    }

    public void Show()
    {
        btnLimitedPackTab.SetFocus(true);
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    public void Hide()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
        
        btnLimitedPackTab.SetFocus(false);
    }

    private void Start()
    {
        if (Global.Instance.GameConfig.LimitedPackEnable && container.childCount == 0)
        {
            LoadLimitedPack();
        }
    }

    private void LoadLimitedPack()
    {
        this.container.ClearChilds();

        // Without server settings there is no current time to compare against, so the tab is
        // disabled.
        if (DataManager.instance.ServerSetting == null)
        {
            this.SetEnable(false);
            Debug.Log("[Shop] LimitedPack Enable but pack not in OpenTime");
            return;
        }
        
        var limitedPacks = DataManager.instance.ShopPackData.limitedPacks;
        var packCount = limitedPacks.Length;
        
        var currentTimeTotalSeconds = DataManager.instance.ServerSetting.Time.ToTimeSpan().TotalSeconds;
        // This is 259200 seconds. Example: a pack opening in two days is shown as Coming soon,
        // while one that ended four days ago is skipped.
        const double secondsInThreeDay = 3600 * 24 * 3;
                   
        for (var i = 0; i < packCount; i++)
        {
            var info = limitedPacks[i];

            var openTimeTotalSeconds = info.openTime.ToTimeSpan().TotalSeconds;
            var endTimeTotalSeconds = info.endTime.ToTimeSpan().TotalSeconds;

            if (openTimeTotalSeconds - secondsInThreeDay > currentTimeTotalSeconds ||
                currentTimeTotalSeconds > endTimeTotalSeconds + secondsInThreeDay)
            {
                continue;
            }
                
            var item = Instantiate(itemPrefab, Vector3.zero, Quaternion.identity);
            item.transform.SetParent(container);
            // SetParent keeps world scale by default, so the local scale is reset to 1 under the
            // container.
            item.transform.localScale = new Vector3(1, 1, 1);
            var itemView = item.gameObject.GetComponent<LimitedPackItem>();
            itemView.Init(limitedPacks[i]);
        }

        // If every pack fell outside its window the tab is disabled; SetEnable(false) never calls
        // back into loading, so this cannot loop.
        if (container.childCount == 0)
        {
            this.SetEnable(false);
            Debug.Log("[Shop] LimitedPack Enable but pack not in OpenTime");
        }
    }
}
