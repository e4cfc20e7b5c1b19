/*
 * Grants a GiftReward when the popup opens and lists its materials. Each material gets a row and
 * is added to the owned materials, which are saved once after the loop. Currencies go straight to
 * PrefData, and characters not yet owned are unlocked. Granting happens inside Show, so each Show
 * of the same gift grants it once more.
 */
using Sydelio.Common;
using UnityEngine;

/// <summary>
/// Popup for a gift (mail, gift code or pack): grants the gift and lists its materials. The show
/// data is a GiftReward.
/// </summary>
public class GiftCodeRewardPopup : MonoFrame
{
    [SerializeField] private Transform itemContainer;
    [SerializeField] private MaterialRewardItem itemPrefab;

    public override void Show(object data = null, bool animated = false)
    {
        base.Show(data, animated);
        // Old rows are cleared before the null check, so a show with no gift leaves an empty list.
        itemContainer.ClearChilds();
        var gift = data as GiftReward;
        if (gift == null) return;

        if (gift.Materials != null)
        {
            foreach (var material in gift.Materials)
            {
                Instantiate(itemPrefab, itemContainer).Init(material);
                DataManager.instance.OwnedMaterials.AddItem(material.Id, material.Amount);
            }
            DataManager.instance.SaveOwnedMaterialsData();
        }
        if (gift.Currencies != null)
        {
            foreach (var currency in gift.Currencies)
            {
                // Only coin, diamond and hero spells are matched; any other currency kind grants
                // nothing here.
                switch (currency.Currency)
                {
                    case SMCurreny.Coin:
                        PrefData.UpdateCoin(currency.Amount);
                        break;
                    case SMCurreny.Diamond:
                        PrefData.UpdateGem(currency.Amount);
                        break;
                    case SMCurreny.CSpells:
                        PrefData.UpdateSpellsHero(currency.Amount);
                        break;
                }
            }
        }
        if (gift.Characters != null)
        {
            foreach (var character in gift.Characters)
            {
                var info = DataManager.instance.GetCharacter(character.Id);
                // Unknown ids and heroes already owned are skipped, so a hero listed twice is
                // unlocked once.
                if (info != null && !info.IsOwn)
                {
                    DataManager.instance.UnLockCharacter(info, SMCurreny.Coin, true);
                }
            }
        }
    }
}
