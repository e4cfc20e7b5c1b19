/*
 * Displays one mission row: description, target icon, quantity text and a star sprite, all read
 * from the mission for a given enemy mode. Init sets everything once; UpdateProgression, InitNow
 * and the UpdateCurrentState coroutine refresh the quantity and star later. The enemy mode is a
 * public field so owners can change it before a refresh.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MissionItem : MonoBehaviour
{
    #region Inspector Fields

    [SerializeField] private Image imgStar;
    [SerializeField] private Image targetIcon;
    [SerializeField] private TextMeshProUGUI textContent;
    [SerializeField] private TextMeshProUGUI textQuantity;

    #endregion

    private SMMission missionInfo;
    /// <summary>
    /// Enemy mode used for every text and star lookup; the pause panel sets it before refreshing.
    /// </summary>
    public EnemyMode eMode;

    /// <summary>
    /// The progress flag is passed straight to GetQuantity through UpdateProgression.
    /// </summary>
    public void Init(SMMission mission, EnemyMode eMode, bool progress = true) {
        this.missionInfo = mission;
        this.eMode = eMode;

        textContent.text = missionInfo.GetDescription(eMode);
        targetIcon.sprite = missionInfo.GetTargetIcon();
        // SetNativeSize resizes the image to each new sprite's size.
        targetIcon.SetNativeSize();
        UpdateProgression(progress);
    }

    public void UpdateProgression(bool progress = true)
    {
        textQuantity.text = missionInfo.GetQuantity(eMode, progress);
        imgStar.sprite = missionInfo.GetStar(eMode);
        imgStar.SetNativeSize();
    }

    private int GetAdditionGameStats()
    {
        switch (missionInfo.Type)
        {
            case SMMissionType.Collection:
                var item = PlayerController.Instance.collectedDropItems.Find(m => m.Id.Equals(missionInfo.TargetId));
                return item != null ? item.Count : 0;
            case SMMissionType.Kill:
                return GameStats.instance.GetKillNumber(missionInfo.TargetId);
            case SMMissionType.Discovery:
                return 0;
            case SMMissionType.Coin:
                return 0;
        }
        return 0;
    }

    /// <summary>
    /// Swaps the mission but keeps the enemy mode already held, and calls GetQuantity with its
    /// default argument.
    /// </summary>
    public void InitNow(SMMission mission)
    {
        this.missionInfo = mission;
        
        textQuantity.text = missionInfo.GetQuantity(eMode);
        imgStar.sprite = missionInfo.GetStar(eMode);
        imgStar.SetNativeSize();
    }

    public void UpdateCurrentState()
    {
        StartCoroutine(UpdateState());
    }

    IEnumerator UpdateState()
    {
        // A row not yet initialised exits without touching its text or star.
        if (missionInfo == null)
        {
            yield break;
        }

        textQuantity.text = missionInfo.GetQuantity(eMode);
        imgStar.sprite = missionInfo.GetStar(eMode);
        imgStar.SetNativeSize();

        if (missionInfo.IsCompletedMission(eMode) && missionInfo.CompletedCount == 0)
        {
            // A completed mission is counted once, however often its row is refreshed.
            missionInfo.CompletedCount++;
        }
    }
}
