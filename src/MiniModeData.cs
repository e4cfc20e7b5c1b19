/*
 * Asset, creatable from the GameData menu, that holds the list of mini-mode season configurations.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "MiniModeData", menuName = "GameData/MiniModeData", order = 1)]
public class MiniModeData : ScriptableObject {
    public List<MiniModeSeason> ListSeason = new List<MiniModeSeason>();
}
