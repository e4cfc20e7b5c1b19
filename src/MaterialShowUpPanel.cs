/*
 * Keeps one grid button and one remaining quantity per owned material id. Extraction lowers the
 * remaining quantity and RelocateItem raises it back. Selling lowers it too, and also removes the
 * amount from the owned data and pays coins. Clicks arrive as the OnMaterialExtract event, which
 * opens the detail panel with OnExtract and OnSell as its callbacks.
 */
using System.Collections.Generic;
using Sydelio.Common;
using UnityEngine;

/// <summary>
/// The owned-material grid of the material bag. A tap opens the detail panel; extracting moves
/// the chosen quantity to the extract panel, selling turns it into coins.
/// </summary>
public class MaterialShowUpPanel : MonoBehaviour
{
    public DetailMaterialPanel detailMaterialPanel;

    [SerializeField] private MaterialLeftExtractPanel leftExtractPanel;
    [SerializeField] private Transform itemContainer;
    [SerializeField] private MaterialBagItem itemPrefab;

    /// <summary>
    /// items and remain always hold the same ids, because Show adds them together.
    /// </summary>
    private readonly Dictionary<string, MaterialBagItem> items = new Dictionary<string, MaterialBagItem>();
    // Quantity of each material not yet queued for extraction.
    private readonly Dictionary<string, int> remain = new Dictionary<string, int>();

    private void OnEnable()
    {
        // The listener lives only while the panel is enabled, so clicks on a hidden grid open
        // nothing.
        EventDispatcher.AddListener((int)Const.Event.OnMaterialExtract, OnItemClicked);
    }

    private void OnDisable()
    {
        EventDispatcher.RemoveListener((int)Const.Event.OnMaterialExtract, OnItemClicked);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        detailMaterialPanel.gameObject.SetActive(false);
        leftExtractPanel.ReloadAll();
        // The grid is rebuilt from the owned data, so every remain count restarts at the owned
        // count.
        foreach (var item in items.Values)
        {
            Destroy(item.gameObject);
        }
        items.Clear();
        remain.Clear();
        foreach (var info in DataManager.instance.OwnedMaterials.items)
        {
            // Empty stacks get no button, and a repeated id keeps its first entry.
            if (info.Count <= 0 || items.ContainsKey(info.Id)) continue;
            var item = Instantiate(itemPrefab, itemContainer);
            item.Init(info, info.Count);
            items.Add(info.Id, item);
            remain.Add(info.Id, info.Count);
        }
    }

    public void ShowTab(InventoryPageType tab)
    {
        leftExtractPanel.ShowTab(tab);
    }

    /// <summary>
    /// Gives back a quantity the extract panel no longer holds.
    /// </summary>
    public void RelocateItem(string id, int quantity)
    {
        if (!items.ContainsKey(id)) return;
        // Example: remain 2 with 3 given back becomes 5, and the button is redrawn showing 5.
        remain[id] += quantity;
        items[id].Init(items[id].data, remain[id]);
    }

    /// <summary>
    /// Queues everything still in the grid for extraction.
    /// </summary>
    public void OnAutoFill()
    {
        // The keys are copied into a list first. Ids already at zero are passed 0, which
        // OnExtract's check skips.
        foreach (var id in new List<string>(items.Keys))
        {
            OnExtract(id, remain[id]);
        }
    }

    public GameObject GetMaterialButtonTutorial(string matId)
    {
        MaterialBagItem item;
        return items.TryGetValue(matId, out item) ? item.gameObject : null;
    }

    private void OnItemClicked(object data)
    {
        var item = data as MaterialBagItem;
        if (item == null || item.data == null || !items.ContainsKey(item.data.Id)) return;
        detailMaterialPanel.UpdateData(item.data, remain[item.data.Id], OnExtract, OnSell);
    }

    private void OnExtract(string id, int quantity)
    {
        // Rejects zero, negative amounts and more than what is left, so remain never goes below 0.
        if (quantity <= 0 || quantity > remain[id]) return;
        remain[id] -= quantity;
        items[id].Init(items[id].data, remain[id]);
        leftExtractPanel.AddMaterial(items[id], quantity);
        detailMaterialPanel.gameObject.SetActive(false);
    }

    private void OnSell(string id, int quantity)
    {
        if (quantity <= 0 || quantity > remain[id]) return;
        var info = items[id].data;
        // Coins are quantity times the material's Price: 3 sold at Price 50 add 150.
        PrefData.UpdateCoin(quantity * info.Price, SMScene.MaterialBag);
        DataManager.instance.OwnedMaterials.DecreaseAmount(id, quantity, SMScene.MaterialBag);
        remain[id] -= quantity;
        items[id].Init(info, remain[id]);
        detailMaterialPanel.gameObject.SetActive(false);
    }
}
