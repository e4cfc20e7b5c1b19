/*
 * Fills the pre-battle mission panel for a level and enemy mode with a zone and level heading and
 * one MonsterItemEquipment per mission. The spare slots are hidden.
 */
using Sydelio;
using TMPro;
using UnityEngine;

public class LeftEquipmentPanel : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI label;
    [SerializeField]
    MonsterItemEquipment[] monsters;
    string formatLabel = "Zone {0} : {1}\n<size=80%>Level {2}</size>";
    public void SetUpDisplayPreBattle(SMLevelMission levelMission, EnemyMode eMode)
    {
        var mapName = PrefData.GetZoneName(levelMission.zone).ToString();
        var level = levelMission.level.ToString();
        label.text = string.Format(formatLabel, levelMission.zone, mapName, level);

        // Missions fill slots from index 0, so there must be at least as many slots as missions.
        for (int i = 0; i < levelMission.ListMission.Count; i++)
        {
            var mon = monsters[i];
            mon.gameObject.SetActive(true);
            var mission = levelMission.ListMission[i];

            mon.SetInfor(mission.GetDescription(eMode), mission.GetQuantity(eMode, false), mission.GetTargetIcon(), mission.GetStar(eMode));
        }

        int offset = monsters.Length - levelMission.ListMission.Count;

        // Hides the last offset slots. With 4 slots and 3 missions, offset is 1 and only slot 3 is
        // hidden; with no spare slots the loop doesn't run.
        for (int i = monsters.Length - 1; i > monsters.Length - 1 - offset; i--)
        {
            monsters[i].gameObject.SetActive(false);
        }
    }
}
