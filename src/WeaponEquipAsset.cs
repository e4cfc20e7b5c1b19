/*
 * Weapon equip asset: a string Id used for lookup, a numeric n_ID, and hooks naming each sword's
 * side, bonus flag and template attachment.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "WeaponEquipAsset", menuName = "GameData/WeaponEquipAsset", order = 2)]
public class WeaponEquipAsset : ScriptableObject
{
    public string Id;
    public int n_ID;
    public List<EquipHook> hooks;
}
[System.Serializable]
public class EquipHook
{
    public SlotInfo Slot;
    public bool IsBonus;

    public string templateAttachment;
}
