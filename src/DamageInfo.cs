using UnityEngine;

/// <summary>
/// Sits on a sword effect; the enemy it touches reads the weapon it hits with.
/// </summary>
public class DamageInfo : MonoBehaviour
{
    private WeaponInfor _weapon;

    public void SetInfo(WeaponInfor weapon)
    {
        _weapon = weapon;
    }

    public WeaponInfor GetDamage()
    {
        return _weapon;
    }
}
