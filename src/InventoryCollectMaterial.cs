/*
 * Opens the panel and fills it for one material: its drop icon, its name and the zone it drops in.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Side panel telling where a missing craft material drops.
/// </summary>
public class InventoryCollectMaterial : MonoBehaviour
{
    [SerializeField] private Image imgMaterial;
    [SerializeField] private TMP_Text txtName;
    [SerializeField] private TMP_Text txtZone;

    public void OnOpenAndUpdateCollectPanel(MaterialInfor infor)
    {
        gameObject.SetActive(true);
        imgMaterial.sprite = Global.Instance.SpriteCache.GetDropItemIcon(infor.Id);
        txtName.text = infor.Name;
        // A zone number with no ZoneName member prints as the number itself.
        txtZone.text = PrefData.GetZoneName(infor.Zone).ToString();
    }
}
