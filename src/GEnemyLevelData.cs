using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The monster book's list.
/// </summary>
public class GEnemyLevelData : ScriptableObject
{
    public List<EnemyInfor3Level> ListEnemyDatas = new List<EnemyInfor3Level>();
}
