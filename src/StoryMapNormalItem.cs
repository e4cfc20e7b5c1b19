/*
 * Map button for a normal or boss story level. It holds the level's mission data and enemy names.
 * When unlocked, it shows the level number, the star count and a button sprite, with the stars and
 * sprite both chosen from the highest-achieved mode. StoryMapSelection fills it through
 * UpdateData. A click runs the base behaviour and then opens the equipment panel for this item.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StoryMapNormalItem : StoryMapItem
{
    [SerializeField] 
    TextMeshProUGUI txtLevel;
    [SerializeField] 
    private GameObject[] stars;
    public SMLevelMission data { get; private set; }
    public ZoneName _zoneUI;

    public string[] enemies;
    public override void OnClicked()
    {
        base.OnClicked();
        Menu.Instance.ShowEquipmentPanel(this);
    }

    /// <summary>
    /// A null newData leaves the enemies, data and lock state unchanged.
    /// </summary>
    public void UpdateData(SMLevelMission newData = null, bool locked = true, string[] listEnemy = null)
    {
        if (newData == null)
        {
            return;
        }

        enemies = listEnemy;
        data = newData;
        UpdateLockStatus(locked);
    }

    /// <summary>
    /// A locked item only gets the base handling. Unlocking reads data, so UpdateData must have set
    /// it first.
    /// </summary>
    public override void UpdateLockStatus(bool locked)
    {
        base.UpdateLockStatus(locked);
        if (!locked)
        {
            if (txtLevel)
            {
                txtLevel.text = data.level.ToString();
            }


            // One mode choice drives both the number of stars shown and the button sprite.
            var modeMax = data.GetModeMaxAchievement();
            UpdateStars(data.GetStars(modeMax));

            var mainBtn = unLockedGroup.GetComponent<Image>();
            if (mainBtn)
            {
                mainBtn.sprite = Global.Instance.SpriteCache.GetEnemyModeStage(modeMax);
                mainBtn.SetNativeSize();
            }
        }
    }

    /// <summary>
    /// Shows the first number stars and hides the rest. With 3 star objects and number 2, the first
    /// two are active. Any number at or above the array length shows them all.
    /// </summary>
    private void UpdateStars(int number)
    {
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(i < number);
        }
    }

    public override void SetReferenceObject(GameObject mainBtn, GameObject lockGr, GameObject unlockGr)
    {
        base.SetReferenceObject(mainBtn, lockGr, unlockGr);
    }

    /// <summary>
    /// The star references are copied into a new array, so later changes to the caller's array do
    /// not affect this item. A null txtLvl keeps the current label.
    /// </summary>
    public void SetReferenceObject1(GameObject txtLvl, GameObject[] stars , GameObject mainBtn, GameObject lockGr, GameObject unlockGr)
    {
        if (txtLvl != null)
        {
            txtLevel = txtLvl.GetComponent<TextMeshProUGUI>();
        }

        this.stars = new GameObject[stars.Length];
        Array.Copy(stars,this.stars,stars.Length);
        SetReferenceObject(mainBtn, lockGr, unlockGr);
    }
}
