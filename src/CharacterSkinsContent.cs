using UnityEngine;

/// <summary>
/// Skin tab of the hero bag: one card per skin of the shown hero; picking an owned one equips it,
/// and the unlock buttons buy the selected one.
/// </summary>
public class CharacterSkinsContent : InventorySkinsContent
{
    [SerializeField] private CharacterBagPanel characterBagPanel;
    private CharacterInfor charInfo;
    private int currentSkinID = -1;

    public void OnChangeInventoryData(CharacterInfor charInfor)
    {
        charInfo = charInfor;
        currentSkinID = charInfor.CurrentSkinId;
        var listSkin = charInfor.ListSkin;
        if (listBtnSkinItem == null || listSkin == null) return;
        if (listSkin.Count > listBtnSkinItem.Count)
        {
            SpawnBtnSkinItem(listSkin.Count - listBtnSkinItem.Count);
        }
        for (int i = 0; i < listBtnSkinItem.Count; i++)
        {
            var card = listBtnSkinItem[i];
            card.gameObject.SetActive(i < listSkin.Count);
            if (i < listSkin.Count)
            {
                card.image.sprite = Global.Instance.SpriteCache.GetCharacterIconSprite(charInfor.ID, listSkin[i].Id);
                if (listSkin[i].Id == currentSkinID)
                {
                    SelectCard(card);
                }
            }
        }
    }

    public override void AssignEventToButton()
    {
        base.AssignEventToButton();
        btnUnlockCoin.onClick.AddListener(() => DataManager.instance.UnlockCharacterSkin(charInfo.ID, currentSkinID, SMCurreny.Coin));
        btnUnlockGem.onClick.AddListener(() => DataManager.instance.UnlockCharacterSkin(charInfo.ID, currentSkinID, SMCurreny.Diamond));
    }

    protected override void SelectCard(ButtonBase btnSkin)
    {
        base.SelectCard(btnSkin);
        int index = listBtnSkinItem.IndexOf(btnSkin);
        if (charInfo == null || index < 0 || index >= charInfo.ListSkin.Count) return;
        var skin = charInfo.ListSkin[index];
        currentSkinID = skin.Id;
        imgSelectedCard.SetParent(btnSkin.transform);
        imgSelectedCard.SetAsFirstSibling();
        imgSelectedCard.localPosition = Vector3.zero;
        imgSelectedCard.gameObject.SetActive(true);
        btnUnlockCoin.gameObject.SetActive(!skin.IsOwn);
        btnUnlockGem.gameObject.SetActive(!skin.IsOwn);
        // As the weapon skin tab: the preview shows the card, and an owned skin is equipped at once.
        characterBagPanel.InventoryCharacterInfo.ChangeSkinInventory(charInfo.Name, skin.ImageName);
        if (skin.IsOwn)
        {
            DataManager.instance.SaveCurrentSkin(charInfo.ID, skin.Id);
        }
    }
}
