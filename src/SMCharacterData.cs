/*
 * Editor-created asset that holds the array of character definitions.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "SMCharacterData", menuName = "GameData/CharacterData", order = 2)]
public class SMCharacterData : ScriptableObject
{
	public SMCharacterInfo[] Characters;
}
