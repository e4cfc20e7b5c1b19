using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A hero button of the hero bag strip: icon, lock while not owned, a mark when the next level
/// is affordable, and a lock when its passive is equipped elsewhere.
/// </summary>
public class InventoryCharacterItem : MonoBehaviour
{
    [SerializeField] private Image imgCharacter;
    [SerializeField] private TMP_Text txtLabel;
    [SerializeField] private GameObject lockIcon;
    [SerializeField] private GameObject canUpgradeMark;
    [SerializeField] private GameObject passiveLock;

    public CharacterInfor Data { get; private set; }

    public void SetData(CharacterInfor data, string label)
    {
        Data = data;
        txtLabel.text = label;
        imgCharacter.sprite = Global.Instance.SpriteCache.GetCharacterIconSprite(data.ID, data.CurrentSkinId);
        UnLockPassive();
        ReloadStateUnlock();
    }

    public void OnItemSelected(bool selected, RectTransform selectCard = null)
    {
        transform.localScale = Vector3.one * (selected ? 1.1f : 1f);
        if (selectCard != null)
        {
            // The selection frame moves under this button and draws behind its content.
            selectCard.SetParent(transform);
            selectCard.SetAsFirstSibling();
            selectCard.localPosition = Vector3.zero;
            selectCard.localScale = Vector3.one;
            selectCard.gameObject.SetActive(true);
        }
    }

    public void UnLockPassive()
    {
        passiveLock.SetActive(false);
    }

    public void OnLockPassive()
    {
        passiveLock.SetActive(true);
    }

    /// <summary>
    /// The mark shows when the player holds enough coins or gems for the first price of the next
    /// level.
    /// </summary>
    public void ReloadStateUnlock()
    {
        lockIcon.SetActive(!Data.IsOwn);
        bool canPay = false;
        if (!Data.IsHideInfo && Data.NextLevelInfor != null && Data.NextLevelInfor.Price != null && Data.NextLevelInfor.Price.Length > 0)
        {
            var price = Data.NextLevelInfor.Price[0];
            canPay = price.Currency == SMCurreny.Coin ? PrefData.CurrentCoin >= price.Cost :
                     price.Currency == SMCurreny.Diamond && PrefData.CurrentGem >= price.Cost;
        }
        canUpgradeMark.SetActive(canPay);
    }
}
