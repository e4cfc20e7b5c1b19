/*
 * Map data: a MapInformation asset, created from the MapData/MapInfo menu, holds a map's name,
 * type, start and finish points, ground height, boss and a list of AreaInfo sections. Each section
 * lists what to place in it: enemies, back decorations, grasses, barrels, chests, action grounds
 * and mini-mode spawn points. Placed objects are records of a type plus position, scale and
 * rotation, and barrels and chests also carry a RewardSetting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Level", menuName = "MapData/MapInfo", order = 0)]
public class MapInformation : ScriptableObject
{
	public string Name;
	public MapType Type;

	public Vector3 StartPoint;

	public Vector3 FinishGatePoint;

	public float MainGroundYPos;

	public GameObject Boss;

	public Transform DefendTarget;

	/// <summary>
	/// Initialized to an empty list so a new asset can take sections without a null check.
	/// </summary>
	public List<AreaInfo> Sections = new List<AreaInfo>();

	public void Clear()
	{
		Type = MapType.NORMAL;
		StartPoint = Vector3.zero;
		// Name, FinishGatePoint, MainGroundYPos, Boss and DefendTarget keep their values after
		// Clear.
		Sections = new List<AreaInfo>();
	}
}

[Serializable]
public class AreaInfo
{
	public string Name;

	public EnemyMapInfo Boss;

	public Vector4 MapBorder;

	/// <summary>
	/// Every list starts empty rather than null, so a new area can be filled directly.
	/// </summary>
	public List<EnemyMapInfo> Enemies = new List<EnemyMapInfo>();
	
	public List<MapBasicObjectInfo> DecoBackObjects = new List<MapBasicObjectInfo>();

	public List<MapBasicObjectInfo> Grasses = new List<MapBasicObjectInfo>();
	
	public List<BarrelInfo> Barrels = new List<BarrelInfo>();
	
	public List<ChestInfo> Chests = new List<ChestInfo>();
	
	public List<MapBasicObjectInfo> ActionGrounds = new List<MapBasicObjectInfo>();

	public List<Vector2> MiniModeSpawners = new List<Vector2>();
}

/// <summary>
/// Four edges of a rectangle; none of the other types shown here refers to it.
/// </summary>
[Serializable]
public class MapBounds
{
	public float Top;
	public float Right;
	public float Bottom;
	public float Left;
}

[Serializable]
public class EnemyMapInfo
{
	public EnemyTypeID Id;
	public Vector3 Position;
	public Vector3 Scale;
	public Quaternion Rotation;
	public List<MaterialDropInfo> DropInfo;
	public bool UseNewCoinValue;
	public int NewCoinValue;

	/// <summary>
	/// Leaves DropInfo null and UseNewCoinValue false; the longer constructor sets them.
	/// </summary>
	public EnemyMapInfo(EnemyTypeID id, Vector3 position, Vector3 scale, Quaternion rotation)
	{
		Id = id;
		Position = position;
		Scale = scale;
		Rotation = rotation;
	}
	
	public EnemyMapInfo(EnemyTypeID id, Vector3 position, Vector3 scale, Quaternion rotation, List<MaterialDropInfo> dropInfo, bool useNewCoinValue, int newCoinValue)
	{
		Id = id;
		Position = position;
		Scale = scale;
		Rotation = rotation;
		DropInfo = dropInfo;
		UseNewCoinValue = useNewCoinValue;
		NewCoinValue = newCoinValue;
	}
}

[Serializable]
public class MapBasicObjectInfo
{
	public string Name;
	public MapDecoType Type;
	public Vector2 Size;
	public Vector3 Position;
	public Vector3 Scale;
	public Quaternion Rotation;
	

	public MapBasicObjectInfo(string name, Vector3 position, Vector3 scale, Quaternion rotation, MapDecoType type, Vector2 size)
	{
		this.Name = name;
		Position = position;
		Scale = scale;
		Rotation = rotation;
		Type = type;
		Size = size;
	}
}

[Serializable]
public class BarrelInfo
{
	public string Name;
	public BarrelType Type;
	public RewardSetting Setting;
	public Vector3 Position;
	public Vector3 Scale;
	public Quaternion Rotation;
	
	/// <summary>
	/// Takes setting before position but stores it last; the order of the assignments has no
	/// effect.
	/// </summary>
	public BarrelInfo(string name, BarrelType type, RewardSetting setting, Vector3 position, Vector3 scale, Quaternion rotation)
	{
		this.Name = name;
		Type = type;
		Position = position;
		Scale = scale;
		Rotation = rotation;
		Setting = setting;
	}
}

[Serializable]
public class ChestInfo
{
	public string Name;
	public InGameChestType Type;
	public RewardSetting Setting;
	public Vector3 Position;
	public Vector3 Scale;
	public Quaternion Rotation;

	public ChestInfo(string name, InGameChestType type, RewardSetting setting, Vector3 position, Vector3 scale, Quaternion rotation)
	{
		this.Name = name;
		Type = type;
		Setting = setting;
		Position = position;
		Scale = scale;
		Rotation = rotation;
	}
}
