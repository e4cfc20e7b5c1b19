using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Weapon catalogue, loaded from Resources "Data/WeaponData".
/// </summary>
public class GWeaponData : ScriptableObject
{
    public List<WeaponInfor> Datas = new List<WeaponInfor>();

    public WeaponInfor GetWeapon(int id)
    {
        return Datas.Find(w => w.n_Id == id);
    }
}
