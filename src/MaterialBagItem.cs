/*
 * Shows one material in the bag list with its icon, type label and count. A click is reported by
 * dispatching OnMaterialExtract with the item itself as payload. When allowAutoUpdate is true, the
 * item also rereads its count from DataManager whenever OnExtractMaterial is raised. Copies that
 * have the flag set to false before Start do neither.
 */
using Sydelio.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MaterialBagItem : MonoBehaviour
{
    [SerializeField]
    private Button mainButton;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private TextMeshProUGUI txtCount;
    [SerializeField]
    private TextMeshProUGUI txtType;
    public bool allowAutoUpdate = true;
    /// <summary>
    /// Set by Init, even when Init receives null.
    /// </summary>
    public MaterialInfor data { get; private set; }

    private void Start()
    {
        if (allowAutoUpdate)
            mainButton.onClick.AddListener(OnClick);

        if (allowAutoUpdate)
            EventDispatcher.AddListener((int)Const.Event.OnExtractMaterial, UpdateAmount);
    }

    private void OnDestroy()
    {
        // Removal mirrors the subscription in Start and depends on the same flag.
        if (allowAutoUpdate)
            EventDispatcher.RemoveListener((int)Const.Event.OnExtractMaterial, UpdateAmount);
    }

    public void Init(MaterialInfor info, int quantityRemain)
    {
        data = info;
        if (data == null)
        {
            Logs.LogError("Null Data");
            return;
        }

        Utilities.SetMaterialType(txtType, data);
        SetupItem(Global.Instance.SpriteCache.GetDropItemIcon(data.Id), quantityRemain, true);
    }

    public void SetInteractable(bool interactable)
    {
        this.mainButton.interactable = interactable;
    }

    public void SetupItem(Sprite icon, int amount, bool showType)
    {
        this.icon.sprite = icon;
        this.icon.SetNativeSize();
        txtCount.text = string.Format("x{0}", amount);
        txtType.gameObject.SetActive(showType);
    }

    public void UpdateAmount()
    {
        // Writes the owned count back into the shared MaterialInfor as well as into the label.
        data.Count = DataManager.instance.GetOwnedMaterialCount(data.Id);
        txtCount.text = "x" + data.Count;
    }

    private void OnClick()
    {
        EventDispatcher.Dispatch((int)Const.Event.OnMaterialExtract, this);
    }
}
