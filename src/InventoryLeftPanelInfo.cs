/*
 * Drives the detail panel beside an inventory list, showing the chosen item's name, a star row,
 * and either a sprite or a pre-spawned skeleton view. For characters and pets, the Spawn methods
 * first create a view for every skin as a hidden child of imgInventory. ActiveSkeleton then finds
 * the child named by the skin image name, shows it and hides the one shown before. The previous
 * and next buttons forward to the OnPreInventory and OnNextInventory actions set by the owner.
 * Upgrade and evolution effects share one DOTween sequence, and on the pet panel this also moves
 * the image.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;
using TMPro;

public class InventoryLeftPanelInfo : MonoBehaviour
{
    [Header("Particle")]
    [SerializeField] protected ParticleSystem parUpgrade;
    [SerializeField] protected ParticleSystem parEvolution;

    [SerializeField]
    [Header("Direction Button")]
    ButtonBase btnPreInventory;
    [SerializeField] ButtonBase btnnextInventory;
    [Header("Info Weapon")]
    [SerializeField] TextMeshProUGUI inventoryName;
    [SerializeField] public Transform imgInventory;
    [SerializeField] List<GameObject> listStar;
    /// <summary>
    /// Both actions are called with no null check, so the owner must assign them before either
    /// direction button can be clicked.
    /// </summary>
    public Action OnPreInventory;
    public Action OnNextInventory;
    /// <summary>
    /// Keeps only one skeleton visible, because each switch hides this one before showing the next.
    /// </summary>
    GameObject preSkeletonActive;
    [SerializeField] bool isPetPanel = false;
    Vector2 anchorCached;
    Sequence sequence;
    void Awake()
    {
        // Read in Awake, before any effect can move the image, so the pet effect always has the
        // resting position to return to.
        anchorCached = imgInventory.rectTransform().anchoredPosition;
        btnPreInventory.onClick.AddListener(() =>
        {
            OnPreInventory();
        });
        btnnextInventory.onClick.AddListener(() =>
        {
            OnNextInventory();
        });
    }

    //With character
    public void SpawnSkeletonCharacter()
    {
        var listData = DataManager.instance.OwnedCharacterData;
        var location = imgInventory;
        // Spawns one hidden view per skin of every character in the data list, so each skin name
        // later handed to ActiveSkeleton has a child to find.
        for (int i = 0; i < listData.Datas.Count; i++)
        {
            var charData = listData.Datas[i];
            for (int j = 0; j < charData.ListSkin.Count; j++)
            {
                var charSkin = charData.ListSkin[j];
                Global.Instance.PrefabCache.SpawnCharacterUI(location, charData.ID, charSkin.Id, charSkin.ImageName).gameObject.SetActive(false);
            }
        }
    }

    public void UpdateCharacterInfo(int starCount, string inventoryName, string imgNameSkin)
    {
        UpdateStars(starCount);
        ActiveSkeleton(imgNameSkin);
        this.inventoryName.text = inventoryName;
    }

    //With Pet
    public void SpawnSkeletonPet()
    {
        var listData = DataManager.instance.UserPetData.ListData.Datas;
        var location = imgInventory;
        for (int i = 0; i < listData.Count; i++)
        {
            var dataPet = listData[i];
            for (int j = 0; j < dataPet.ListSkin.Count; j++)
            {
                var skin = dataPet.ListSkin[j];
                var pet = Global.Instance.PrefabCache.SpawnPetUI(location, dataPet.ID, skin.ID, skin.ImageName);
                // Pet views are doubled in scale; character views keep whatever scale
                // SpawnCharacterUI gives them.
                pet.transform.localScale = Vector3.one * 2f;
                pet.gameObject.SetActive(false);
            }
        }
    }

    public void UpdateStars(int starCount)
    {
        // A count of 0 is treated as 1, so a level -1 character passed in as 0 stars still shows
        // one star.
        if (starCount == 0)
        {
            starCount = 1;
        }
        for (int i = 0; i < listStar.Count; i++)
        {
            // Child 0 of each star is turned on for positions at or past the count. With 5 stars
            // and a count of 3, it is on for stars 3 and 4 and off for stars 0 to 2.
            listStar[i].transform.GetChild(0).gameObject.SetActive(i >= starCount);
        }
    }

    public void UpdatePetInfo(string inventoryName, string imgNameSkin)
    {
        ActiveSkeleton(imgNameSkin);
        this.inventoryName.text = inventoryName;
    }

    //With sword

    public void UpdateWeaponInfo(int starCount, string inventoryName, Sprite img)
    {
        UpdateStars(starCount);
        this.inventoryName.text = inventoryName;
        imgInventory.GetComponent<Image>().sprite = img;
        imgInventory.GetComponent<Image>().SetNativeSize();
        // The 30 degree tilt is set only here; ChangeSkinWeapon swaps the sprite and keeps
        // whatever rotation is already set.
        imgInventory.transform.eulerAngles = new Vector3(0, 0, 30);
    }



    //Action with inside character button
    public void ChangeSkinWeapon(string name, Sprite icon)
    {
        inventoryName.text = name;
        imgInventory.GetComponent<Image>().sprite = icon;
        imgInventory.GetComponent<Image>().SetNativeSize();
    }

    public void ChangeSkinInventory(string name, string imgNameSkin)
    {
        inventoryName.text = name;
        ActiveSkeleton(imgNameSkin);
    }

    void ActiveSkeleton(string imgNameSkin)
    {
        if (preSkeletonActive != null)
        {
            preSkeletonActive.SetActive(false);
        }
        // A child with this exact name must already exist under imgInventory, so the matching
        // Spawn method has to run before any update that shows a skeleton.
        var newChar = imgInventory.Find(imgNameSkin).gameObject;
        newChar.SetActive(true);
        preSkeletonActive = newChar;
    }

    public void PlayUpgradeEffect(System.Action onShowPet)
    {
        PlayEf(parUpgrade, onShowPet);
    }

    public void PlayEvolutionEffect(System.Action onShowPet)
    {
        PlayEf(parEvolution, onShowPet);
    }

    void PlayEf(ParticleSystem par, System.Action onShowPet)
    {
        if (sequence != null)
        {
            // Killing with complete set to true runs the old sequence to its end first, so a new
            // effect never starts with the image still partly moved.
            sequence.Kill(true);
        }
        var imgRect = imgInventory.rectTransform();
        if (isPetPanel)
        {
            // For pets, the image sinks to Y -45 over 0.5 s and the particle starts at 0.5 s. At
            // 2.8 s onShowPet runs and the image tweens back to its cached Y. OnComplete then
            // snaps it there again.
            sequence = DOTween.Sequence();
            sequence.Append(imgRect.DOAnchorPosY(-45, 0.5f))
            .AppendCallback(() =>
            {
                if (par != null)
                {
                    par.Play();
                }

            }).InsertCallback(2.8f, () =>
            {
                if (onShowPet != null)  onShowPet();
                imgRect.DOAnchorPosY(anchorCached.y, 0.5f);
            }).OnComplete(() =>
            {
                imgRect.DOAnchorPosY(anchorCached.y, 0.01f);
            });
        }
        else if (par != null)
        {
            // Other panels only play the particle; the image stays still and onShowPet is never
            // called.
            par.Play();
        }
    }
}
