/*
 * Health bar for enemies that adds nothing to HPBar and uses its width-tweening behaviour
 * unchanged.
 */
using UnityEngine;

public class EnemyHPBar : HPBar
{
    public EnemyHPBar()
    {

    }
}
