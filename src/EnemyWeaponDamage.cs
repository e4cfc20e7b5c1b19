/*
 * Holds a damage amount with an Enemy or Boss owner reference.
 */
using UnityEngine;

public class EnemyWeaponDamage : MonoBehaviour
{
    public Enemy EnemyOwner;
    public Boss BossOwner;
    public int Damage;
}
