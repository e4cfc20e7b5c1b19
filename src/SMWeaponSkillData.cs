/*
 * Asset that lists weapon skill definitions, each linking a skill Id to a WeaponId with its name,
 * effect text, upgrade value type and note.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "SMWeaponSkillData", menuName = "GameData/SMWeaponSkillData", order = 1)]
public class SMWeaponSkillData : ScriptableObject
{
    public List<WeaponSkillInfo> ListInfo = new List<WeaponSkillInfo>();
}

[Serializable]
public class WeaponSkillInfo
{
    public string Id;
    public string WeaponId;
    public string Name;
    public string EffectDescription;
    public UpgradeValueType Value;
    public string Note;
}
