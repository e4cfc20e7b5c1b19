/*
 * Hands the casting boss to this effect's damage bounding box.
 */
using UnityEngine;

public class BossE40SkillEF : MonoBehaviour
{
    [SerializeField]
    BoundingBoxInfo _damageInfo;

    public void SetDamage(Boss boss)
    {
        _damageInfo.bossInfo = boss;

    }
}
