/*
 * Empty map-loading asset type, together with serializable records that place enemies, gates and
 * moving platforms in a map by position.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "SMLoadMapData", menuName = "MapData/SMLoadMapData", order = 1)]
public class SMLoadMapData : ScriptableObject
{
}

[Serializable]
public class MapEnemyInfo
{
	public int Id;
	public Vector3 Position;
}

[Serializable]
public class MapGateInfo
{
	public MapGateType Type;
	public Vector3 Position;
}

[Serializable]
public class MapPlatformInfo
{
	public MapPlatformType Type;
	public Vector3 Position;
	/// <summary>
	/// Waypoints, Duration, Delay and the DOTween ease and loop types hold the tween settings for a
	/// moving platform.
	/// </summary>
	public Vector3[] Waypoints;
	public float Duration;
	public float Delay;
	public DG.Tweening.Ease EaseType;
	public DG.Tweening.LoopType LoopType;
}
