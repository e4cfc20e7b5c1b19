using System;
using UnityEngine;

/// <summary>
/// Works out the damage of a sword hit with the hero's own damage added: the equipped character's
/// level damage plus the equipped pet's extra damage (the hero damage the equipment panel shows).
/// </summary>
public class SpecCharacterManager : Singleton<SpecCharacterManager>
{
    float heroDamage;

    /// <summary>
    /// Reads the equipped character and pet when a level starts.
    /// </summary>
    public void Init()
    {
        var character = DataManager.instance != null ? DataManager.instance.GetCharacter(PrefData.CurrentCharacter) : null;
        float characterDamage = character != null && character.CurrentLevelInfor != null ? (float)character.CurrentLevelInfor.Dmg : 0f;
        heroDamage = characterDamage + PrefData.DmgExtraPet;
    }

    public float GetDmgWeapon(WeaponInfor weapon, bool isCrit)
    {
        return weapon.GetDamage(isCrit) + heroDamage;
    }

    /// <summary>
    /// The separate hits of one swing (Utilities.GetDamageArray), each with the hero damage, and
    /// how each is shown.
    /// </summary>
    public Tuple<float[], DamageTextType[]> GetArrayDmgAndCritWeapon(WeaponInfor weapon)
    {
        var damages = Utilities.GetDamageArray(weapon);
        for (int i = 0; i < damages.Length; i++) damages[i] += heroDamage;
        return new Tuple<float[], DamageTextType[]>(damages, Utilities.GetCriticalArray(weapon));
    }
}
