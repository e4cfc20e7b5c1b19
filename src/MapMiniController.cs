/*
 * Holds a completion flag, gate and active-object references, and an enemy count that
 * DecreaseEnemy subtracts from.
 */
using UnityEngine;

public class MapMiniController : MonoBehaviour
{
    public bool IsComplete;
    public LevelGate Gate;
    public GameObject ActiveObj;

    public int TotalEnemy;

    void Start()
    {
    }

    public void UpdateState()
    {
    }

    public void DecreaseEnemy(int amount)
    {
        TotalEnemy -= amount;
        if(TotalEnemy <= 0)
        {
            
        }
    }
}
