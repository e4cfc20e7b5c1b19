/*
 * Serializable data for mini-mode enemy waves: each turn lists candidate enemy prefabs, an amount,
 * a delay and a limit time.
 */
using UnityEngine;

[System.Serializable]
public class MinimodeEnemyTurn
{
    [Tooltip("Which enemy of this turn?")] public GameObject[] Enemies;
    [Tooltip("Total amount")] public int Amount;
    public float DelayTime;
    public float LimitTime;
}

[System.Serializable]
public class MinimodeEnemyWave
{
    public MinimodeEnemyTurn[] Turns;
    public float DelayTime;
}
