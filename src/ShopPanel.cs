using Sydelio.Common;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop: a chest tab, a coin tab and a gem tab. The show data is the Tab to open.
/// </summary>
public class ShopPanel : MonoFrame
{
    public enum Tab
    {
        Chest,
        Coin,
        Gem
    }

    // One content root and one button per Tab, in the enum's order.
    [SerializeField] private GameObject[] tabContents;
    [SerializeField] private ButtonBase[] tabButtons;

    [Header("Chest")]
    [SerializeField] private Transform chestContainer;
    [SerializeField] private ChestItem chestItemPrefab;

    [Header("Coin & Gem")]
    [SerializeField] private Transform coinContainer;
    [SerializeField] private Transform gemContainer;
    [SerializeField] private ShopCoinGemItem coinGemItemPrefab;

    private readonly List<ChestItem> chestItems = new List<ChestItem>();

    private void Awake()
    {
        for (int i = 0; i < tabButtons.Length; i++)
        {
            var tab = (Tab)i;
            tabButtons[i].onClick.AddListener(() => ShowTab(tab));
        }
    }

    /// <summary>
    /// Builds one chest tile per chest in the data, and one coin or gem tile per shown offer.
    /// </summary>
    public void LoadData()
    {
        chestContainer.ClearChilds();
        chestItems.Clear();
        foreach (var chest in DataManager.instance.ChestBaseData.ListChest)
        {
            var item = Instantiate(chestItemPrefab, chestContainer);
            item.Init(chest);
            chestItems.Add(item);
        }
        coinContainer.ClearChilds();
        gemContainer.ClearChilds();
        foreach (var offer in DataManager.instance.ShopBaseData.ListGemCoin)
        {
            if (!offer.isOn) continue;
            Instantiate(coinGemItemPrefab, offer.type == CoinGemType.Coin ? coinContainer : gemContainer).Init(offer);
        }
    }

    public override void Show(object data = null, bool animated = false)
    {
        base.Show(data, animated);
        ShowTab(data is Tab ? (Tab)data : Tab.Chest);
    }

    public void ShowTab(Tab tab)
    {
        for (int i = 0; i < tabContents.Length; i++)
        {
            tabContents[i].SetActive(i == (int)tab);
        }
    }

    /// <summary>
    /// Refreshes the chest tiles after the free chest was opened.
    /// </summary>
    public void UpdateFreeChest()
    {
        foreach (var item in chestItems)
        {
            item.UpdateButtonStatus();
        }
    }
}
