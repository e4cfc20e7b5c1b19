using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enemy stats, found by SID (DataManager.GetEnemyInfor).
/// </summary>
public class GEnemyData : ScriptableObject
{
    public List<EnemyInfor> Datas = new List<EnemyInfor>();
}
