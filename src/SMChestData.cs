/*
 * Asset that lists chest definitions and filters them by chest type.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SMChestData", menuName = "GameData/ChestData", order = 2)]
public class SMChestData : ScriptableObject
{
	public List<SMChest> ListChest = new List<SMChest>();

	public SMChest[] GetChests(SMChestType type)
	{
		// Returns a new array, which is empty when no chest has that type.
		return ListChest.FindAll(c => c.Type == type).ToArray();
	}
}

[Serializable]
public class SMChest
{
	public int Id;
	public bool SpecialChest;
	public string Name;
	public string Description;
	public string ItemTypes;
	public string ImageName;
	public SMChestType Type;
	public int Cost;
	public bool IsGemCost;

	public int SMaterialAmount;
	public int AMaterialAmount;
	public int BMaterialAmount;

	public int SMatTurns;
	public int AMatTurns;
	public int BMatTurns;

	/// <summary>
	/// The per-grade amount lists start empty, so a new chest never holds null lists.
	/// </summary>
	public List<int> ListSMatAmount = new List<int>();
	public List<int> ListAMatAmount = new List<int>();
	public List<int> ListBMatAmount = new List<int>();
}
